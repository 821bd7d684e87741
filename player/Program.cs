// The start: plays the Unity player's part for the game on the engine stand-in (stubs/UnityEngine).
// Boots the first scene's RootManager (mode 0), gives the stand-in the two flow scenes the game loads by
// name, runs frames and prints the log. Each argument is a route label, followed as rpgtest.cs's buttons do.
using System;
using UnityEngine;
using RootManagers;

static class Program
{
	const int Frames = 200;

	static void Main(string[] args)
	{
		Host.Reset();
		Host.AddScene("RootManagerStart", () => new GameObject("RootManager").AddComponent<RootManager>().mode = 1);
		Host.AddScene("RootManagerEnd", () => new GameObject("RootManager").AddComponent<RootManager>().mode = 2);
		new GameObject("RootManager").AddComponent<RootManager>().mode = 0;
		Host.Run(Frames);
		foreach (string label in args) {
			RootManager.nextRootNode(label);
			RootManager.goRootNode();
			Host.Run(Frames);
		}
		RootManagerSaveSet r = gameDatas.Instance.rootManagerSave;
		Console.WriteLine("node " + r.id + " " + r.NodeName + ", scene " + Host.Scene);
	}
}
