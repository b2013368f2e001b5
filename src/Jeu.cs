/*
 * Runs the whole game from one persistent component. A load hook creates it, and Start reads test
 * options and a scenario file, initialises platform, options, rendering and sound, then draws a
 * loading screen. Update is a small state machine: it skips the first frame, builds the world on
 * the second, and afterwards each frame computes a time step, injects scripted inputs and camera
 * poses, updates modules, draws, and may record film frames. Every module call goes through E,
 * which swallows exceptions and, while a scenario is loaded, accumulates per-call timings. Quitter
 * saves at most once on exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Rendering;
using Debug = UnityEngine.Debug;

public class Jeu : MonoBehaviour
{
	/// <summary>
	/// Each entry is one scenario line split on single spaces, so arguments are read by position;
	/// word 0 is the instruction key.
	/// </summary>
	private readonly List<string[]> scenario = new List<string[]>();
	/// <summary>
	/// Keys join the call name and the exception type name, so each distinct failure is logged once
	/// per process.
	/// </summary>
	private static readonly HashSet<string> deja_vu = new HashSet<string>();
	/// <summary>
	/// Accumulated Stopwatch ticks per call name since the last report; profil_journal empties it.
	/// </summary>
	private static readonly Dictionary<string, double> profil = new Dictionary<string, double>();
	private static readonly Stopwatch chrono = new Stopwatch();
	/// <summary>
	/// True only while a scenario is loaded, which is when E measures calls.
	/// </summary>
	private static bool profiler;

	/// <summary>
	/// 0 means the first frame is still to be skipped, 1 means the world must be built, and 2 means
	/// running; Quitter saves only at 2.
	/// </summary>
	private int etape;
	/// <summary>
	/// t_partie sums unpaused-independent step times; with t_avant it forms the window (t_avant,
	/// t_partie] that makes timed events fire exactly once.
	/// </summary>
	private float t_partie, t_avant;
	/// <summary>
	/// Real start time and frame count of the current four-second frame-rate window.
	/// </summary>
	private float t_mesure;
	private int nb_images;
	private string dossier_essai;
	private double avant;
	private bool sauve;
	private int image_banc;
	private bool sans_hud;
	/// <summary>
	/// Open video file for the film named film_nom; it is replaced when the active film name
	/// changes.
	/// </summary>
	private FileStream film;
	private string film_nom;
	// Moyenne de la durée d'image et dette accumulée.
	private float dt_moyen;
	private float dt_dette;

	/// <summary>
	/// Creates the game object only if no Jeu exists yet, and keeps it across scene loads.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void Demarrer()
	{
		if (FindAnyObjectByType<Jeu>()) return;
		GameObject go = new GameObject("Brocéliande");
		DontDestroyOnLoad(go);
		go.AddComponent<Jeu>();
	}

	/// <summary>
	/// True when t_partie lies in [start, end) of any film line; nom_film returns the name of the
	/// first such line.
	/// </summary>
	private bool en_film()
	{
		foreach (string[] ligne in scenario)
			if (ligne[0] == "film" && t_partie >= F(ligne[1]) && t_partie < F(ligne[2]))
				return true;
		return false;
	}

	private string nom_film()
	{
		foreach (string[] ligne in scenario)
			if (ligne[0] == "film" && t_partie >= F(ligne[1]) && t_partie < F(ligne[2]))
				return ligne[3];
		return null;
	}

	/// <summary>
	/// Waits for the end of the frame so the capture contains the finished image, then appends it
	/// as a quality-92 JPEG to name.mjpeg; FileMode.Create truncates an existing file with that
	/// name.
	/// </summary>
	private IEnumerator filmer_image(string nom)
	{
		yield return new WaitForEndOfFrame();
		if (dossier_essai == null) yield break;
		Texture2D tex = ScreenCapture.CaptureScreenshotAsTexture();
		byte[] jpg = tex.EncodeToJPG(92);
		Destroy(tex);
		if (film == null || film_nom != nom)
		{
			if (film != null) film.Close();
			film = new FileStream(Path.Combine(dossier_essai, nom + ".mjpeg"), FileMode.Create);
			film_nom = nom;
		}
		film.Write(jpg, 0, jpg.Length);
		film.Flush();
	}

	private static void ecran_chargement()
	{
		// Sizes scale with screen height, so at 1080 pixels the title is 54 pixels tall and at 720
		// it is 36.
		float e = J.plat.hauteur / 1080f;
		J.ui_rect(0, 0, J.plat.largeur, J.plat.hauteur, J.C4(0.05f, 0.08f, 0.06f, 1f));
		J.ui_texte_centre(J.plat.largeur / 2f, J.plat.hauteur * 0.42f, "Brocéliande", 54 * e, J.OR_, 1);
		J.ui_texte_centre(J.plat.largeur / 2f, J.plat.hauteur * 0.42f + 80 * e, "La forêt s'éveille…", 22 * e, J.PARCHEMIN_PALE, 0);
		J.rendu_fin_ui();
	}

	private void Start()
	{
		chrono.Start();
		C_banc.lire_arguments();
		if (C_banc.actif)
		{
			// The benchmark runs uncapped: no vertical sync and no frame-rate target.
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = -1;
		}
		// Any exception while parsing arguments or reading the file is swallowed, keeping the
		// lines already added.
		try
		{
			string[] arg = Environment.GetCommandLineArgs();
			// The bound guarantees a value follows the flag; if -essai appears several times, the
			// last one wins.
			for (int i = 0; i + 1 < arg.Length; i++)
				if (arg[i] == "-essai") dossier_essai = arg[i + 1];
			string fichier = dossier_essai != null
				? Path.Combine(dossier_essai, "scenario.txt")
				: Path.Combine(Application.dataPath, "..", "Journal", "scenario.txt");
			// Scenarios are only read in the editor or when a test folder was given.
			if (Application.isEditor || dossier_essai != null)
			{
				if (File.Exists(fichier))
					foreach (string ligne in File.ReadAllLines(fichier))
					{
						string[] mots = ligne.Trim().Split(new[] { ' ' });
						// Blank lines and lines whose first word starts with # are skipped.
						if (mots[0].Length > 0 && !mots[0].StartsWith("#"))
							scenario.Add(mots);
					}
			}
		}
		catch { }

		J.plat_init("Brocéliande", 1920, 1080);
		// Les réglages d'affichage s'appliquent avant l'initialisation du rendu.
		if (C_options.options_charger())
		{
			E(C_options.options_appliquer_affichage, "options_appliquer_affichage");
		}
		E(J.rendu_init, "rendu_init");
		E(C_son.son_init, "son_init");
		E(J.plat_evenements, nameof(J.plat_evenements));
		// Drawn once here; the heavy world build waits until the second Update so this screen is
		// shown first.
		ecran_chargement();
	}

	// La durée d'image suit le rythme réel du moniteur.
	// Le jeu se cale sur la période moyenne de l'écran et en transmet la dette ;
	// un écart de plus de 30 % remet la moyenne à zéro.
	private float duree_image()
	{
		// Example at 60 Hz: average 0.0167, a 0.020 frame differs by 0.0033, under 30% (0.005), so
		// the average becomes 0.01703, the debt 0.00297, 20% of it (0.00059) is paid out, and
		// 0.01762 is returned; a 0.030 frame would reset instead.
		float dt = Mathf.Clamp(Time.unscaledDeltaTime, 0f, 0.05f);
		if (dt_moyen <= 0f || Mathf.Abs(dt - dt_moyen) > 0.3f * dt_moyen)
		{
			dt_moyen = dt;
			dt_dette = 0f;
			return dt;
		}
		dt_moyen += (dt - dt_moyen) * 0.1f;
		dt_dette += dt - dt_moyen;
		float rendu = dt_dette * 0.2f;
		dt_dette -= rendu;
		return Mathf.Clamp(dt_moyen + rendu, 0f, 0.05f);
	}

	private void Update()
	{
		// Returning here lets the loading screen be presented before the long build.
		if (etape == 0) { etape = 1; return; }
		if (etape == 1)
		{
			E(C_monde.monde_construire, "monde_construire");
			Stopwatch ch = Stopwatch.StartNew();
			E(C_habitants.habitants_init, "habitants_init"); J.journal("  habitants_init : %d ms", (int)ch.ElapsedMilliseconds);
			Stopwatch cm = Stopwatch.StartNew();
			E(C_metiers.metiers_init, "metiers_init"); J.journal("  metiers_init : %d ms", (int)cm.ElapsedMilliseconds);
			J.journal("Monde prêt : %d obstacles.", J.obstacles.n);
			J.journal("Têtes : %d maillages construits, %d réutilisés.", J.tetes_construites, J.tetes_partagees);
			E(C_reseau.reseau_init, "reseau_init");
			// L'agencement des personnages dépend du monde et des habitants :
			// il se fait une fois tout cela en place.
			E(C_personnages.personnages_demarrer, "personnages_demarrer");
			// Resetting the clock keeps build time out of the first running step.
			avant = J.plat_temps();
			etape = 2;
			// Scripted setup runs once, after the world, inhabitants and characters exist.
			if (scenario.Count > 0) E(scenario_debut, "scenario_debut");
			return;
		}

		E(J.plat_evenements, nameof(J.plat_evenements));
		double maintenant = J.plat_temps();
		float dt = (float)(maintenant - avant);
		avant = maintenant;
		// Raw steps are clamped to [0, 0.05] seconds, so a stall counts as at most 50 ms.
		if (dt > 0.05f) dt = 0.05f;
		if (dt < 0f) dt = 0f;

		// While filming, every step is exactly 1/30 s, so the recorded video plays at 30 frames
		// per second whatever the render speed; the benchmark keeps the raw clock step.
		bool film_actif = scenario.Count > 0 && en_film();
		// Le banc parcourt les images à son rythme, jamais en temps réel.
		if (!C_banc.actif && !film_actif)
			dt = duree_image();
		if (film_actif) dt = 1f / 30f;
		// dt_reel ignores pause and drives scripted time, sound and network.
		float dt_reel = dt;

		t_avant = t_partie;
		t_partie += dt_reel;
		profiler = scenario.Count > 0;
		if (scenario.Count > 0)
		{
			nb_images++;
			float maintenant_h = Time.realtimeSinceStartup;
			if (t_mesure == 0f) t_mesure = maintenant_h;
			// Every four real seconds, logs the frame rate and profile, then starts a new window.
			if (maintenant_h - t_mesure > 4f)
			{
				J.journal("%d images/s", (int)(nb_images / (maintenant_h - t_mesure)));
				profil_journal(nb_images);
				nb_images = 0;
				t_mesure = maintenant_h;
			}
		}

		// Scripted input is injected before the HUD reads input, so menus see simulated keys in
		// the same frame.
		if (scenario.Count > 0)
			E(scenario_entrees, nameof(scenario_entrees));
		E(C_hud.hud_entrees, nameof(C_hud.hud_entrees));
		// Pausing zeroes dt after HUD input, so a pause opened this frame already freezes this
		// frame.
		if (C_hud.menu_pause) dt = 0f;
		J.temps_jeu += dt;
		E(() => C_hud.hud_maj(dt), nameof(C_hud.hud_maj));
		E(() => C_son.son_maj(dt_reel), nameof(C_son.son_maj));

		if (!C_hud.menu_pause)
		{
			E(() => C_archer.archer_maj(dt), nameof(C_archer.archer_maj));
			// Enemies stay frozen while character creation or the character list is open.
			if (!C_creation.creation_ouverte && !C_personnages.liste_ouverte)
				E(() => C_ennemis.ennemis_maj(dt), nameof(C_ennemis.ennemis_maj));
E(() => C_pnj.pnj_maj(dt), nameof(C_pnj.pnj_maj));
			E(() => C_marchand.marchand_maj(dt), nameof(C_marchand.marchand_maj));
			E(() => C_dame.dame_maj(dt), nameof(C_dame.dame_maj));
			E(() => C_donneurs.donneurs_maj(dt), nameof(C_donneurs.donneurs_maj));
			E(() => C_habitants.habitants_maj(dt), nameof(C_habitants.habitants_maj));
			E(() => C_liens.liens_maj(dt), nameof(C_liens.liens_maj));
			E(() => C_monde.monde_maj(dt), nameof(C_monde.monde_maj));
E(() => C_metiers.metiers_maj(dt), nameof(C_metiers.metiers_maj));
			E(() => C_instance.instance_maj(dt), nameof(C_instance.instance_maj));
		}
		// Le réseau tourne toujours : les autres joueurs bougent même pendant une
		// pause.
		E(() => C_reseau.reseau_maj(dt_reel), nameof(C_reseau.reseau_maj));
		// Scripted and benchmark cameras override the camera after all updates and before drawing.
		if (scenario.Count > 0) E(scenario_camera, nameof(scenario_camera));
		if (C_banc.actif) E(C_test.test_camera, nameof(C_test.test_camera));

		E(J.rendu_debut_image, nameof(J.rendu_debut_image));
		if (C_fiche.fiche_ouverte)
			E(C_fiche.fiche_portrait, nameof(C_fiche.fiche_portrait));
		E(C_archer.archer_dessiner, nameof(C_archer.archer_dessiner));
		E(C_ennemis.ennemis_dessiner, nameof(C_ennemis.ennemis_dessiner));
E(C_reseau.reseau_dessiner, nameof(C_reseau.reseau_dessiner));
		// Inside an instance only its own scene is drawn besides the player, enemies and other
		// players.
		if (C_instance.en_instance)
			E(C_instance.instance_dessiner, nameof(C_instance.instance_dessiner));
		else
		{
			E(C_pnj.pnj_dessiner, nameof(C_pnj.pnj_dessiner));
			E(C_marchand.marchand_dessiner, nameof(C_marchand.marchand_dessiner));
			E(C_dame.dame_dessiner, nameof(C_dame.dame_dessiner));
			E(C_donneurs.donneurs_dessiner, nameof(C_donneurs.donneurs_dessiner));
			E(C_habitants.habitants_dessiner, nameof(C_habitants.habitants_dessiner));
			E(C_liens.liens_dessiner, nameof(C_liens.liens_dessiner));
			E(C_monde.monde_dessiner, nameof(C_monde.monde_dessiner));
			E(C_metiers.metiers_dessiner, nameof(C_metiers.metiers_dessiner));
		}
		E(J.rendu_fin_3d, nameof(J.rendu_fin_3d));
		// The HUD is hidden when the benchmark runs with SANS_HUD set, or when the scenario asks
		// for sans_hud.
		if (!C_banc.actif || !J.getenv("SANS_HUD"))
		{
			if (!sans_hud)
				E(C_hud.hud_dessiner, nameof(C_hud.hud_dessiner));
		}
		E(J.rendu_fin_ui, nameof(J.rendu_fin_ui));
		if (C_banc.actif)
		{
			// The frame index passed starts at 0 and is incremented after the call.
			E(() => C_test.test_apres_image(image_banc), nameof(C_test.test_apres_image));
			image_banc++;
			if (C_banc.sortir) J.plat.quitter = true;
		}
		if (film_actif)
		{
			string nom = nom_film();
			// The film frame is captured by a coroutine after this frame's rendering.
			if (nom != null) StartCoroutine(filmer_image(nom));
		}
		if (J.plat.quitter) { Quitter(); Application.Quit(); }
	}

	/// <summary>
	/// Timing is recorded even when the call throws, since the catch does not rethrow.
	/// </summary>
	private static void E(Action a, string nom)
	{
		long t0 = profiler ? chrono.ElapsedTicks : 0;
		try { a(); }
		catch (Exception ex)
		{
			if (deja_vu.Add(nom + ex.GetType().Name))
				Debug.LogException(ex);
		}
		if (profiler)
		{
			double v; profil.TryGetValue(nom, out v);
			profil[nom] = v + (chrono.ElapsedTicks - t0);
		}
	}

	/// <summary>
	/// Sorts calls by descending total, keeps the top eight and converts ticks to milliseconds per
	/// frame: 2,000,000 ticks at 10 MHz over 100 frames gives 2.0.
	/// </summary>
	private static void profil_journal(int images)
	{
		List<KeyValuePair<string, double>> l = new List<KeyValuePair<string, double>>(profil);
		l.Sort((x, y) => y.Value.CompareTo(x.Value));
		StringBuilder sb = new StringBuilder("profil (ms/image) :");
		for (int i = 0; i < l.Count && i < 8; i++)
			sb.Append(' ').Append(l[i].Key).Append(' ')
			  .Append((l[i].Value * 1000 / Stopwatch.Frequency / images).ToString("0.0"));
		J.journal(sb.ToString());
		profil.Clear();
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse the same on every locale; bad text throws, which E then
	/// catches.
	/// </summary>
	private static float F(string x) { return float.Parse(x, CultureInfo.InvariantCulture); }

	// Renvoie la première consigne d'une clé, ou null.
	private string[] consigne(string cle)
	{
		// Only the first line with a given key is ever used; duplicates are ignored.
		foreach (string[] ligne in scenario)
			if (ligne[0] == cle) return ligne;
		return null;
	}

	/// <summary>
	/// Applies one-off setup in a fixed order, so later placements override earlier ones: pos wins
	/// over face, which wins over pos_ville.
	/// </summary>
	private void scenario_debut()
	{
		if (consigne("jeu") != null)
		{
			if (C_creation.creation_ouverte)
			{
				C_creation.creation_fermer();
				if (C_personnages.perso_courant < 0) C_personnages.perso_courant = 0;
				J.archer.nom = "Testeur";
			}
			if (C_personnages.liste_ouverte)
				typeof(C_personnages).GetMethod("entrer", BindingFlags.NonPublic | BindingFlags.Static)?.Invoke(null, null);
			C_hud.accueil_visible = false;
		}
		string[] ligne;
		if ((ligne = consigne("classe")) != null)
		{
			// Changing class re-equips the player and refills health to the new maximum.
			J.archer.classe = int.Parse(ligne[1]);
			C_archer.archer_maj_equipement();
			J.archer.pv = J.archer.pv_max;
		}
		if ((ligne = consigne("apparence")) != null)
		{
			// Six comma-separated integers in constructor order: femme, peau, cheveux, longueur,
			// barbe, yeux.
			string[] v = ligne[1].Split(',');
			C_archer.apparence = new Apparence(int.Parse(v[0]), int.Parse(v[1]),
				int.Parse(v[2]), int.Parse(v[3]), int.Parse(v[4]), int.Parse(v[5]));
			C_archer.archer_appliquer_apparence();
		}
		if ((ligne = consigne("palier")) != null)
		{
			C_archer.palier_force = int.Parse(ligne[1]);
			C_archer.archer_maj_equipement();
		}
		if ((ligne = consigne("niveau")) != null)
		{
			C_archer.archer_fixer_niveau(int.Parse(ligne[1]), 0);
			J.archer.pv = J.archer.pv_max;
		}
		sans_hud = consigne("sans_hud") != null;
		if ((ligne = consigne("pos_ville")) != null)
		{
			J.archer.pos = C_ville.ville_point(F(ligne[1]), F(ligne[2]));
			if (ligne.Length > 3) J.archer.cap = F(ligne[3]);
		}
		// Le personnage se met face au premier ennemi de l'espèce demandée.
		if ((ligne = consigne("face")) != null)
		{
			// Places the player dist units (default 11) from the first active non-elite enemy of
			// that species, along the horizontal line from enemy to player, at terrain height and
			// facing it; a player closer than 0.01 uses +z as that direction.
			int espece = int.Parse(ligne[1]);
			float dist = ligne.Length > 2 ? F(ligne[2]) : 11f;
			for (int i = 0; i < J.MAX_ENNEMIS; i++)
			{
				Ennemi e = J.ennemis[i];
				if (!e.actif || e.espece != espece || e.elite) continue;
				v3 d = J.sub3(J.archer.pos, e.pos);
				d.y = 0;
				float l = J.len3(d);
				d = l < 0.01f ? J.V3(0, 0, 1) : J.mul3(d, 1f / l);
				v3 p = J.add3(e.pos, J.mul3(d, dist));
				J.archer.pos = J.V3(p.x, C_monde.hauteur(p.x, p.z), p.z);
				J.archer.cap = J.atan2f_(-d.x, -d.z);
				break;
			}
		}
		if ((ligne = consigne("pos")) != null)
		{
			float x = F(ligne[1]), z = F(ligne[2]);
			J.archer.pos = J.V3(x, C_monde.hauteur(x, z), z);
			if (ligne.Length > 3) J.archer.cap = F(ligne[3]);
		}
		if ((ligne = consigne("donjon")) != null)
		{
			C_instance.instance_entrer_n(int.Parse(ligne[1]));
		}
	}

	private void scenario_entrees()
	{
		// Runs every frame; capture needs a test folder, while capture_hd falls back to the
		// Journal folder.
		foreach (string[] ligne in scenario)
		{
			if (dossier_essai != null && ligne[0] == "capture" && t_partie >= F(ligne[1])
					&& t_avant < F(ligne[1]))
				ScreenCapture.CaptureScreenshot(Path.Combine(dossier_essai, ligne[2] + ".png"));
			if (ligne[0] == "capture_hd" && t_partie >= F(ligne[1])
					&& t_avant < F(ligne[1]))
				J.rendu_capture_hd(Path.Combine(dossier_essai ?? Path.Combine(Application.dataPath, "..", "Journal"),
					ligne[2] + ".png"));
			// Unlike captures, quitting is checked on every frame at or after its time.
			if (dossier_essai != null && ligne[0] == "quitter" && t_partie >= F(ligne[1]))
				{ Quitter(); Application.Quit(); }
			// A key is held over [start, end); frappe is set only when the key is not already
			// marked held.
			if (ligne[0] == "touche" && t_partie >= F(ligne[2]) && t_partie < F(ligne[3]))
			{
				int t = int.Parse(ligne[1]);
				if (!J.plat.touche[t]) J.plat.frappe[t] = true;
				J.plat.touche[t] = true;
			}
			// Le clic ne vaut que pour son image.
			if (ligne[0] == "clic" && t_partie >= F(ligne[3]) && t_avant < F(ligne[3]))
			{
				// Sets the cursor position and marks button 0 as pressed and clicked.
				J.plat.souris_x = int.Parse(ligne[1]);
				J.plat.souris_y = int.Parse(ligne[2]);
				J.plat.bouton[0] = J.plat.bouton_clic[0] = true;
			}
		}
	}

	// Pose la caméra et le champ d'un coup, sans inertie.
	private void scenario_camera()
	{
		// vue gives absolute position and target; vue_rel adds the player position to both.
		string[] ligne;
		if ((ligne = consigne("vue")) != null || (ligne = consigne("vue_rel")) != null)
		{
			bool relative = ligne[0] == "vue_rel";
			v3 pos = J.V3(F(ligne[1]), F(ligne[2]), F(ligne[3]));
			v3 cible = J.V3(F(ligne[4]), F(ligne[5]), F(ligne[6]));
			// With 15 words, position and target move toward a second pose with a weight from
			// J.lisser of words 13 and 14 and t_partie.
			if (ligne.Length >= 15)
			{
				float m = J.lisser(F(ligne[13]), F(ligne[14]), t_partie);
				pos = J.lerp3(pos, J.V3(F(ligne[7]), F(ligne[8]), F(ligne[9])), m);
				cible = J.lerp3(cible, J.V3(F(ligne[10]), F(ligne[11]), F(ligne[12])), m);
			}
			if (relative)
			{
				pos = J.add3(pos, J.archer.pos);
				cible = J.add3(cible, J.archer.pos);
			}
			J.scene.cam_pos = pos;
			J.scene.cam_cible = cible;
			J.scene.fov = 45;
			return;
		}
		// Without vue, vue_rel or camera, the camera is left to the game.
		if ((ligne = consigne("camera")) == null) return;
		// La caméra orbite autour de la cible : angle, distance et hauteur de la consigne.
		float angle = F(ligne[1]);
		float dist = F(ligne[2]);
		float haut = F(ligne[3]);
		v3 centre = J.archer.pos;
		string[] t = consigne("tourne");
		// tourne adds its rate times scripted time, so a rate of 0.5 adds 5 after 10 s.
		if (t != null) angle += F(t[1]) * t_partie;
		if (consigne("cam_relative") != null) angle += J.archer.cap;
		// Optional target: espece picks the first active enemy of that species; chef picks an
		// elite, any elite when the number is 0 or less.
		if (ligne.Length > 5)
		{
			int espece = int.Parse(ligne[5]);
			for (int i = 0; i < J.MAX_ENNEMIS; i++)
			{
				Ennemi e = J.ennemis[i];
				if (!e.actif) continue;
				if ((ligne[4] == "espece" && e.espece == espece)
				 || (ligne[4] == "chef" && e.elite && (espece <= 0 || e.chef == espece)))
				{
					centre = e.pos;
					angle += e.cap;
					break;
				}
			}
		}
		if (ligne.Length > 4 && ligne[4] == "dame") centre = C_dame.dame_position();
		v3 regarde = J.add3(centre, J.V3(0, haut, 0));
		// Example: angle 0, dist 6, haut 1.5 puts the camera 6 units along +z and 0.2 above a
		// point 1.5 above the centre.
		J.scene.cam_pos = J.add3(regarde, J.V3(J.sinf_(angle) * dist, 0.2f, J.cosf_(angle) * dist));
		J.scene.cam_cible = regarde;
		J.scene.fov = 40;
	}

	private void OnGUI()
	{
		// Draws only on repaint events, not on layout or input events.
		if (Event.current.type != EventType.Repaint) return;
		J.ui_tracer_ecran();
	}

	private void Quitter()
	{
		// Saves at most once and only after the world is built; the benchmark is flushed in every
		// case.
		if (sauve || etape < 2)
		{
			C_banc.vider();
			return;
		}
		sauve = true;
		// Benchmark exits skip saving options, writing the save and disconnecting.
		if (!C_banc.sortir)
		{
			C_options.options_sauver();
			C_sauvegarde.sauvegarde_ecrire();
			C_reseau.reseau_deconnecter();
		}
		C_banc.vider();
	}

	private void OnApplicationQuit()
	{
		Quitter();
		// Closes the video file so the last frames are written.
		if (film != null) { film.Close(); film = null; }
	}
}
