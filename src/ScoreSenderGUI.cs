/*
 * Shows the end-of-game score screen: it reads the score from a ScoreCarrier object, takes a user
 * name and password, and posts the score to a server. PostScore sends an MD5 hex string of the
 * password with the name and score, waits for the reply, and parses an XML RESULT holding login
 * status, best score, rank and, after RANK, the top entries. OnGUI redraws each frame from the
 * fields PostScore sets: status text, top list, and the flags that enable the buttons. A textured
 * label drawn at the mouse replaces the hidden system cursor.
 */
using System.Collections;
using System.Text;
using System.Security.Cryptography;
using System.Xml;
using UnityEngine;

public class ScoreSenderGUI : MonoBehaviour {
	private WWW request;
	/// <summary>
	/// sendInProgress disables both buttons while a request runs; sendSuccessful keeps the send
	/// button disabled and shows the top list once a login succeeds.
	/// </summary>
	private bool sendInProgress;
	private bool sendSuccessful;
	
	/// <summary>
	/// Null when no object named ScoreCarrier exists; then no score is shown and the send button
	/// stays disabled.
	/// </summary>
	private ScoreCarrier sc;
	
	private string username = string.Empty;
	private string password = string.Empty;
	private string statusMessage = string.Empty;
	
	/// <summary>
	/// Filled only on a successful login and shown only once sendSuccessful is true.
	/// </summary>
	private string[] topNames = new string[3];
	private string[] topScores = new string[3];
	
	public GUISkin skin;
	public Texture2D background;
	
	public Vector2 cursorSize = new Vector2(32f, 32f);
	public Vector2 cursorOffset = new Vector2(0f, -5f);
	public Texture2D cursorTexture;
	public string serverAddress = "http://192.168.1.16/server.php";

	void Start () {
		// Do we have a global score carrier? If so, save its reference to guarantee the score is sent.
		GameObject scoreCarrier = GameObject.Find("ScoreCarrier");
		if (scoreCarrier) {
			sc = scoreCarrier.GetComponent<ScoreCarrier>();
		}
		
		Screen.showCursor = false;
	}

	void OnGUI () {
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), background, ScaleMode.ScaleAndCrop);
		
		GUI.skin = skin;
		GUILayoutOption[] layoutOptions = {GUILayout.MinWidth(200), GUILayout.MinHeight(60),
			GUILayout.MaxWidth(300), GUILayout.MaxHeight(100)};
		
		//Align the content in the center of the screen
		GUILayout.BeginArea(new Rect((Screen.width/2) - 150, 0, 300, Screen.height));
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
		
			if (sc) {
				GUILayout.Label(sc.score.ToString(), skin.GetStyle("Score"));
			}
				
			if (sendSuccessful) {
				GUILayout.Label("En iyiler:");
				for (int i=0; i<3; i++)
				{
					GUILayout.BeginHorizontal();
					GUILayout.Label(topNames[i]);
					GUILayout.Label(topScores[i]);
					GUILayout.EndHorizontal();
				}
			}
			
			GUILayout.Space(30f);
			
			GUILayout.Label("Kullanıcı adı:");
			username = GUILayout.TextField(username);
			GUILayout.Label("Şifre:");
			password = GUILayout.PasswordField(password, '*');
			
			// GUI.enabled affects the controls drawn after it, so the send button needs a carrier,
			// no request in flight and no earlier success.
			GUI.enabled = (sc && !sendInProgress && !sendSuccessful);
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
				if (GUILayout.Button("SKORU GÖNDER", layoutOptions)) {
					StartCoroutine(PostScore());
				}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			// The return button only needs no request in flight.
			GUI.enabled = !sendInProgress;
			
			if (GUILayout.Button("Ana menü'ye dön", layoutOptions)) {
				Application.LoadLevel("MainMenu");				
			}
		
			GUI.enabled = true;
			
			GUILayout.Label(statusMessage);
		
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();

		GUILayout.EndArea();
		
		// Input.mousePosition counts y from the bottom while GUI counts from the top, hence
		// Screen.height minus y; e.g. mouse y 100 on a 768-pixel screen with offset -5 puts the
		// cursor at 663.
		GUI.Label(new Rect(Input.mousePosition.x + cursorOffset.x,
			Screen.height - Input.mousePosition.y + cursorOffset.y,
			cursorSize.x, cursorSize.y), cursorTexture);
	}
	
	IEnumerator PostScore () {
		WWWForm formData = new WWWForm();
		
		// Compute md5 hash of password
		MD5 md5 = MD5.Create();
		byte[] pass = md5.ComputeHash(Encoding.Default.GetBytes(password));
		StringBuilder builder = new StringBuilder();
		// Each of the 16 hash bytes becomes two lowercase hex digits, giving a 32-character
		// string; e.g. byte 10 becomes "0a".
		for (int i = 0; i < pass.Length; ++i) {
			builder.Append(pass[i].ToString("x2"));
		}
		
		// Set the formdata
		formData.AddField("password", builder.ToString());
		formData.AddField("userName", username);
		formData.AddField("score", sc.score);
		
		request = new WWW(serverAddress, formData);
		
		sendInProgress = true;
		statusMessage = "Skor gönderiliyor...";
		// Yielding the WWW suspends the coroutine until the request completes or fails.
		yield return request;
		
		Debug.Log(request.text);
	
		// On a transport error sendInProgress is cleared, so the send button becomes available
		// again for another try.
		if (request.error != null) {
			statusMessage = "Bağlantı hatası.";
			Debug.Log(request.error);
			sendInProgress = false;
			yield break;
		}
		
		sendInProgress = false;
		
		//We have the xml response from our php script
		//Parse the results.
		XmlDocument response = new XmlDocument();
		// A reply that is not valid XML likewise leaves sending available again.
		try {
			response.LoadXml(request.text);
		}
		catch (XmlException) {
			statusMessage = "Bağlantı hatası.";
			yield break;
		}
		XmlElement root = response.DocumentElement;
		
		//We just want to know if the login was okay
		string loginStatus = root.SelectSingleNode("/RESULT/LOGIN").InnerText;
		int highScore = int.Parse(root.SelectSingleNode("/RESULT/HIGHSCORE").InnerText);
		int rank = int.Parse(root.SelectSingleNode("/RESULT/RANK").InnerText);
		
		// Any LOGIN text other than OK gets the failure message, and sendSuccessful stays false so
		// the player can retry.
		if (loginStatus == "OK") {
			//Mark in the GUI that our request succeeded
			sendSuccessful = true;
			
			// A score equal to the returned best picks the first message; e.g. sending 500 with
			// HIGHSCORE 500 selects it, while HIGHSCORE 620 selects the other.
			if (sc.score == highScore) {
				statusMessage = "Tebrikler! " + highScore.ToString() + " puanla " + rank.ToString()
					+ ". sıradasınız!";
			}
			else {
				statusMessage = "Başaramadınız! Rekorunuz:" + highScore.ToString() + " ve "
					+ rank.ToString() + ". sıradasınız.";
			}
			
			//Fetch the top three
			XmlNodeList top3 = root.SelectSingleNode("/RESULT/RANK").SelectNodes("following-sibling::*");
			// The first three elements after RANK are read as the top entries, each with USERNAME
			// and SCORE children.
			for (int i=0; i<3; i++) {
				topNames[i] = top3.Item(i).SelectSingleNode("USERNAME").InnerText;
				topScores[i] = top3.Item(i).SelectSingleNode("SCORE").InnerText;
			}
		}
		else {
			statusMessage = "Kullanıcı adı veya şifre hatalı.";
		}
		
		yield break;
		}
}
