/*
 * Holds the player's settings and key bindings, stores them as a text file of key-value lines, and
 * draws the options panel that edits them. options_charger first resets bindings to their
 * defaults, then reads each value through C_sauvegarde.sauvegarde_valeur, clamping it or falling
 * back to a default. options_sauver writes the same keys back in the same format. options_dessiner
 * is an immediate-mode UI: each widget draws itself and reads the mouse in the same call, and the
 * statics capture (row waiting for a key) and glisse (slider being dragged) carry the interaction
 * from one call to the next. Closing through fermer saves the file and returns to the pause menu.
 */
using System.Text;

public static class C_options
{
    public class Resolution
    {
        public int largeur;
        public int hauteur;

        public static implicit operator bool(Resolution x) { return x != null; }

        public Resolution() { }

        public Resolution(int p_largeur = 0, int p_hauteur = 0)
        {
            largeur = p_largeur; hauteur = p_hauteur;
        }

        public Resolution Clone() { return (Resolution)MemberwiseClone(); }
    }

    private const string FICHIER_OPTIONS = "broceliande-options.txt";

    /// <summary>
    /// Window sizes indexed by reglages.resolution; loading clamps that index into 0..NB_RES-1, and
    /// the panel cycles through it modulo NB_RES.
    /// </summary>
    private static readonly Resolution[] RESOLUTIONS = new Resolution[] { new Resolution{largeur = 1280, hauteur = 720}, new Resolution{largeur = 1600, hauteur = 900}, new Resolution{largeur = 1920, hauteur = 1080}, new Resolution{largeur = 2560, hauteur = 1440} };

    /// <summary>
    /// Each entry pairs the label shown in the panel, the key its binding is saved under, and its
    /// default key code. An entry's position is also its slot in touches_jeu, and every loop here
    /// assumes 26 entries.
    /// </summary>
    private static readonly (string libelle, string cle, int defaut)[] ACTIONS = new (string libelle, string cle, int defaut)[] { ("Avancer", "t_avancer", 17), ("Reculer", "t_reculer", 31),
    ("Aller à gauche", "t_gauche", 30), ("Aller à droite", "t_droite", 32), ("Sauter", "t_sauter", 57), ("Marcher (maintenir)", "t_courir", 42),
    ("Fouiller, entrer, ouvrir", "t_interagir", 18), ("Attaquer la cible", "t_tirer", 33), ("Lever l'écu (guerrier)", "t_viser", 45), ("Feuille de personnage", "t_personnage", 46),
    ("Sac", "t_sac", 23), ("Journal de quêtes", "t_journal", 36), ("Barre d'action 1", "t_barre1", 2), ("Barre d'action 2", "t_barre2", 3),
    ("Barre d'action 3", "t_barre3", 4), ("Barre d'action 4", "t_barre4", 5), ("Barre d'action 5", "t_barre5", 6), ("Métiers", "t_metiers", 37),
    ("Cible suivante", "t_cible", 15), ("Grimoire", "t_grimoire", 25), ("Grande carte", "t_carte", 39), ("Barre d'action 6", "t_barre6", 7),
    ("Barre d'action 7", "t_barre7", 8), ("Barre d'action 8", "t_barre8", 9), ("Barre d'action 9", "t_barre9", 10), ("Barre d'action 10", "t_barre10", 11) };

    private static uint graine_globale = 12345u;

    /// <summary>
    /// Current settings. options_charger leaves them untouched when the file is empty, so these
    /// constructor values are what stays in effect then.
    /// </summary>
    public static Reglages reglages = new Reglages(0.8f, 0.9f, 1f, false, false, 2, 2);

    /// <summary>
    /// One key code per ACTIONS entry, at the same index.
    /// </summary>
    public static int[] touches_jeu = new int[26];

    public static bool options_ouvert = false;

    private static string options_charger_t = "";

    /// <summary>
    /// Index of the action row waiting for a new key, or -1. While it is set, wheel scrolling and
    /// closing with key code 1 are disabled.
    /// </summary>
    private static int capture = -1;

    /// <summary>
    /// Id of the slider being dragged (1 to 3), or -1 when none is held.
    /// </summary>
    private static int glisse = -1;

    /// <summary>
    /// Scroll offset of the key list in rows; it is truncated to pick the first visible row.
    /// </summary>
    private static float defile = 0f;

    /// <summary>
    /// Keeps the low 24 bits of the next random value and divides by 2^24, giving a float in [0,
    /// 1); 16777215 gives 0.99999994. hasard_entre maps that onto [a, b).
    /// </summary>
    private static float hasard() { return (float)(J.hasard_u32(ref graine_globale) & 16777215u) / 16777216f; }
    private static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }

    private static int NB_RES { get { return RESOLUTIONS.GetLength(0); } }

    private static void touches_par_defaut()
    {
        for (int i = 0; i < 26; i++) touches_jeu[i] = ACTIONS[i].defaut;
    }

    /// <summary>
    /// Reals are stored as integers scaled by 1000 and rounded, so a default of 0.8 is passed as
    /// 800, and a stored 750 reads back as 0.75.
    /// </summary>
    private static float lire_reel(string t, string cle, float defaut) { return ((float)C_sauvegarde.sauvegarde_valeur(t, cle, (int)(defaut * 1000f + 0.5f))) / 1000f; }

    /// <summary>
    /// Returns false when the file is missing or empty. Bindings are already reset to defaults by
    /// then, so they are never left from an earlier state.
    /// </summary>
    public static bool options_charger()
    {
        touches_par_defaut();
        options_charger_t = J.plat_lire_fichier(FICHIER_OPTIONS);
        if (string.IsNullOrEmpty(options_charger_t)) return false;
        reglages.vol_musique = J.clampf(lire_reel(options_charger_t, "volume_musique", reglages.vol_musique), 0f, 1f);
        reglages.vol_effets = J.clampf(lire_reel(options_charger_t, "volume_effets", reglages.vol_effets), 0f, 1f);
        // The 0.25 to 2.5 range matches the slider mapping used in options_dessiner.
        reglages.sensibilite = J.clampf(lire_reel(options_charger_t, "sensibilite", reglages.sensibilite), 0.25f, 2.5f);
        reglages.inverser_y = C_sauvegarde.sauvegarde_valeur(options_charger_t, "inverser_y", 0) != 0;
        reglages.plein_ecran = C_sauvegarde.sauvegarde_valeur(options_charger_t, "plein_ecran", 0) != 0;
        // Keeps the index valid for every later RESOLUTIONS lookup: a saved 7 becomes 3 and -2
        // becomes 0.
        reglages.resolution = J.MIN(J.MAX(C_sauvegarde.sauvegarde_valeur(options_charger_t, "resolution", reglages.resolution), 0), NB_RES - 1);
        reglages.qualite = J.MIN(J.MAX(C_sauvegarde.sauvegarde_valeur(options_charger_t, "qualite", reglages.qualite), 0), 2);
        for (int i = 0; i < 26; i++)
        {
            int v = C_sauvegarde.sauvegarde_valeur(options_charger_t, ACTIONS[i].cle, ACTIONS[i].defaut);
            // Codes outside 1..255 fall back to the default. The capture loop in the panel also
            // assigns only 1..255.
            touches_jeu[i] = (v > 0 && v < 256) ? v : ACTIONS[i].defaut;
        }
        // Music counts as active only above 0.001; the panel applies the same rule after each
        // slider update.
        C_son.musique_active = reglages.vol_musique > 0.001f;
        return true;
    }

    public static void options_sauver()
    {
        var s = new StringBuilder();
        // Reads the real window state first, so the saved flag matches it even if the mode was
        // toggled without updating reglages.
        reglages.plein_ecran = J.plat_plein_ecran();
        // Writes "key value" lines with CRLF endings, reals scaled by 1000 and rounded as
        // lire_reel expects.
        s.Append(J.fmt("volume_musique %d\r\nvolume_effets %d\r\nsensibilite %d\r\ninverser_y %d\r\nplein_ecran %d\r\nresolution %d\r\n",
            (int)(reglages.vol_musique * 1000f + 0.5f), (int)(reglages.vol_effets * 1000f + 0.5f), (int)(reglages.sensibilite * 1000f + 0.5f),
            reglages.inverser_y ? 1 : 0, reglages.plein_ecran ? 1 : 0, reglages.resolution));
        s.Append(J.fmt("qualite %d\r\n", reglages.qualite));
        for (int i = 0; i < 26; i++) s.Append(J.fmt("%s %d\r\n", ACTIONS[i].cle, touches_jeu[i]));
        J.plat_ecrire_fichier(FICHIER_OPTIONS, s.ToString());
    }

    public static void options_appliquer_affichage()
    {
        Resolution r = RESOLUTIONS[reglages.resolution];
        J.plat_fenetre_taille(r.largeur, r.hauteur);
        // The platform call toggles rather than sets, so it is made only when the current mode
        // differs from the setting.
        if (reglages.plein_ecran != J.plat_plein_ecran()) J.plat_basculer_plein_ecran();
    }

    /// <summary>
    /// Rectangle with top-left corner (x, y), width l and height h, in screen pixels.
    /// </summary>
    public class ZoneO
    {
        public float x, y, l, h;

        public static implicit operator bool(ZoneO z) { return z != null; }

        public ZoneO() { }

        public ZoneO(float p_x = 0f, float p_y = 0f, float p_l = 0f, float p_h = 0f)
        {
            x = p_x; y = p_y; l = p_l; h = p_h;
        }

        public ZoneO Clone() { return (ZoneO)MemberwiseClone(); }
    }

    private static Coul4 OR_O = J.C4(0.95f, 0.78f, 0.35f, 1f);
    private static Coul4 TEXTE = J.C4(0.92f, 0.87f, 0.76f, 1f);
    private static Coul4 PALE = J.C4(0.65f, 0.62f, 0.56f, 1f);

    private static readonly string[] options_dessiner_NOMS_Q = new string[] { "basse", "moyenne", "haute" };

    public static void options_ouvrir()
    {
        // Clears capture and drag state so nothing from an earlier opening carries over, and
        // releases the mouse for the panel.
        options_ouvert = true; capture = -1; glisse = -1; C_hud.dialogue_ouvert = false; C_hud.menu_pause = true; J.plat_capturer_souris(false);
    }

    private static void fermer()
    {
        // The file is written each time the panel closes.
        options_ouvert = false; capture = -1; options_sauver(); C_hud.hud_menu();
    }

    /// <summary>
    /// Half-open test: the right and bottom edges are outside, so two touching zones never both
    /// match one point.
    /// </summary>
    private static bool dans_o(ZoneO z) { return J.plat.souris_x >= z.x && J.plat.souris_x < z.x + z.l && J.plat.souris_y >= z.y && J.plat.souris_y < z.y + z.h; }

    /// <summary>
    /// Draws a button, highlighted when actif or hovered, and returns true only when mouse button 0
    /// is clicked over it, playing an interface sound.
    /// </summary>
    private static bool bouton_o(ZoneO z, string t, float E, bool actif)
    {
        bool survol = dans_o(z);
        J.ui_cadre(z.x, z.y, z.l, z.h, actif ? J.C4(0.30f, 0.24f, 0.10f, 1f) : survol ? J.C4(0.20f, 0.18f, 0.12f, 1f) : J.C4(0.12f, 0.11f, 0.08f, 1f), actif | survol ? OR_O : J.C4(0.50f, 0.42f, 0.25f, 0.7f), J.maxf(1f, E));
        // Centres the text vertically by assuming a line height of 1.2 times the font size.
        J.ui_texte_centre(z.x + z.l / 2f, z.y + (z.h - 16f * E * 1.2f) / 2f, t, 16f * E, (actif | survol) ? OR_O : TEXTE, 0);
        if (survol && J.plat.bouton_clic[0]) { C_son.son_interface(8, 0.6f); return true; }
        return false;
    }

    /// <summary>
    /// A click inside a track widened by 8*E on each side makes this slider the dragged one. While
    /// button 0 stays held, the value follows the mouse; releasing clears glisse. With x=100 and
    /// l=440, a mouse at 320 gives 0.5, and clicks in the margins clamp to 0 or 1. Otherwise v is
    /// returned unchanged.
    /// </summary>
    private static float curseur(int id, float x, float y, float l, float v, float E)
    {
        ZoneO piste = new ZoneO{x = x - 8 * E, y = y - 10 * E, l = l + 16 * E, h = 22 * E};
        if (dans_o(piste) && J.plat.bouton_clic[0]) glisse = id;
        if (glisse == id)
        {
            if (J.plat.bouton[0]) v = J.clampf((J.plat.souris_x - x) / l, 0f, 1f); else glisse = -1;
        }
        J.ui_rect(x, y - 2 * E, l, 4 * E, J.C4(0.30f, 0.26f, 0.18f, 1f));
        J.ui_rect(x, y - 2 * E, l * v, 4 * E, OR_O);
        J.ui_cadre(x + l * v - 7 * E, y - 9 * E, 14 * E, 18 * E, J.C4(0.85f, 0.70f, 0.30f, 1f), J.C4(0.25f, 0.18f, 0.08f, 1f), J.maxf(1f, E));
        return v;
    }

    private static void ligne_curseur(int id, string nom, string valeur, ref float v, float x, ref float y, float l, float E)
    {
        J.ui_texte(x, y, nom, 17f * E, TEXTE, 0);
        // Right-aligns the value text by measuring its width.
        J.ui_texte(x + l - J.ui_mesure(valeur, 16f * E, 0), y, valeur, 16f * E, OR_O, 0);
        v = curseur(id, x, y + 34 * E, l, v, E);
        // Each slider row takes 62*E of height.
        y += 62f * E;
    }

    public static void options_dessiner()
    {
        // E scales a layout drawn for a 1080-pixel-high screen. At 720 pixels E is about 0.667,
        // and the 1100x760 panel becomes about 733x507, centred.
        float E = J.plat.hauteur / 1080f, sw = J.plat.largeur, sh = J.plat.hauteur;
        float panw = 1100f * E, panh = 760f * E, panx = (sw - panw) * 0.5f, pany = (sh - panh) * 0.5f, pad = 26f * E;
        J.ui_rect(0, 0, sw, sh, J.C4(0.02f, 0.03f, 0.02f, 0.5f));
        J.ui_cadre(panx, pany, panw, panh, J.C4(0.07f, 0.06f, 0.05f, 0.96f), J.C4(0.83f, 0.68f, 0.24f, 0.75f), J.maxf(1f, 2 * E));
        J.ui_texte_centre(panx + panw / 2, pany + 14 * E, "Options", 30f * E, OR_O, 1);

        float x1 = panx + pad, y = pany + 70 * E, lw = (440f) * E;
        J.ui_texte(x1, y, "Son", 20f * E, OR_O, 1); y += 34 * E;
        // Copied into locals because ligne_curseur takes them by ref; they are written back just
        // after.
        float vm = reglages.vol_musique; float ve = reglages.vol_effets;
        ligne_curseur(1, "Musique", (reglages.vol_musique < 0.005f) ? "coupée" : J.fmt("%d %%", (int)(reglages.vol_musique * 100f + 0.5f)), ref vm, x1, ref y, lw, E);
        ligne_curseur(2, "Effets sonores", (reglages.vol_effets < 0.005f) ? "coupés" : J.fmt("%d %%", (int)(reglages.vol_effets * 100f + 0.5f)), ref ve, x1, ref y, lw, E);
        if (ve != reglages.vol_effets && glisse < 0) C_son.son_interface(8, 0.8f);
        reglages.vol_musique = vm; reglages.vol_effets = ve;
        C_son.musique_active = reglages.vol_musique > 0.001f;
        y += 10 * E;
        J.ui_texte(x1, y, "Souris", 20f * E, OR_O, 1); y += 34 * E;
        // Maps sensitivity from 0.25..2.5 onto 0..1 for the slider and back afterwards: 1.0
        // becomes 0.333.
        float vs = (reglages.sensibilite - 0.25f) / 2.25f;
        ligne_curseur(3, "Sensibilité", J.fmt("× %.2f", reglages.sensibilite), ref vs, x1, ref y, lw, E);
        reglages.sensibilite = 0.25f + 2.25f * vs;
        if (bouton_o(new ZoneO{x = x1, y = y, l = lw, h = 38 * E}, reglages.inverser_y ? "Axe vertical : inversé" : "Axe vertical : normal", E, reglages.inverser_y)) reglages.inverser_y = !reglages.inverser_y;
        y += 62 * E;

        J.ui_texte(x1, y, "Affichage", 20f * E, OR_O, 1); y += 34 * E;
        // The label and highlight show the platform's real mode rather than the saved flag.
        if (bouton_o(new ZoneO{x = x1, y = y, l = lw, h = 38 * E}, J.plat_plein_ecran() ? "Plein écran  (F11)" : "Fenêtre  (F11)", E, J.plat_plein_ecran()))
        {
            J.plat_basculer_plein_ecran(); reglages.plein_ecran = J.plat_plein_ecran();
        }
        y += 50 * E;
        Resolution r = RESOLUTIONS[reglages.resolution];
        J.ui_texte(x1, y + 8 * E, "Taille de la fenêtre", 17f * E, J.plat_plein_ecran() ? PALE : TEXTE, 0);
        ZoneO res_moins = new ZoneO{x = x1 + lw - 230 * E, y = y, l = 38 * E, h = 38 * E};
        ZoneO res_plus = new ZoneO{x = x1 + lw - 38 * E, y = y, l = 38 * E, h = 38 * E};
        J.ui_texte_centre(x1 + lw - 134 * E, y + 8 * E, J.fmt("%d × %d", r.largeur, r.hauteur), 17f * E, OR_O, 0);
        int nres = reglages.resolution;
        // Adding NB_RES keeps the operand non-negative, since C# % keeps the sign: from 0, "<"
        // gives (0+4-1)%4 = 3, and from 3, ">" gives 0.
        if (bouton_o(res_moins, "<", E, false)) nres = (nres + NB_RES - 1) % NB_RES;
        if (bouton_o(res_plus, ">", E, false)) nres = (nres + 1) % NB_RES;
        // The window is resized immediately, but only when the index actually changed.
        if (nres != reglages.resolution) { reglages.resolution = nres; J.plat_fenetre_taille(RESOLUTIONS[nres].largeur, RESOLUTIONS[nres].hauteur); }
        y += 46 * E;
        if (J.plat_plein_ecran()) J.ui_texte(x1, y - 4 * E, "(s'applique en mode fenêtre)", 14f * E, PALE, 0);

        // qualité
        y += 22 * E;
        J.ui_texte(x1, y + 8 * E, "Qualité graphique", 17f * E, TEXTE, 0);
        ZoneO q_moins = new ZoneO{x = x1 + lw - 230 * E, y = y, l = 38 * E, h = 38 * E};
        ZoneO q_plus = new ZoneO{x = x1 + lw - 38 * E, y = y, l = 38 * E, h = 38 * E};
        J.ui_texte_centre(x1 + lw - 134 * E, y + 8 * E, options_dessiner_NOMS_Q[reglages.qualite], 17f * E, OR_O, 0);
        // Adding 2 modulo 3 steps back by one: 0 becomes 2.
        if (bouton_o(q_moins, "<", E, false)) reglages.qualite = (reglages.qualite + 2) % 3;
        if (bouton_o(q_plus, ">", E, false)) reglages.qualite = (reglages.qualite + 1) % 3;

        // colonne touches
        float x2 = panx + panw / 2f + 10 * E, yk = pany + 70 * E, lt = panw / 2f - pad - 10 * E;
        J.ui_texte(x2, yk, "Touches", 20f * E, OR_O, 1);
        J.ui_texte(x2 + 110 * E, yk + 4 * E, "cliquez une touche pour la changer", 14f * E, PALE, 0);
        yk += 36 * E;
        float rh = 31f * E;
        // Rows that fit between the list header and the 110*E reserved for the bottom buttons. At
        // E=1 that is (760-106-110)/31, or 17 rows.
        int visibles = (int)((panh - (yk - pany) - 110 * E) / rh);
        const int NB_ACTIONS = 26;
        // Scrolling stops while a key is being captured, and the offset is clamped so the last
        // page stays full: 0 to 9 with 17 visible rows.
        if (J.plat.molette != 0f && capture < 0) defile = J.clampf(defile - J.plat.molette, 0f, J.maxf(0, NB_ACTIONS - visibles));
        int debut = (int)defile;
        for (int i = 0; i < visibles && debut + i < NB_ACTIONS; i++)
        {
            int k = debut + i;
            float ry = yk + i * rh;
            J.ui_texte(x2, ry + 5 * E, ACTIONS[k].libelle, 16f * E, TEXTE, 0);
            string nom = J.plat_nom_touche(touches_jeu[k]);
            bool doublon = false;
            // Compared against every binding, including rows scrolled out of view; a duplicate
            // gets a "!" beside its button.
            for (int j = 0; j < NB_ACTIONS; j++) if (j != k && touches_jeu[j] == touches_jeu[k]) doublon = true;
            ZoneO bzone = new ZoneO{x = x2 + lt - 170 * E, y = ry, l = 170 * E, h = rh - 5 * E};
            // The row being captured shows a prompt instead of a button, so clicking it again has
            // no effect.
            if (capture == k)
            {
                J.ui_cadre(bzone.x, bzone.y, bzone.l, bzone.h, J.C4(0.35f, 0.25f, 0.08f, 1f), OR_O, J.maxf(1f, 2 * E));
                J.ui_texte_centre(bzone.x + bzone.l / 2, bzone.y + 4 * E, "appuyez…", 15f * E, OR_O, 0);
            }
            else if (bouton_o(bzone, nom, E, false)) capture = k;
            if (doublon && capture != k) J.ui_texte(bzone.x - 22 * E, ry + 3 * E, "!", 18f * E, J.C4(1f, 0.45f, 0.30f, 1f), 1);
        }
        if (NB_ACTIONS > visibles) J.ui_texte(x2, yk + visibles * rh + 2 * E, "molette : plus de touches", 13f * E, PALE, 0);
        if (bouton_o(new ZoneO{x = x2, y = pany + panh - 92 * E, l = lt, h = 36 * E}, "Touches par défaut", E, false))
        {
            // Restoring defaults also cancels any pending capture.
            touches_par_defaut(); capture = -1;
        }

        // capture d'une nouvelle touche
        if (capture >= 0)
        {
            // Key code 1 cancels the capture. Clearing frappe[1] and setting touche_avant[1]
            // consumes that press, so the close check further down does not also fire. Otherwise
            // the lowest pressed code from 1 to 255, except F11, becomes the binding.
            if (J.plat.frappe[1]) { capture = -1; J.plat.frappe[1] = false; J.plat.touche_avant[1] = true; }
            else for (int k = 1; k < 256; k++) if (J.plat.frappe[k] && k != J.T_F11) { touches_jeu[capture] = k; capture = -1; C_son.son_interface(8, 0.7f); break; }
        }

        // fermer
        ZoneO zone_fermer = new ZoneO{x = panx + panw / 2f - 120f * E, y = pany + panh - 50f * E, l = 240f * E, h = 38f * E};
        J.ui_texte_centre(panx + panw / 4f, pany + panh - 42f * E, "Réglages enregistrés pour tous vos personnages", 13f * E, PALE, 0);
        // Key code 1 closes the panel only when no capture is pending, and the press is consumed
        // the same way before fermer runs.
        if (bouton_o(zone_fermer, "Fermer", E, false) || (capture < 0 && J.touche_appuyee(1)))
        {
            J.plat.frappe[1] = false; J.plat.touche_avant[1] = true;
            fermer();
        }
    }
}
