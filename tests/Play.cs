// Test helper: boots the game through the host as play/ does, in a fresh world and save folder.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable {
	protected readonly StringWriter Output = new StringWriter();
	readonly string save = Path.Combine(Path.GetTempPath(), "kanji-tests-" + Guid.NewGuid().ToString("N"));

	static readonly Type[] Singletons = { typeof(GlobalData), typeof(Audio_Mgt), typeof(KanjiLibrary), typeof(BattleScreenMgt), typeof(BattleUI), typeof(UI_Stats) };

	protected Play() {
		ResetStatics();
		UnityEngine.Random.InitState(7);
		Engine.Out = Output;
		Host.Boot(save);
	}

	/// <summary>Each start of the game begins with the statics that a new process has.</summary>
	static void ResetStatics() {
		foreach (Type t in Singletons)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral) f.SetValue(null, f.FieldType.IsGenericType || f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
	}

	/// <summary>Quits and starts the game again on the same save.</summary>
	protected void Restart() {
		Run("quit");
		ResetStatics();
		Host.Boot(save);
	}

	protected string Run(params string[] commands) {
		string last = "";
		foreach (string c in commands) last = Host.Run(c);
		return last;
	}

	/// <summary>A new game with the class, on the stat screen.</summary>
	protected void NewGame(string fighter) { Run("click Start", "click Choose_" + fighter); }

	/// <summary>A new game with the class, in the stage, its review sheet shown.</summary>
	protected BattleScreenMgt Stage(string fighter, int stage) {
		NewGame(fighter);
		Run("click Stage_Select", "click stage" + stage);
		return BattleScreenMgt.instance;
	}

	/// <summary>Selects the first enemy still standing and picks its right or a wrong meaning.</summary>
	protected EnemyHolder Answer(bool right) {
		EnemyHolder h = System.Array.Find(BattleScreenMgt.instance.EnemyHolders, x => x.EnemyEntity != null);
		Run("click " + h.name);
		UILabel pick = right ? h.CorrectLabel : System.Array.Find(h.MeaningLabels, l => l != h.CorrectLabel);
		Run("click " + pick.name, "wait 0.6");
		return h;
	}

	protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
	protected static string Text(string name) { return Find<UILabel>(name).text; }

	public void Dispose() {
		Assert.Empty(Engine.Errors);
		if (Directory.Exists(save)) Directory.Delete(save, true);
	}
}
