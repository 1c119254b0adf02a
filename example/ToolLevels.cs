// The tool levels: the score sender screen, the animation viewer and the gameplay simulation.
using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		static void ScoreSender()
		{
			Cam("Main Camera", new Vector3(0, 1, -10), Vector3.zero, true);
			ScoreSenderGUI sender = Add<ScoreSenderGUI>(Obj("ScoreSenderGUI", Vector3.zero));
			// GetStyle finds custom styles by name, so the name "Score" is what selects this
			// 40-point style.
			sender.skin = new GUISkin { name = "ScoreSkin", customStyles = new GUIStyle[] { new GUIStyle { name = "Score", fontSize = 40 } } };
			sender.background = Tex("ScoreBackground", 1024, 768);
			sender.cursorTexture = Tex("Cursor", 32, 32);
			// The score server stub answers POST requests to /server.php with its login and
			// high-score XML.
			sender.serverAddress = ScoreServer + "/server.php";
		}

		static void AnimationViewer()
		{
			Cam("Main Camera", new Vector3(0, 1, -5), new Vector3(0, 1, 0), true);
			GameObject model = Obj("Model", Vector3.zero);
			// Attack is the only clip given WrapMode.Once rather than Loop.
			Animation anim = Anim(model, true, Clip("idle", 1f, WrapMode.Loop), Clip("walk", 1f, WrapMode.Loop), Clip("attack", 0.5f, WrapMode.Once));
			AnimationViewer viewer = Add<AnimationViewer>(Obj("AnimationViewer", Vector3.zero));
			viewer.anim = anim;
			viewer.crossfadeDuration = 0.2f;
		}

		/// <summary>
		/// Unlike the other two levels, this one builds no camera. The level holds only the
		/// simulation object.
		/// </summary>
		static void Simulation()
		{
			GameplaySimulation sim = Add<GameplaySimulation>(Obj("GameplaySimulation", Vector3.zero));
			sim.wantedEnemyCount = new LinearValue(5, 2, 0, 20);
			sim.enemiesToSpawnPerSpawner = 5;
			sim.timeBetweenSpawns = 0.5f;
			sim.simulationLength = 5;
			sim.dataSnapInterval = 1;
			sim.killCountPerSecondRange = new Vector2(0.5f, 2f);
			sim.killTick = 0.5f;
		}
	}
}
