using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine, fresh game statics and an empty data folder; the game reaches
// the server stand-in through http_proxy, as the README's start does.
public abstract class GameTest : IDisposable
{
	protected static readonly int port = FreePort();
	protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "pinball-test-" + Guid.NewGuid().ToString("N"));
	protected readonly string serverFolder;
	HttpListener server;

	static GameTest()
	{
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
	}

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PINBALL_DATA", dataFolder);
		Restart();
		serverFolder = Path.Combine(dataFolder, "server");
		Copy(Path.Combine(AppContext.BaseDirectory, "data"), serverFolder);
	}

	// A new start of the game: fresh statics and engine, the same data folder.
	protected static void Restart()
	{
		foreach (Type type in typeof(GUISettingss).Assembly.GetTypes().Where(t => t.TypeInitializer != null || t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Length > 0))
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
				field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			// The runtime runs a type initializer once; a call through IL runs its body again.
			if (type.TypeInitializer != null)
			{
				DynamicMethod rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, type.Module, true);
				ILGenerator il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, type.TypeInitializer);
				il.Emit(OpCodes.Ret);
				rerun.Invoke(null, null);
			}
		}
		Host.Reset();
		Host.SceneBuilder = Scenes.Build;
	}

	static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int free = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return free;
	}

	static void Copy(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
		foreach (string folder in Directory.GetDirectories(from)) Copy(folder, Path.Combine(to, Path.GetFileName(folder)));
	}

	protected void StartServer() { server = PinballServer.Start(port, serverFolder); }

	protected void StopServer()
	{
		if (server != null) server.Close();
		server = null;
	}

	protected static void Until(Func<bool> condition) { Assert.True(Host.RunUntil(condition), "the game did not get there in time"); }

	protected static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual); }

	protected static GameObject Find(string name) { return Host.Find(name); }

	protected static GUIControl Control(string kind, string text) { return Host.LastControls.First(c => c.kind == kind && c.text == text); }

	// Clicks the middle of a control drawn last frame.
	protected static void Click(GUIControl control)
	{
		Host.Click(control.rect.x + control.rect.width / 2, control.rect.y + control.rect.height / 2);
		Host.Frame();
	}

	public void Dispose()
	{
		StopServer();
		Host.Reset();
		if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
	}
}
