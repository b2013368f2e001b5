// Joueur — stand-in du lecteur Unity (ce n'est pas Unity) : il charge les scripts du jeu
// (Assembly-CSharp), lance leurs méthodes [RuntimeInitializeOnLoadMethod], puis, à chaque image,
// Start (une fois), Update, les coroutines, la sortie du son et OnGUI (Repaint) des scripts vivants,
// jusqu'à Application.Quit ; alors OnApplicationQuit, et la sortie avec le code 0.
// La ligne de commande passe telle quelle : -essai DIR et -banc DIR CLE=VALEUR… atteignent le jeu.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

static class Joueur
{
	const BindingFlags TOUS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

	static int Main()
	{
		Assembly jeu = Assembly.Load("Assembly-CSharp");
		var amorces = jeu.GetTypes()
			.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
			.Where(x => x.a != null)
			.OrderBy(x => x.a.loadType == RuntimeInitializeLoadType.AfterSceneLoad ? 1 : 0);
		foreach (var (m, _) in amorces) appeler(null, m);

		double avant = Time.realtimeSinceStartupAsDouble, audio = 0;
		var tampon = new float[1024 * 2];
		while (!Moteur.quitter)
		{
			double maintenant = Time.realtimeSinceStartupAsDouble;
			float dt = (float)(maintenant - avant);
			avant = maintenant;
			Time.unscaledDeltaTime = dt;
			Time.unscaledTime += dt;
			Time.deltaTime = Math.Min(dt, 0.3333f) * Time.timeScale;
			Time.time += Time.deltaTime;
			Moteur.image++;

			MonoBehaviour[] vivants = MonoBehaviour.vivants.ToArray();
			foreach (MonoBehaviour m in vivants)
				if (m.isActiveAndEnabled && !m.demarre) { m.demarre = true; message(m, "Start"); }
			a_tous(vivants, "Update");
			coroutines(vivants, false);
			a_tous(vivants, "LateUpdate");

			// Le périphérique audio : des paquets de 1024 trames stéréo au rythme de sortie.
			audio += dt * AudioSettings.outputSampleRate;
			while (audio >= 1024)
			{
				audio -= 1024;
				Array.Clear(tampon);
				foreach (MonoBehaviour m in vivants) if (m.isActiveAndEnabled) message(m, "OnAudioFilterRead", tampon, 2);
			}

			foreach (EventType e in new[] { EventType.Layout, EventType.Repaint })
			{
				Event.current = new Event { type = e };
				a_tous(vivants, "OnGUI");
			}
			coroutines(vivants, true);
			Graphics.appels = Graphics.instances = 0;

			// La synchronisation verticale (60 Hz) ou la cadence demandée ; sinon au plus vite.
			int cadence = QualitySettings.vSyncCount > 0 ? 60 / QualitySettings.vSyncCount : Application.targetFrameRate;
			if (cadence > 0)
			{
				double reste = 1.0 / cadence - (Time.realtimeSinceStartupAsDouble - maintenant);
				if (reste > 0) Thread.Sleep(TimeSpan.FromSeconds(reste));
			}
		}
		foreach (MonoBehaviour m in MonoBehaviour.vivants.ToArray()) message(m, "OnApplicationQuit");
		Console.Out.Flush();
		return 0;
	}

	// Un message aux scripts actifs et démarrés.
	static void a_tous(MonoBehaviour[] vivants, string nom)
	{
		foreach (MonoBehaviour m in vivants) if (m.isActiveAndEnabled && m.demarre) message(m, nom);
	}

	// Les coroutines en attente : celles de l'image (après Update) ou celles de la fin d'image.
	static void coroutines(MonoBehaviour[] vivants, bool fin_image)
	{
		foreach (MonoBehaviour m in vivants)
			foreach (Coroutine c in m.coroutines.ToArray())
				if (fin_image ? c.fin_image : !c.fin_image && c.image < Moteur.image && c.reveil <= Time.time)
					try { Moteur.avancer(m, c); }
					catch (Exception e) { m.coroutines.Remove(c); Debug.LogException(e); }
	}

	// Un message de Unity (méthode de même nom, même privée) ; ses exceptions sont journalisées.
	static void message(MonoBehaviour m, string nom, params object[] arguments)
	{
		Type t = m.GetType();
		if (!messages.TryGetValue((t, nom), out MethodInfo mi))
		{
			for (Type b = t; b != null && mi == null; b = b.BaseType)
				mi = b.GetMethods(TOUS | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == nom && x.GetParameters().Length == arguments.Length);
			messages[(t, nom)] = mi;
		}
		if (mi != null) appeler(m, mi, arguments);
	}

	static void appeler(object cible, MethodInfo mi, params object[] arguments)
	{
		try { mi.Invoke(cible, arguments.Length == 0 ? null : arguments); }
		catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
	}
}
