/*
 * Unity platform layer: it turns the Input System into 256-entry key tables and three-button
 * tables, and handles the window and fullscreen, files under the game folder, stereo sound, an
 * IPv4 UDP socket, and photo and ground-layer textures sent to shaders. It also builds smoothed
 * normals and bumpy rock meshes. plat_evenements runs once per frame and copies the current tables
 * into the previous ones, so touche_appuyee and clic detect the change between two calls. Sound
 * goes through a locked ring buffer that plat_audio_pomper fills on the game thread and son_lire
 * drains on Unity's audio thread. When C_banc.actif is set, devices are not read and time advances
 * by a fixed 1/30 s per frame.
 */
using System.Text;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

public static partial class J {
	// La plateforme : fenêtre, entrées, son, réseau, textures photo.
	public static Plateforme plat = new Plateforme();
	static bool plein_ecran;
	static readonly StringBuilder saisie_tampon = new StringBuilder();
	/// <summary>
	/// Fixed clock for the test bench, advanced by 1/30 s in each plat_evenements and returned by
	/// plat_temps.
	/// </summary>
	static double horloge_banc;
	/// <summary>
	/// Maps game key codes 0..255 to Input System keys; codes with no entry stay Key.None and are
	/// skipped.
	/// </summary>
	static readonly Key[] codes_touches = construire_codes();
	/// <summary>
	/// Cursor position saved when the mouse is captured and restored when it is released.
	/// </summary>
	static Vector2 garde_souris;
	/// <summary>
	/// Windowed size used when leaving fullscreen; plat_fenetre_taille updates it.
	/// </summary>
	static int fenetre_l = 1280, fenetre_h = 720;
	/// <summary>
	/// Cache for dossier_fichiers, filled on first access.
	/// </summary>
	static string dossier_fichiers_;
	static int frequence_son;
	static bool son_ok;
	static readonly object verrou_son = new object();
	static int a_ecrire, a_lire;                        // indices de l'anneau, pris modulo 65536
	/// <summary>
	/// 65536 stereo frames, interleaved left/right: frame j uses slots 2*(j&amp;65535) and the next
	/// one.
	/// </summary>
	static readonly short[] anneau = new short[65536 * 2];
	/// <summary>
	/// One packet of 1024 interleaved stereo frames, handed to the remplir callback.
	/// </summary>
	static readonly short[] tampon_remplir = new short[1024 * 2];
	static System.Net.Sockets.Socket sock;
	/// <summary>
	/// Overwritten by each ReceiveFrom with the sender's address.
	/// </summary>
	static System.Net.EndPoint de_qui = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
	static bool photos_ok;
	/// <summary>
	/// Average colour of each material, with w set to 1, sent as _PhotoMoy.
	/// </summary>
	static readonly Vector4[] photo_moy = new Vector4[42];
	static Texture2DArray tex_photo_c, tex_photo_n;
	/// <summary>
	/// The two weight textures are created on the first call to rendu_sol_couches and reused after
	/// that.
	/// </summary>
	static readonly Texture2D[] tex_couches = new Texture2D[2];
	static bool couches_ok;


	// Normales lissées : somme des normales des triangles, mise en commun entre sommets confondus.
	public static void c_normales(Construction c) {
		int ns = c.s.n;
		var somme = new v3[ns];
		// Each group of three indices is one triangle; an incomplete group at the end is ignored.
		for (int t = 0; t + 2 < c.i.n; t += 3) {
			uint i0 = c.i.d[t];
			uint i1 = c.i.d[t + 1];
			uint i2 = c.i.d[t + 2];
			// The cross product is not normalized, so each triangle counts in proportion to its
			// area; the winding order i0, i1, i2 sets the direction.
			v3 nf = cross3(sub3(c.s.d[(int)i1].pos, c.s.d[(int)i0].pos), sub3(c.s.d[(int)i2].pos, c.s.d[(int)i0].pos));
			somme[(int)i0] = add3(somme[(int)i0], nf);
			somme[(int)i1] = add3(somme[(int)i1], nf);
			somme[(int)i2] = add3(somme[(int)i2], nf);
		}
		var premier = new int[ns];
		var vus = new System.Collections.Generic.Dictionary<(int, int, int), int>();
		for (int k = 0; k < ns; k++) {
			v3 p = c.s.d[k].pos;
			// Positions are snapped to a 1/5000 grid: x=0.10001 and x=0.10003 both give 500, so
			// the two vertices share a key.
			var cle = ((int)System.Math.Round((double)(p.x * 5000f)), (int)System.Math.Round((double)(p.y * 5000f)), (int)System.Math.Round((double)(p.z * 5000f)));
			// A later duplicate adds its sum into the first vertex with that key; the group total
			// is only complete after this loop, which is why the normals are written in a separate
			// loop.
			if (vus.TryGetValue(cle, out int r)) {
				premier[k] = r;
				somme[r] = add3(somme[r], somme[k]);
			} else {
				premier[k] = k;
				vus[cle] = k;
			}
		}
		for (int k = 0; k < ns; k++) {
			v3 nv = somme[premier[k]];
			// A near-zero sum, from an unused vertex or only degenerate triangles, keeps the
			// vertex's existing normal.
			if (len3(nv) > 1e-9f) {
				c.s.d[k].nor = norm3(nv);
			}
		}
	}

	// Un rocher : ellipsoïde bosselé par trois octaves de bruit, creusé par endroits, le dessous tassé.
	public static Construction c_roc(float rx, float ry, float rz, uint graine, float rugueux) {
		// Starts from a unit ellipsoid; the radii are applied per vertex below, so the noise is
		// sampled on the unit shape.
		Construction roc = c_ellipsoide(1f, 1f, 1f, 26);
		for (int k = 0; k < roc.s.n; k++) {
			v3 p = roc.s.d[k].pos;
			float bosse = 0;
			// Three octaves at frequencies 1.6, 3.4 and 7.5 with weights 0.55, 0.3 and 0.12; the
			// same graine gives the same rock.
			bosse += (bruit3c(mul3(p, 1.6f), graine) - 0.5f) * 0.55f;
			bosse += (bruit3c(mul3(p, 3.4f), graine + 7) - 0.5f) * 0.3f;
			bosse += (bruit3c(mul3(p, 7.5f), graine + 13) - 0.5f) * 0.12f;
			float creux = bruit3c(mul3(p, 2.2f), graine + 21);
			bosse -= lisser(0.55f, 0.75f, creux) * 0.12f;
			// rugueux scales the whole displacement: at 0, f is 1 and the result is a plain
			// ellipsoid with radii rx, ry, rz.
			float f = 1 + bosse * rugueux;
			v3 q = V3(p.x * rx * f, p.y * ry * f, p.z * rz * f);
			// Below -0.45*ry, the depth past that plane is squeezed to a quarter. With ry=2 the
			// plane is at -0.9, so q.y=-1.7 becomes -0.9 + (-0.8)*0.25 = -1.1.
			if (q.y < -ry * 0.45f) {
				q.y = -ry * 0.45f + (q.y + ry * 0.45f) * 0.25f;
			}
			roc.s.d[k].pos = q;
		}
		// Normals are recomputed after the displacement, because the sphere's normals no longer
		// fit the shape.
		c_normales(roc);
		return roc;
	}

	/// <summary>
	/// The code is masked to 0..255, so any int indexes the table.
	/// </summary>
	public static bool touche(int t) => plat.touche[t & 255];
	/// <summary>
	/// frappe also catches a key pressed and released within one frame, which the isPressed edge
	/// test alone would miss.
	/// </summary>
	public static bool touche_appuyee(int t) => plat.frappe[t & 255] || (plat.touche[t & 255] && !plat.touche_avant[t & 255]);

	/// <summary>
	/// b is not masked and must be 0, 1 or 2 (left, right, middle).
	/// </summary>
	public static bool clic(int b) => plat.bouton_clic[b] || (plat.bouton[b] && !plat.bouton_avant[b]);
	/// <summary>
	/// True only on the frame a button goes up.
	/// </summary>
	public static bool clic_relache(int b) => !plat.bouton[b] && plat.bouton_avant[b];

	private static Key[] construire_codes() {
		var t = new Key[256];
		// Local helper; later calls overwrite earlier ones for the same code.
		void K(int l, Key m) => t[l] = m;
		K(1, Key.Escape);
		// 2 a 15
		Key[] rangee1 = { Key.Digit1, Key.Digit2, Key.Digit3, Key.Digit4, Key.Digit5,
			Key.Digit6, Key.Digit7, Key.Digit8, Key.Digit9, Key.Digit0, Key.Minus, Key.Equals, Key.Backspace, Key.Tab };
		for (int i = 0; i < rangee1.Length; i++) {
			K(2 + i, rangee1[i]);
		}
		// 16 a 29 QWERTY ; 30 a 43 ASDF ; 44 a 58 ZXCV
		Key[] qwerty = { Key.Q, Key.W, Key.E, Key.R, Key.T, Key.Y, Key.U, Key.I, Key.O, Key.P,
			Key.LeftBracket, Key.RightBracket, Key.Enter, Key.LeftCtrl };
		for (int i = 0; i < qwerty.Length; i++) {
			K(16 + i, qwerty[i]);
		}
		Key[] asdf = { Key.A, Key.S, Key.D, Key.F, Key.G, Key.H, Key.J, Key.K, Key.L,
			Key.Semicolon, Key.Quote, Key.Backquote, Key.LeftShift, Key.Backslash };
		for (int i = 0; i < asdf.Length; i++) {
			K(30 + i, asdf[i]);
		}
		Key[] zxcv = { Key.Z, Key.X, Key.C, Key.V, Key.B, Key.N, Key.M, Key.Comma, Key.Period,
			Key.Slash, Key.RightShift, Key.NumpadMultiply, Key.LeftAlt, Key.Space, Key.CapsLock };
		for (int i = 0; i < zxcv.Length; i++) {
			K(44 + i, zxcv[i]);
		}
		Key[] fn = { Key.F1, Key.F2, Key.F3, Key.F4, Key.F5, Key.F6, Key.F7, Key.F8, Key.F9, Key.F10,
			Key.NumLock, Key.ScrollLock };
		for (int i = 0; i < fn.Length; i++) {
			K(59 + i, fn[i]);
		}
		K(71, Key.Numpad7);
		K(72, Key.Numpad8);
		K(73, Key.Numpad9);
		K(74, Key.NumpadMinus);
		K(75, Key.Numpad4);
		K(76, Key.Numpad5);
		K(77, Key.Numpad6);
		K(78, Key.NumpadPlus);
		K(79, Key.Numpad1);
		K(80, Key.Numpad2);
		K(81, Key.Numpad3);
		K(82, Key.Numpad0);
		K(83, Key.NumpadPeriod);
		K(86, Key.OEM1);
		K(87, Key.F11);
		K(88, Key.F12);
		K(156, Key.NumpadEnter);
		K(157, Key.RightCtrl);
		K(181, Key.NumpadDivide);
		K(184, Key.AltGr);
		K(199, Key.Home);
		K(200, Key.UpArrow);
		K(201, Key.PageUp);
		K(203, Key.LeftArrow);
		K(205, Key.RightArrow);
		K(207, Key.End);
		K(208, Key.DownArrow);
		K(209, Key.PageDown);
		K(210, Key.Insert);
		K(211, Key.Delete);
		return t;
	}

	public static void plat_init(string titre, int largeur, int hauteur) {
		// runInBackground keeps the game running when the window loses focus; plat.actif still
		// reports focus.
		Application.runInBackground = true;
		QualitySettings.vSyncCount = 1;

		plat.largeur = Screen.width;
		plat.hauteur = Screen.height;
		plein_ecran = Screen.fullScreen;
		// Le clavier livre le texte déjà mis en forme (la saisie du nom distingue minuscules
		// et majuscules).
		if (Keyboard.current != null) {
			// Typed characters pile up until the next plat_evenements. Control characters below 32
			// and lone UTF-16 surrogate halves are dropped, and the buffer is capped at 60
			// characters.
			Keyboard.current.onTextInput += (char c) => {
				if (c >= 32 && (c < 0xD800 || c >= 0xE000) && saisie_tampon.Length < 60) {
					saisie_tampon.Append(c);
				}
			};
		}
	}

	public static void plat_evenements() {
		// In bench mode no device is read. Presses still clear and edges still work because touche
		// and bouton are copied into the previous tables before C_test.test_entrees runs.
		if (C_banc.actif) {
			// Pas d'interface : le banc pousse les touches, on fait le compte des appuis.
			System.Array.Copy(plat.touche, plat.touche_avant, 256);
			System.Array.Copy(plat.bouton, plat.bouton_avant, 3);
			horloge_banc += 1.0 / 30;
			plat.molette = 0;
			plat.souris_dx = plat.souris_dy = 0;
			System.Array.Clear(plat.frappe, 0, 256);
			System.Array.Clear(plat.bouton_clic, 0, 3);
			plat.nb_saisie = 0;
			plat.saisie = "";
			plat.largeur = Screen.width;
			plat.hauteur = Screen.height;
			plat.actif = true;
			C_test.test_entrees();
			return;
		}
		// This copy must come before the tables are refreshed, otherwise touche_appuyee and clic
		// could not see the change.
		System.Array.Copy(plat.touche, plat.touche_avant, 256);
		System.Array.Copy(plat.bouton, plat.bouton_avant, 3);
		plat.molette = 0;
		plat.souris_dx = plat.souris_dy = 0;
		System.Array.Clear(plat.frappe, 0, 256);
		System.Array.Clear(plat.bouton_clic, 0, 3);
		// Takes all text typed since the last call and empties the buffer for the next frame.
		plat.saisie = saisie_tampon.ToString();
		plat.nb_saisie = plat.saisie.Length;
		saisie_tampon.Clear();
		plat.largeur = Screen.width;
		plat.hauteur = Screen.height;
		plat.actif = Application.isFocused;
		if (Keyboard.current != null) {
			// Code 0 is never read.
			for (int code = 1; code < 256; code++) {
				Key k = codes_touches[code];
				if (k == Key.None) {
					continue;
				}
				var b = Keyboard.current[k];
				bool appuyee = b.isPressed;
				if (b.wasPressedThisFrame) {
					plat.frappe[code] = true;
				}
				plat.touche[code] = appuyee;
			}
			// La touche de majuscule : elle sert pour la saisie du nom. On prend l'une ou l'autre des deux.
			plat.touche[42] = Keyboard.current.leftShiftKey.isPressed || Keyboard.current.rightShiftKey.isPressed;
			if (Keyboard.current.rightShiftKey.wasPressedThisFrame) {
				plat.frappe[42] = true;
			}
		}
		if (Mouse.current != null) {
			var boutons = new ButtonControl[] { Mouse.current.leftButton, Mouse.current.rightButton, Mouse.current.middleButton };
			for (int i = 0; i < 3; i++) {
				plat.bouton[i] = boutons[i].isPressed;
				if (boutons[i].wasPressedThisFrame) {
					plat.bouton_clic[i] = true;
				}
			}
			// La molette : ses anciennes unités sont des crans de 120
			float molette = Mouse.current.scroll.ReadValue().y;
			// Values with magnitude 10 or more are treated as 120-per-notch units, so 120 becomes
			// 1; smaller values pass through unchanged.
			if (Mathf.Abs(molette) >= 10) {
				molette /= 120f;
			}
			plat.molette = molette;
			Vector2 deplacement = Mouse.current.delta.ReadValue();
			if (plat.souris_capturee) {
				plat.souris_dx = deplacement.x;
				// y is negated so that downward motion is positive, matching the screen y below.
				plat.souris_dy = -deplacement.y;
			}
			if (!plat.souris_capturee) {   // la position ne vaut que curseur libre
				Vector2 p = Mouse.current.position.ReadValue();   // l'origine est en bas à gauche
				plat.souris_x = (int)p.x;
				// Flipped to a top-left origin: with a height of 720, p.y=700 gives souris_y=20.
				// The position is frozen while the mouse is captured.
				plat.souris_y = (int)(Screen.height - p.y);
			}
		}
		// La fenêtre a perdu le focus : on libère la souris.
		if (!plat.actif && plat.souris_capturee) {
			plat_capturer_souris(false);
		}

		// F11 : plein écran.
		if (touche_appuyee(T_F11)) {
			plat_basculer_plein_ecran();
		}
	}

	/// <summary>
	/// Under the bench, time only advances with the frame count, so a run does not depend on real
	/// time.
	/// </summary>
	public static double plat_temps() => C_banc.actif ? horloge_banc : Time.realtimeSinceStartupAsDouble;

	public static void plat_capturer_souris(bool oui) {
		// Repeated calls with the same value do nothing, so the saved position is not overwritten.
		if (oui == plat.souris_capturee) {
			return;
		}
		plat.souris_capturee = oui;
		if (oui) {
			if (Mouse.current != null) {
				garde_souris = Mouse.current.position.ReadValue();
			}
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		} else {
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
			Mouse.current?.WarpCursorPosition(garde_souris);
		}
	}

	public static void plat_basculer_plein_ecran() {
		// Toggles the tracked flag rather than reading Screen.fullScreen, which plat_init copied
		// at startup.
		plein_ecran = !plein_ecran;
		if (plein_ecran) {
			var r = Screen.currentResolution;
			Screen.SetResolution(r.width, r.height, FullScreenMode.FullScreenWindow);
		} else {
			Screen.SetResolution(fenetre_l, fenetre_h, FullScreenMode.Windowed);
		}
	}

	public static bool plat_plein_ecran() => plein_ecran;

	public static void plat_fenetre_taille(int largeur, int hauteur) {
		// Fenêtre plus grande que l'écran réel : 3/4 de l'écran.
		var r = Screen.currentResolution;
		// For example, asking for 1920x1080 on a 1600x900 screen gives 1200x675.
		if (largeur > r.width || hauteur > r.height) {
			largeur = r.width * 3 / 4;
			hauteur = r.height * 3 / 4;
		}
		// Stored even in fullscreen or in the editor, so leaving fullscreen restores this size.
		fenetre_l = largeur;
		fenetre_h = hauteur;
		if (!plein_ecran && !Application.isEditor) {
			Screen.SetResolution(largeur, hauteur, FullScreenMode.Windowed);
		}
	}

	// Le nom de la touche, comme le joueur la lit sur son clavier.
	public static string plat_nom_touche(int code) {
		// An unmapped code, or a key with no display name, gives "touche " followed by the number.
		// A single lowercase letter such as "a" becomes "A".
		Key k = codes_touches[code & 255];
		string nom = null;
		if (k != Key.None && Keyboard.current != null) {
			nom = Keyboard.current[k].displayName;
		}
		if (string.IsNullOrEmpty(nom)) {
			return "touche " + code;
		}
		if (nom.Length == 1 && nom[0] >= 'a' && nom[0] <= 'z') {
			nom = nom.ToUpperInvariant();
		}
		return nom;
	}

	// Le dossier du jeu : celui de l'exécutable en version distribuée, ../Partie dans l'éditeur.
	public static string dossier_jeu {
		get {
			string d = System.IO.Path.GetFullPath(Application.isEditor ? System.IO.Path.Combine(Application.dataPath, "..", "Partie") : System.IO.Path.Combine(Application.dataPath, ".."));
			// Created on every access if it is missing.
			System.IO.Directory.CreateDirectory(d);
			return d;
		}
	}

	// Le dossier où le jeu lit ses fichiers : le sien, sauf essai léger.
	public static string dossier_fichiers {
		get {
			if (dossier_fichiers_ != null) {
				return dossier_fichiers_;
			}
			string d = dossier_jeu;
			var args = System.Environment.GetCommandLineArgs();
			// Checked in order. -banc comes after -essai, so it wins when both are present, and a
			// repeated flag keeps its last value. The result is cached, so the arguments are read
			// only once.
			for (int i = 0; i + 1 < args.Length; i++) {
				if (args[i] == "-essai") {
					d = System.IO.Path.Combine(args[i + 1], "Partie");
				}
			}
			// Le banc de test travaille sur une copie à l'écart du jeu.
			for (int i = 0; i + 1 < args.Length; i++) {
				if (args[i] == "-banc") {
					d = args[i + 1];
				}
			}
			d = System.IO.Path.GetFullPath(d);
			System.IO.Directory.CreateDirectory(d);
			return dossier_fichiers_ = d;
		}
	}

	public static string plat_lire_fichier(string nom) {
		try {
			string f = System.IO.Path.Combine(dossier_fichiers, nom);
			// Returns null for a missing or unreadable file. Text is UTF-8 without a byte-order
			// mark, and the same holds when writing.
			return System.IO.File.Exists(f) ? System.IO.File.ReadAllText(f, new UTF8Encoding(false)) : null;
		} catch {
			return null;   // illisible : comme absent
		}
	}

	public static bool plat_ecrire_fichier(string nom, string donnees) {
		try {
			// Replaces any existing file completely.
			System.IO.File.WriteAllText(System.IO.Path.Combine(dossier_fichiers, nom), donnees, new UTF8Encoding(false));
			return true;
		} catch {
			return false;   // lecteur protégé en écriture : on le dit
		}
	}

	public static bool plat_fichier_existe(string nom) {
		try {
			return System.IO.File.Exists(System.IO.Path.Combine(dossier_fichiers, nom));
		} catch {
			return false;
		}
	}

	// ---------------------------------------------------------------- audio

	public static bool plat_audio_ouvrir(int frequence) {
		var config = AudioSettings.GetConfiguration();
		// The audio system is reset only when the rate differs. frequence_son takes the rate
		// actually in use, which may not be the one requested.
		if (config.sampleRate != frequence) {
			config.sampleRate = frequence;
			AudioSettings.Reset(config);
		}
		frequence_son = AudioSettings.outputSampleRate;
		var oreille = Object.FindAnyObjectByType<AudioListener>();
		if (!oreille) {
			journal("Son : aucune oreille dans la scène.");
			return false;
		}
		// son_ok gates plat_audio_pomper, so nothing is queued until this succeeds.
		oreille.gameObject.AddComponent<SortieSon>();
		son_ok = true;
		journal("Son : %d Hz, stéréo.", frequence_son);
		return true;
	}

	public static void plat_audio_pomper(System.Action<short[], int> remplir) {
		if (!son_ok) {
			return;
		}
		// Six paquets au plus par appel, tant que l'avance reste sous 6144 trames.
		for (int pompe = 0; pompe < 6; pompe++) {
			int encore;
			lock (verrou_son) {
				// The lead is the number of frames written but not yet played. The indices only
				// grow; the ring position is taken modulo 65536.
				encore = a_ecrire - a_lire;
			}
			if (encore >= 6144) {
				break;
			}
			// Filled outside the lock, so the audio thread is not blocked while samples are
			// computed.
			remplir(tampon_remplir, 1024);
			lock (verrou_son) {
				// At most 6143 + 1024 = 7167 frames are ever ahead, far below the ring's 65536, so
				// unread frames are not overwritten. Example: a lead of 5000 gets one packet
				// (6024), then another (7048), then the loop stops.
				for (int i = 0; i < 1024; i++) {
					int p = (a_ecrire & 65535) * 2;
					anneau[p] = tampon_remplir[i * 2];
					anneau[p + 1] = tampon_remplir[i * 2 + 1];
					a_ecrire++;
				}
			}
		}
	}

	// Appelé par Unity, sur son fil de lecture : on lit l'anneau, et silence s'il est à sec.
	internal static void son_lire(float[] data, int canaux) {
		lock (verrou_son) {
			int trames = data.Length / canaux;
			for (int i = 0; i < trames; i++) {
				// A dry ring yields zeros, so playback continues in silence; a_lire never passes
				// a_ecrire.
				float g = 0, d = 0;
				if (a_lire < a_ecrire) {
					int p = (a_lire & 65535) * 2;
					// Divides by 32768, which maps the short range onto [-1, 1).
					g = anneau[p] / 32768f;
					d = anneau[p + 1] / 32768f;
					a_lire++;
				}
				if (canaux == 1) {
					// Adds to what is already in data rather than replacing it. Mono averages the
					// two sides; channels beyond the second are left untouched.
					data[i] += (g + d) * 0.5f;
				} else {
					data[i * canaux] += g;
					data[i * canaux + 1] += d;
				}
			}
		}
	}

	// ---------------------------------------------------------------- réseau
	
	public static bool plat_reseau_ouvrir() {
		// Calling it again while open keeps the existing socket.
		if (sock != null) {
			return true;
		}
		try {
			sock = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork,
				System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp);
			sock.Blocking = false;
			// Port 0 lets the system pick a free local port.
			sock.Bind(new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0));
			// Windows signale la mort d'un port par une « erreur de connexion » (WSAECONNRESET) qui
			// empoisonnerait le recvfrom d'après : on l'éteint (SIO_UDP_CONNRESET).
			try { sock.IOControl(-1744830452, new byte[4], null); } catch { }
			return true;
		} catch (System.Exception e) {
			journal("Réseau : %s", e.Message);
			sock = null;
			return false;
		}
	}

	public static void plat_reseau_fermer() {
		if (sock != null) {
			try { sock.Close(); } catch { }
			sock = null;
		}
	}

	// ip est en ordre réseau : octets de poids fort d'abord (1,2,3,4 pour 1.2.3.4).
	private static System.Net.IPAddress ip_vers_adresse(uint ip) =>
		new System.Net.IPAddress(new[] { (byte)(ip >> 24), (byte)(ip >> 16), (byte)(ip >> 8), (byte)ip });

	public static bool plat_reseau_envoyer(uint ip, int port, byte[] d, int n) {
		if (sock == null) {
			return false;
		}
		try {
			// Success means all n bytes went out; a send error, including a would-block on the
			// non-blocking socket, returns false.
			return sock.SendTo(d, 0, n, System.Net.Sockets.SocketFlags.None,
				new System.Net.IPEndPoint(ip_vers_adresse(ip), port)) == n;
		} catch {
			return false;
		}
	}

	public static int plat_reseau_recevoir(byte[] d, int max, out uint ip, out int port) {
		ip = 0;
		port = 0;
		if (sock == null) {
			return -1;   // retombe sur le « pas de datagramme »
		}
		try {
			// The Available check avoids a would-block exception when nothing is waiting.
			if (sock.Available <= 0) {
				return -1;
			}
			int n = sock.ReceiveFrom(d, 0, max, System.Net.Sockets.SocketFlags.None, ref de_qui);
			var qui = (System.Net.IPEndPoint)de_qui;
			byte[] o = qui.Address.GetAddressBytes();
			// A sender without a 4-byte address is reported as no datagram.
			if (o.Length != 4) {
				return -1;
			}
			// Packed most significant byte first, the same order that ip_vers_adresse reads.
			ip = (uint)o[0] << 24 | (uint)o[1] << 16 | (uint)o[2] << 8 | o[3];
			port = qui.Port;
			return n;
		} catch {
			return -1;
		}
	}

	// La résolution de noms (DNS) bloque.
	public static bool plat_resoudre(string nom, out uint ip) {
		ip = 0;
		try {
			System.Net.IPAddress a;
			// A literal address skips DNS; otherwise the first IPv4 result is used.
			if (!System.Net.IPAddress.TryParse(nom, out a)) {
				a = null;
				foreach (System.Net.IPAddress x in System.Net.Dns.GetHostAddresses(nom)) {
					if (x.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) {
						a = x;
						break;
					}
				}
				if (a == null) {
					return false;
				}
			}
			byte[] o = a.GetAddressBytes();
			ip = (uint)o[0] << 24 | (uint)o[1] << 16 | (uint)o[2] << 8 | o[3];
			return true;
		} catch {
			return false;
		}
	}

	public static bool rendu_photos_chargees() => photos_ok;

	/// <summary>
	/// Returns the first folder that holds textures-1.pak, or null if none does.
	/// </summary>
	private static string dossier_textures() {
		// Le dossier du jeu, puis celui au-dessus (et, dans l'éditeur, trois niveaux au-dessus des données).
		var dossiers = new System.Collections.Generic.List<string> { dossier_jeu, System.IO.Path.GetFullPath(System.IO.Path.Combine(dossier_jeu, "..")) };
		if (Application.isEditor) {
			dossiers.Add(System.IO.Path.GetFullPath(System.IO.Path.Combine(Application.dataPath, "..", "..", "..")));
		}
		foreach (string d in dossiers) {
			if (System.IO.File.Exists(System.IO.Path.Combine(d, "textures-1.pak"))) {
				return d;
			}
		}
		return null;
	}

	/// <summary>
	/// Reads a 32-bit value in little-endian order.
	/// </summary>
	private static uint lire_u32(byte[] d, int i) => (uint)(d[i] | d[i + 1] << 8 | d[i + 2] << 16 | d[i + 3] << 24);

	private static void charger_photos() {
		try {
			string dossier = dossier_textures();
			if (dossier == null) {
				journal("Textures photo : textures-1.pak absent (rendu procédural).");
				return;
			}
			// Les paquets se rejoignent, dans l'ordre de leur numéro.
			var morceaux = new System.Collections.Generic.List<byte[]>();
			long total = 0;
			// Reads textures-1.pak, textures-2.pak and so on up to 19, stopping at the first
			// missing number, and joins them into one buffer.
			for (int n = 1; n < 20; n++) {
				string f = System.IO.Path.Combine(dossier, "textures-" + n + ".pak");
				if (!System.IO.File.Exists(f)) {
					break;
				}
				byte[] m = System.IO.File.ReadAllBytes(f);
				morceaux.Add(m);
				total += m.Length;
			}
			var d = new byte[total];
			long de = 0;
			foreach (byte[] m in morceaux) {
				System.Buffer.BlockCopy(m, 0, d, (int)de, m.Length);
				de += m.Length;
			}
			// En-tête BRTX, version 1.
			if (d.Length < 20 || d[0] != 'B' || d[1] != 'R' || d[2] != 'T' || d[3] != 'X' || lire_u32(d, 4) != 1) {
				journal("Textures photo : textures-1.pak illisible.");
				return;
			}
			// Header fields: material count, texture side in pixels, and mip level count; exactly
			// 42 materials are accepted.
			int nm = (int)lire_u32(d, 8), tex = (int)lire_u32(d, 12), niv = (int)lire_u32(d, 16);
			if (nm != 42 || tex < 4 || tex > 4096 || niv < 1 || niv > 13) {
				journal("Textures photo : textures.pak n'est pas de cette version du jeu (%d matières).", nm);
				return;
			}
			// Expected size: 20 header bytes, 36 bytes per material, then for each level and
			// material a 4x4-block image in both arrays at 16 bytes per block each. Example: a
			// side of 1024 at level 0 gives 256x256 blocks.
			long attendu = 20 + nm * 36L;
			for (int n = 0; n < niv; n++) {
				long cote = ((tex >> n) + 3) / 4;
				attendu += cote * cote * 32 * nm;
			}
			if (d.Length < attendu) {
				journal("Textures photo : textures-*.pak incomplets.");
				return;
			}
			// Les couleurs moyennes de chaque matière
			for (int i = 0; i < nm; i++) {
				// The average colour is three floats at byte 24 of each 36-byte material entry.
				int e = 20 + i * 36 + 24;
				photo_moy[i] = new Vector4(System.BitConverter.ToSingle(d, e), System.BitConverter.ToSingle(d, e + 4), System.BitConverter.ToSingle(d, e + 8), 1);
			}
			int o = 20 + nm * 36;
			tex_photo_c = new Texture2DArray(tex, tex, nm, TextureFormat.DXT5, niv, true) {
				wrapMode = TextureWrapMode.Repeat, filterMode = FilterMode.Trilinear, anisoLevel = 8, name = "Photos (couleur)"
			};
			tex_photo_n = new Texture2DArray(tex, tex, nm, TextureFormat.BC5, niv, true) {
				wrapMode = TextureWrapMode.Repeat, filterMode = FilterMode.Trilinear, anisoLevel = 8, name = "Photos (relief)"
			};
			// Data order: every level and material of the colour array (DXT5), then the same for
			// the relief array (BC5), with each level's size rounded up to whole 4x4 blocks.
			foreach (var tableau in new[] { tex_photo_c, tex_photo_n }) {
				for (int m = 0; m < niv; m++) {
					int cote = tex >> m;
					int octets = ((cote + 3) / 4) * ((cote + 3) / 4) * 16;
					for (int mdl = 0; mdl < nm; mdl++) {
						tableau.SetPixelData(d, m, mdl, o);
						o += octets;
					}
				}
			}
			// The second argument drops the CPU copy after upload, so these arrays cannot be
			// written to again later.
			tex_photo_c.Apply(false, true);
			tex_photo_n.Apply(false, true);
			Shader.SetGlobalTexture("_PhotoC", tex_photo_c);
			Shader.SetGlobalTexture("_PhotoN", tex_photo_n);
			Shader.SetGlobalVectorArray("_PhotoMoy", photo_moy);
			// Quelle photo chaque type de sol emploie, et à quelle échelle.
			int[] MAT_SOL = { 1, 5, 8, 4, 3, 7, 6, 2 };
			float[] SOL_ECH = { 0.14f, 0.30f, 0.50f, 0.36f, 0.30f, 0.30f, 0.32f, 0.30f };
			float[] typ = new float[8], ech = new float[8];
			for (int i = 0; i < 8; i++) {
				// MAT_SOL is numbered from 1; the shader receives a 0-based slice index per ground
				// type.
				typ[i] = MAT_SOL[i] - 1;
				ech[i] = SOL_ECH[i];
			}
			Shader.SetGlobalFloatArray("_SolTex", typ);
			Shader.SetGlobalFloatArray("_SolEch", ech);
			photos_ok = true;
			journal("Textures photo : %d matières de %d px chargées (%d Mo).", nm, tex, (int)(total >> 20));
		} catch (System.Exception e) {
			journal("Textures photo : %s", e.Message);
			photos_ok = false;
		}
		// Set whether or not loading succeeded, so shaders can tell whether photo data is present.
		Shader.SetGlobalFloat("_PhotosOk", photos_ok ? 1 : 0);
	}

	// --------------------------------------------------------------- rendu couches

	// Les poids calculés sur le CPU (rendu_sol) montent au shader.
	public static void rendu_sol_couches(byte[] poids, int nx, int nz, float x0, float z0, float x1, float z1) {
		// poids holds 8 bytes per point; each pass copies one group of four weights into an RGBA
		// texel.
		var h = new byte[nx * nz * 4];
		// Huit poids par point : deux textures RGBA32 de quatre poids chacune.
		for (int m = 0; m < 2; m++) {
			for (int i = 0; i < nx * nz; i++) {
				System.Buffer.BlockCopy(poids, i * 8 + m * 4, h, i * 4, 4);
			}
			if (!tex_couches[m]) {
				tex_couches[m] = new Texture2D(nx, nz, TextureFormat.RGBA32, false, true) {
					wrapMode = TextureWrapMode.Clamp, filterMode = FilterMode.Bilinear
				};
			}
			tex_couches[m].SetPixelData(h, 0);
			tex_couches[m].Apply(false);
		}
		Shader.SetGlobalTexture("_Couches0", tex_couches[0]);
		Shader.SetGlobalTexture("_Couches1", tex_couches[1]);
		// Chaque point de la carte est au centre de sa case.
		float pas_x = (x1 - x0) / (nx - 1), pas_z = (z1 - z0) / (nz - 1);
		Shader.SetGlobalVector("_SolZone", new Vector4(x0 - pas_x / 2, z0 - pas_z / 2,
			1 / (pas_x * nx), 1 / (pas_z * nz)));
		couches_ok = true;
	}
}
