// Stand-in du moteur Unity (ce n'est pas Unity) : l'application, le temps, la console,
// l'écran, le son (sans carte son) et les événements d'interface.
using System;
using System.Collections;
using System.Diagnostics;

namespace UnityEngine
{
	// L'état que le joueur (stubs/Joueur) fait avancer.
	internal static class Moteur
	{
		internal static readonly Stopwatch horloge = Stopwatch.StartNew();
		internal static bool quitter;
		internal static int image;

		// Fait avancer une coroutine jusqu'à sa prochaine attente.
		internal static void avancer(MonoBehaviour m, Coroutine c)
		{
			c.fin_image = false;
			c.image = image;
			if (!c.corps.MoveNext()) { m.coroutines.Remove(c); return; }
			object y = c.corps.Current;
			if (y is WaitForEndOfFrame) c.fin_image = true;
			else if (y is WaitForSeconds w) c.reveil = Time.time + w.duree;
			else if (y is IEnumerator e) { c.corps = enchainer(e, c.corps); c.fin_image = false; }
		}
		static IEnumerator enchainer(IEnumerator a, IEnumerator b)
		{
			while (a.MoveNext()) yield return a.Current;
			while (b.MoveNext()) yield return b.Current;
		}
	}

	public static class Application
	{
		// Comme un lecteur Unity : les données à côté de l'exécutable, dans <nom>_Data.
		public static string dataPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Broceliande_Data");
		public static bool isEditor => false;
		public static bool isFocused = true;
		public static bool runInBackground;
		public static int targetFrameRate = -1;
		public static void Quit() { Moteur.quitter = true; }
	}

	// Le temps, lu sur une vraie horloge ; le joueur fixe l'écart de chaque image.
	public static class Time
	{
		public static float deltaTime { get; internal set; } = 0.02f;
		public static float unscaledDeltaTime { get; internal set; } = 0.02f;
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float timeScale = 1f;
		public static float realtimeSinceStartup => (float)Moteur.horloge.Elapsed.TotalSeconds;
		public static double realtimeSinceStartupAsDouble => Moteur.horloge.Elapsed.TotalSeconds;
	}

	// La console : les messages sur la sortie standard, les erreurs et exceptions sur la sortie d'erreur.
	public static class Debug
	{
		public static void Log(object m) => Console.Out.WriteLine(m);
		public static void LogWarning(object m) => Console.Out.WriteLine("Avertissement : " + m);
		public static void LogError(object m) => Console.Error.WriteLine("Erreur : " + m);
		public static void LogException(Exception e) => Console.Error.WriteLine(e.ToString());
	}

	public struct Resolution
	{
		public int width, height;
		public override string ToString() => width + " x " + height;
	}
	public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

	// Un écran de 1920×1080 ; la fenêtre prend la taille qu'on lui demande.
	public static class Screen
	{
		public static int width = 1920, height = 1080;
		public static bool fullScreen;
		public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
		public static void SetResolution(int l, int h, FullScreenMode mode)
		{
			width = l; height = h;
			fullScreen = mode != FullScreenMode.Windowed;
		}
	}

	public enum CursorLockMode { None, Locked, Confined }
	public static class Cursor
	{
		public static CursorLockMode lockState;
		public static bool visible = true;
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	// Pas de carte son : le joueur tient lieu de périphérique et appelle OnAudioFilterRead.
	public struct AudioConfiguration
	{
		public int sampleRate;
	}
	public static class AudioSettings
	{
		static AudioConfiguration config = new AudioConfiguration { sampleRate = 48000 };
		public static int outputSampleRate => config.sampleRate;
		public static AudioConfiguration GetConfiguration() => config;
		public static bool Reset(AudioConfiguration c) { config = c; return true; }
	}
	public sealed class AudioListener : Behaviour { }

	// Captures d'écran : rien n'est dessiné, l'image est vide mais valide.
	public static class ScreenCapture
	{
		public static void CaptureScreenshot(string fichier) => System.IO.File.WriteAllBytes(fichier, CaptureScreenshotAsTexture().EncodeToPNG());
		public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
	}

	public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout, Used, Ignore }
	public class Event
	{
		public EventType type;
		public static Event current { get; internal set; } = new Event { type = EventType.Layout };
	}
}
