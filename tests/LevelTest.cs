using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Each test gets the level as the example program builds it, and drives it with the same commands.</summary>
public abstract class LevelTest {
	protected LevelTest () {
		Level.Build ();
	}

	protected static void Do (params string[] lines) {
		foreach (string line in lines)
			Commands.Run (line, TextWriter.Null);
	}

	protected static GameObject Get (string name) {
		return Level.objects [name];
	}

	protected static T Get<T> (string name) where T : Component {
		return Level.objects [name].GetComponent<T> ();
	}

	protected static bool Shown (string name) {
		return Level.objects [name].activeInHierarchy;
	}

	/// <summary>A local match with these slots joined, the players placed apart from each other.</summary>
	protected static void StartMatch (params int[] slots) {
		foreach (int slot in slots)
			Do ("press Jump" + slot);
		Do ("press StartButton", "run 0.1");
		foreach (int slot in slots)
			Do ("put Player" + slot + " " + (slot * 10 - 40) + " 0 -40");
		Do ("run 0.1");
	}
}
