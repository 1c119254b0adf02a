/*
 * Runs the score sender screen against a real local ScoreServer, browses clips in the animation
 * viewer by key presses, checks the simulation's CSV output, and unit-tests LinearValue, Score and
 * TimeScaler. Screen tests type, press GUI buttons and keys through Host.Do, then read what is
 * drawn with Host.Shows and GUI.Shown. Several tests change global state (Levels.ScoreServer,
 * PlayerPrefs, Time) and call Engine.Reset to clear it.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class ToolTests
{
	// Loads the score sender screen at the address with a carried score of 500.
	static void LoadSender(int port)
	{
		// The address has to be set before the screen loads so it posts there.
		Levels.ScoreServer = "http://127.0.0.1:" + port;
		Host.Load("ScoreSender");
		GameObject carrier = new GameObject("ScoreCarrier");
		carrier.AddComponent<ScoreCarrier>().score = 500;
		UnityEngine.Object.DontDestroyOnLoad(carrier);
		// The carrier is made after the first load and survives the reload through
		// DontDestroyOnLoad, so the second load of the screen starts with a score of 500.
		Host.Do("load ScoreSender", "wait 0.1");
	}

	static void Send(string name, string password)
	{
		// Fills the first and second text fields, presses the send button and waits for the reply.
		Host.Do("type 1 " + name, "type 2 " + password, "gui SKORU GÖNDER", "wait 0.1");
	}

	[Fact]
	public void ScoreSenderScreen()
	{
		// The same helper is called again after the server is disposed, to get a port where
		// nothing listens, which yields the connection error.
		int port = ScoreServer.Server.FreePort();
		using (ScoreServer.Server server = new ScoreServer.Server(port, Path.Combine(AppContext.BaseDirectory, "users.txt"))) {
			server.Start();
			LoadSender(port);
			Assert.True(Host.Shows("label 500"));
			Send("ali", "wrong");
			Assert.True(Host.Shows("label Kullanıcı adı veya şifre hatalı."));
			Assert.True(Host.Shows("button SKORU GÖNDER"));
			Send("ali", "ali123");
			Assert.True(Host.Shows("label Tebrikler! 500 puanla 1. sıradasınız!"));
			Assert.True(Host.Shows("button SKORU GÖNDER (disabled)"));
			string shown = string.Join("|", GUI.Shown);
			// Joining the drawn items with | checks that the leaderboard rows appear in this
			// order.
			Assert.Contains("label En iyiler:|label ali|label 500|label ayse|label 0|label mehmet|label 0", shown);
		}
		LoadSender(ScoreServer.Server.FreePort());
		Send("ali", "ali123");
		Assert.True(Host.Shows("label Bağlantı hatası."));
		// Started directly, without a carried score, there is nothing to send.
		Host.Load("ScoreSender");
		Assert.True(Host.Shows("button SKORU GÖNDER (disabled)"));
		Host.Do("gui Ana menü'ye dön");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void AnimationViewerBrowsesClips()
	{
		Host.Load("AnimationViewer");
		// The wait lets the viewer collect the model's clip names.
		Host.Do("wait 0.1");
		AnimationViewer viewer = Host.Get<AnimationViewer>("AnimationViewer");
		Animation anim = Host.Get<Animation>("Model");
		Assert.Equal(new[] { "idle", "walk", "attack" }, viewer.animClipNames);
		Assert.True(Host.Shows("label Clip: 1/3") && Host.Shows("label idle: looping") && Host.Shows("label crossfade"));
		Host.Do("key RightArrow");
		Assert.True(Host.Shows("label Clip: 2/3") && Host.Shows("label walk: looping") && anim.IsPlaying("walk"));
		// L switches walk to play once and C turns crossfade off, and after 1.5 s the clip has
		// stopped until P plays it again.
		Host.Do("key L", "key C");
		Assert.True(Host.Shows("label walk: once") && Host.Shows("label no crossfade"));
		Assert.Equal(WrapMode.Once, anim["walk"].wrapMode);
		Host.Do("wait 1.5");
		Assert.False(anim.isPlaying);
		Host.Do("key P");
		Assert.True(anim.IsPlaying("walk"));
		// Two presses from clip 2 end at 3/3, so the index stays on the last clip instead of
		// wrapping to 1.
		Host.Do("key RightArrow", "key RightArrow");
		Assert.True(Host.Shows("label Clip: 3/3") && Host.Shows("label attack: once") && anim.IsPlaying("attack"));
		Host.Do("key LeftArrow");
		Assert.True(Host.Shows("label Clip: 2/3") && anim.IsPlaying("walk") && !anim.IsPlaying("attack"));
	}

	[Fact]
	public void SimulationWritesData()
	{
		// The full path is fixed before the run so that finally can delete the file even when an
		// assertion fails.
		string file = Path.GetFullPath("SimulationData.csv");
		try {
			UnityEngine.Random.seed = 24;
			Host.Load("Simulation");
			Host.Do("wait 6");
			Assert.Contains("End of simulation", Host.Log);
			Assert.Null(Host.Find("GameplaySimulation"));
			string[] lines = File.ReadAllLines(file);
			// Six rows, each of five integer fields, whose first field counts 0 to 5.
			Assert.Equal(6, lines.Length);
			for (int i = 0; i < lines.Length; i++) {
				string[] fields = lines[i].Split(',');
				Assert.Equal(5, fields.Length);
				Assert.All(fields, f => int.Parse(f));
				Assert.Equal(i.ToString(), fields[0]);
			}
			Host.Load("Simulation");
			Host.Do("wait 2.5");
			Engine.Reset();
			// Stopping a second run after 2.5 s leaves 3 rows, not 9, so each run rewrites the
			// file rather than appending.
			Assert.Equal(3, File.ReadAllLines(file).Length);
		}
		finally { File.Delete(file); }
	}

	[Fact]
	public void LinearValue_ClampsAndResets()
	{
		// Traced: 5 + 2×10 = 25 is clamped to 8, and with -2 per second 5 - 20 = -15 is clamped to
		// 0. Reset and Init both return to 5.
		LinearValue v = new LinearValue(5, 2, 0, 8);
		v.UpdateValue(10);
		Assert.Equal(8, v.CurrentValue);
		v.Reset();
		Assert.Equal(5, v.CurrentValue);
		v.changePerSec = -2;
		v.UpdateValue(10);
		Assert.Equal(0, v.CurrentValue);
		v.Init();
		Assert.Equal(5, v.CurrentValue);
	}

	[Fact]
	public void Score_HighScoreOnlyWhenPassed()
	{
		Engine.Reset();
		PlayerPrefs.SetInt("HighScore", 150);
		Score.ResetScore();
		// A score of 100 stays below the stored 150, so the high score holds, while 200 passes it
		// and is saved. ResetScore clears only the current score.
		Score.AddToScore(100);
		Assert.Equal(150, PlayerPrefs.GetInt("HighScore", 0));
		Score.AddToScore(100);
		Assert.Equal(200, PlayerPrefs.GetInt("HighScore", 0));
		Score.ResetScore();
		Assert.Equal(0, Score.GetScore());
		Assert.Equal(200, Score.GetHighScore());
	}

	[Fact]
	public void TimeScaler_FixedStepFollowsScale()
	{
		TimeScaler.ChangeTimeScale(0);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(0, Time.fixedDeltaTime);
		TimeScaler.ChangeTimeScale(2);
		Assert.Equal(2, Time.timeScale);
		// The fixed step scales with the time scale at 0.02 per unit: 0 gives 0 and 2 gives 0.04.
		// Engine.Reset then restores time for the other tests.
		Assert.Equal(0.04f, Time.fixedDeltaTime, 5);
		Engine.Reset();
	}
}
