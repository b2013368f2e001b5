/*
 * Keeps all interface state in static fields and renders it once per frame. hud_maj advances the
 * clocks: it sets the scale factor E, decays the hit flash and fade, runs down the message timer,
 * ages the floating numbers and counts frames. hud_dessiner then draws everything in a fixed
 * order: world labels, player panels, quest trackers, overlays and finally the modal windows.
 * Gameplay code feeds it through hud_annoncer, hud_blessure, hud_chiffre, hud_maj_quete and
 * hud_dialogue, and hud_entrees handles clicks. E is assigned only in hud_maj, so every size drawn
 * depends on that call having run first.
 */
using static J;

public static class C_hud
{
    /// <summary>
    /// Seed for the local generator; hasard_u32 advances it through the ref on every draw.
    /// </summary>
    static uint graine_globale = 12345;
    /// <summary>
    /// Keeps the low 24 bits and divides by 2^24, giving a value in [0, 1) that a float holds
    /// exactly.
    /// </summary>
    static float hasard() { return (float)(hasard_u32(ref graine_globale) & 0xffffff) / 16777216f; }
    /// <summary>
    /// Maps [0, 1) linearly onto [a, b): with a = 2, b = 6 and a draw of 0.25 the result is 3.
    /// </summary>
    static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }

    /*----- éléments d'interface -----*/
    public class Chiffre
    {
        /// <summary>
        /// A floating label. vie counts up the seconds since it appeared, duree is its lifetime,
        /// montee is how far it rises in metres over that lifetime, and taille is its text height
        /// in metres.
        /// </summary>
        public bool actif; public v3 p; public string t = ""; public Coul4 c; public float vie, duree, montee, taille;
        /// <summary>
        /// Lets a Chiffre be tested as a condition; true means the reference is not null.
        /// </summary>
        public static implicit operator bool(Chiffre x) { return x != null; }
        public Chiffre() { }
        public Chiffre(bool p_actif = false, v3 p_p = default(v3), string p_t = null, Coul4 p_c = default(Coul4), float p_vie = 0f, float p_duree = 0f, float p_montee = 0f, float p_taille = 0f)
        {
            actif = p_actif; p = p_p; if (p_t != null) t = p_t; c = p_c;
            vie = p_vie; duree = p_duree; montee = p_montee; taille = p_taille;
        }
        /// <summary>
        /// MemberwiseClone gives a shallow copy of the fields.
        /// </summary>
        public Chiffre Clone() { return (Chiffre)MemberwiseClone(); }
    }
    /// <summary>
    /// Fixed pool of 48 slots. hud_chiffre fills the first inactive slot, so a new number is
    /// dropped when all 48 are still alive.
    /// </summary>
    static Chiffre[] chiffres = nouveaux<Chiffre>(48);

    public static bool dialogue_ouvert;
    public static bool menu_pause;
    public static bool accueil_visible = true;

    static float E;                                // facteur global d'échelle de l'interface
    static string message = "";                    // texte affiché en grand, au centre
    /// <summary>
    /// Seconds left for the centre message. It can go negative, and readers only test whether it is
    /// above zero.
    /// </summary>
    static float minuterie_msg;
    /// <summary>
    /// Alpha of the full-screen red overlay. It is set to 0.45 and hud_maj drains it at 0.9 per
    /// second, so the flash lasts half a second.
    /// </summary>
    static float rouge;                            // coup à l'écran
    static string invite_texte = "";
    static bool invite_visible;
    static bool visee;
    /// <summary>
    /// Frames counted since fps_debut; hud_maj turns this count into fps every half second.
    /// </summary>
    static int images;
    static int fps;
    static double fps_debut;
    /// <summary>
    /// Seconds left in the fade. The overlay alpha is fondu / fondu_duree * 1.4 clamped to 1, so
    /// the screen stays fully black until fondu drops below about 71% of fondu_duree, then clears
    /// linearly.
    /// </summary>
    static float fondu;
    static float fondu_duree = 1f;
    /// <summary>
    /// Holds 54 slots. Every public accessor below rejects indices outside 0..53.
    /// </summary>
    static SuiviQuete[] suivis = nouveaux<SuiviQuete>(54); // indice = quête source
    /// <summary>
    /// Returns c with its alpha multiplied by a; the other channels are unchanged.
    /// </summary>
    static Coul4 avec_alpha(Coul4 c, float a) { c.a *= a; return c; }
    /// <summary>
    /// Standard panel: the FOND fill with a translucent gold border whose thickness never drops
    /// below 1 pixel.
    /// </summary>
    static void panneau(float x, float y, float l, float h) { ui_cadre(x, y, l, h, FOND, C4(0.83f, 0.68f, 0.24f, 0.40f), maxf(1f, E)); }

    /// <summary>
    /// hud_maj subtracts at least 0.016 per call, so the fade ends even when dt is zero.
    /// </summary>
    public static void hud_fondu(float d) { fondu = fondu_duree = d; }        // fondu au noir — fin de jeu
    public static void hud_annoncer(string t, float duree) { message = tronquer(t, 999); minuterie_msg = duree; }
    public static void hud_blessure() { rouge = 0.45f; }
    /// <summary>
    /// Hiding keeps the previous text; a new text is stored only when v is true.
    /// </summary>
    public static void hud_invite(bool v, string t) { invite_visible = v; if (v) invite_texte = tronquer(t, 999); }
    public static void hud_mode_visee(bool a) { visee = a; }

    public static SuiviQuete hud_suivi(int source) { return (source < 0 || source >= 54) ? null : suivis[source]; }
    public static void hud_quete_details(int source, string donneur, string texte, v3 ou)
    {
        if (source < 0 || source >= 54) return;
        // The giver name is truncated, but the text is stored as given.
        SuiviQuete s = suivis[source]; s.donneur = tronquer(donneur, 999); s.texte = texte; s.ou = ou;
    }
    public static void hud_cacher_quete(int source) { if (source >= 0 && source < 54) suivis[source].visible = false; }
    public static void hud_maj_quete(int source, string titre, string[] lignes, int nb, bool accomplie)
    {
        if (source < 0 || source >= 54) return;
        SuiviQuete q = suivis[source];
        // At most 4 objective lines are kept. The caller's lignes must hold at least MIN(nb, 4)
        // entries.
        q.titre = tronquer(titre, 999); q.nb = MIN(nb, 4);
        for (int i = 0; i < q.nb; i++) q.lignes[i] = tronquer(lignes[i], 999);
        q.accompli = accomplie; q.visible = true;
    }

    /*----- fenêtre de dialogue : titre, texte, boutons en bas -----*/
    static string dlg_titre = "", dlg_texte = "";
    /// <summary>
    /// Button slots reused by each hud_dialogue call; only the first dlg_nb are meaningful.
    /// </summary>
    static Bouton[] dlg_boutons = new Bouton[4];
    static string[] dlg_libelles = chaines(4);
    static int dlg_nb;

    /// <summary>
    /// Copies each label and action into the module's own arrays, so the caller's array is not
    /// kept. Labels are cut to 64 characters, and any buttons beyond 4 are ignored.
    /// </summary>
    public static void hud_dialogue(string titre, string texte, Bouton[] b, int nb)
    {
        dlg_titre = tronquer(titre, 999); dlg_texte = tronquer(texte, 999); dlg_nb = MIN(nb, 4);
        for (int i = 0; i < dlg_nb; i++) { dlg_libelles[i] = tronquer(b[i].texte, 64); dlg_boutons[i].texte = dlg_libelles[i]; dlg_boutons[i].action = b[i].action; }
        dialogue_ouvert = true;
        plat_capturer_souris(false);          // la souris redevient un pointeur, pour cliquer les boutons
    }
    public static void hud_fermer_dialogue()
    {
        // Without this guard, closing when no dialogue is open would still recapture the mouse.
        if (!dialogue_ouvert) return;
        dialogue_ouvert = false;
        // Closing any dialogue also ends the pause state. hud_menu and demander_reinitialisation
        // set it again after reopening a window.
        menu_pause = false;
        plat_capturer_souris(true);  // retour à la caméra qui suit la souris
    }
    public static void hud_chiffre(v3 p, string t, Coul4 c, float duree, float montee, float taille)
    {
        // Takes the first free slot and resets vie to 0, so the reused entry starts its rise and
        // fade from the beginning.
        for (int i = 0; i < chiffres.Length; i++) { C_hud.Chiffre a = chiffres[i]; if (!a.actif) { a.actif = true; a.p = p; a.t = tronquer(t, 999); a.c = c; a.vie = 0; a.duree = duree; a.montee = montee; a.taille = taille; break; } }
    }

    /*----- horloge et minuteries -----*/
    public static void hud_maj(float dt)
    {
        // Everything is laid out for a 1080-pixel-high screen: E is 1 at 1080 pixels and about
        // 0.667 at 720.
        E = plat.hauteur / 1080f;
        rouge = maxf(0f, rouge - dt * 0.9f);
        fondu = maxf(0f, fondu - maxf(dt, 0.016f));
        if (minuterie_msg > 0) minuterie_msg -= dt;
        // A number expires once its accumulated vie exceeds its duree.
        for (int i = 0; i < chiffres.Length; i++) if (chiffres[i].actif) { C_hud.Chiffre c = chiffres[i]; if ((c.vie += dt) > chiffres[i].duree) chiffres[i].actif = false; }
        images++;
        double maintenant = plat_temps();
        // Recomputes fps only after more than half a second has passed. For example, 31 frames in
        // 0.52 s gives 59.6 + 0.5, which truncates to 60.
        if (maintenant - fps_debut > 0.5) { fps = (int)(images / (maintenant - fps_debut) + 0.5); images = 0; fps_debut = maintenant; }
    }

    /*===========================================================================
      Affichage dans le monde
    ===========================================================================*/

    // Facteur pixels/mètre à la distance du point, selon la caméra.
    static float pixels_par_metre(v3 p, ref bool devant)
    {
        // Uses the depth along the camera's view axis, not the straight-line distance, which
        // matches a perspective projection.
        float dist = dot3(sub3(p, scene.cam_pos), norm3(sub3(scene.cam_cible, scene.cam_pos)));
        // Points behind the camera or closer than 0.3 m count as not in front, and callers draw
        // nothing for them.
        devant = dist > 0.3f;
        // Computes screen height / (2·tan(fov/2)) / depth, with fov in degrees so that fov·π/360
        // is the half angle in radians. With a height of 1080 and a fov of 60 this is about 935 /
        // depth, so 93.5 pixels per metre at 10 m.
        return plat.hauteur / (2f * (float)System.Math.Tan(scene.fov * PI / 360f)) / maxf(dist, 0.3f);
    }

    // etiquette_monde : texte centré sur un point du monde, hauteur de police en mètres du monde
    public static void etiquette_monde(v3 p, string t, float taille_m, Coul4 c, int police = 0)
    {
        bool devant = false;
        float ppm = pixels_par_metre(p, ref devant);
        if (!devant) return;
        float hp = taille_m * ppm;                // hauteur en pixels écran
        // Skipped below 7 pixels of text height.
        if (hp < 7f) return;                       // trop lointain : éviter un scintillement désordonné
        // Caps the on-screen size: labels taller than 0.40 m stop at 140·E pixels, smaller ones at
        // 30·E, so labels stay readable up close.
        hp = minf(hp, taille_m > 0.40f ? 140f * E : 30f * E);
        bool ok = false;
        v3 ec = projeter_ecran(p, out ok);
        string[] lignes = t.Split('\n');
        int nb = lignes.Length;
        // Centres the block of lines vertically on the point with a line pitch of 1.15·hp. For 2
        // lines at hp = 20, drawing starts 23 pixels above the point.
        float y = ec.y - nb * hp * 1.15f / 2f;
        for (int i = 0; i < lignes.Length; i++) { ui_texte_centre(ec.x, y, lignes[i], hp, c, police); y += hp * 1.15f; }
    }

    // jauge_monde : barre de progression flottant au-dessus d'un point du monde, largeur exprimée en mètres
    public static void jauge_monde(v3 p, float r, float largeur_m)
    {
        bool devant = false;
        float ppm = pixels_par_metre(p, ref devant);
        // Nothing is drawn when the point is not in front or the bar would be narrower than 12
        // pixels.
        if (!devant || largeur_m * ppm < 12f) return;
        // Capping pixels per metre at 190·E stops the bar from growing further as the camera comes
        // close.
        ppm = minf(ppm, 190f * E);
        bool ok = false;
        v3 ec = projeter_ecran(p, out ok);
        // cadre : visibilité sur l'herbe du soleil comme sur la roche de l'ombre
        float hcadre = 0.84f * ppm, ecadre = 0.11f * ppm;
        ui_rect(ec.x - hcadre / 2, ec.y - ecadre / 2, hcadre, ecadre, C4(0.05f, 0.05f, 0.04f, 0.85f));
        float l = largeur_m * ppm, h = 0.07f * ppm;
        // The ratio is clamped to [0, 1], so out-of-range values show an empty or full bar.
        r = clampf(r, 0f, 1f);
        // Colour blends from red at r = 0 to green at r = 1.
        v3 c = lerp3(RVB(0.85f, 0.25f, 0.18f), RVB(0.40f, 0.75f, 0.30f), r);
        // The fill starts at the bar's left edge and covers the fraction r of its width.
        ui_rect(ec.x - l / 2, ec.y - h / 2, l * r, h, C4(c.x, c.y, c.z, 1));
    }

    // Boîtes de la fenêtre de dialogue, calculées à l'avance pour dessiner et cliquer de la même façon.
    static Rect[] boutons_rect = nouveaux<Rect>(4);                // zones des boutons, en pixels d'interface
    /// <summary>
    /// Axis-aligned box in interface pixels: x, y is the top-left corner, l the width and h the
    /// height.
    /// </summary>
    public class Rect
    {
        public float x, y, l, h;
        public static implicit operator bool(Rect x) { return x != null; }
        public Rect() { }
        public Rect(float p_x = 0f, float p_y = 0f, float p_l = 0f, float p_h = 0f) { x = p_x; y = p_y; l = p_l; h = p_h; }
        public Rect Clone() { return (Rect)MemberwiseClone(); }
    }

    static Coul4 FOND = C4(0.08f, 0.12f, 0.10f, 0.80f);
    /// <summary>
    /// Lays out the dialogue box and writes the rectangles of the first dlg_nb buttons into
    /// boutons_rect, so it must run before those rectangles are read. Both drawing and clicking
    /// call it, so the two always agree.
    /// </summary>
    static void mise_en_page_dialogue(out float bx, out float by, out float bl, out float bh, out float h_corps)
    {
        float marge = 24 * E, larg_texte = 500 * E;
        h_corps = ui_mesure_paragraphe(larg_texte, dlg_texte, 18 * E, 0, 1.35f);
        float h_titre = 26 * E * 1.3f, h_boutons = 42 * E, espace = 14 * E;
        bl = larg_texte + 2 * marge; float[] larg_btn = new float[4];
        // Each button is at least 170·E wide, or its label width plus 36·E. Gaps of 18·E separate
        // buttons. With E = 1 and buttons of 170 and 200, total is 388.
        float total = (dlg_nb - 1) * 18 * E; for (int i = 0; i < dlg_nb; i++) { larg_btn[i] = maxf(170 * E, ui_mesure(dlg_boutons[i].texte, 18 * E, 0) + 36 * E); total += larg_btn[i]; }
        // The box widens to fit the buttons only if they overflow the 548·E text width. In the
        // example, 388 + 48 fits within 548, so the width is unchanged.
        if (total + 2 * marge > bl) bl = total + 2 * marge;
        // The height stacks margin, title, gap, measured body, gap, button row and margin.
        bh = marge * 2 + h_titre + espace + h_corps + espace + h_boutons;
        bx = (plat.largeur - bl) / 2; by = (plat.hauteur - bh) / 2;
        // The button row is pinned to the bottom margin and centred horizontally. In the example,
        // xb is bx + (548 − 388) / 2 = bx + 80.
        float yb = by + bh - marge - h_boutons, xb = bx + (bl - total) / 2;
        for (int i = 0; i < dlg_nb; i++) { boutons_rect[i] = new Rect(xb, yb, larg_btn[i], h_boutons); xb += larg_btn[i] + 18 * E; }
    }

    /// <summary>
    /// Half-open test: the right and bottom edges fall outside the box.
    /// </summary>
    static bool dans(Rect r, float x, float y) { return x >= r.x && x < r.x + r.l && y >= r.y && y < r.y + r.h; }

    // Clic sur un bouton de la fenêtre de dialogue.
    public static void hud_entrees()
    {
        if (C_options.options_ouvert) return;            // les options capturent le clic et la touche de pause
        // After closing, it clears this frame's press state for key 1 so the same press is not
        // handled again.
        if (menu_pause && touche_appuyee(1)) { hud_fermer_dialogue(); plat.frappe[1] = false; plat.touche_avant[1] = true; return; }   // Échap referme le menu
        if (!dialogue_ouvert || !clic(0)) return;
        if (C_carte.grande_carte_ouverte) return;        // les boutons passent en dessous du panneau de la grande carte
        // Recomputing the layout keeps the hit boxes matched to the current screen size and texts.
        float bx, by, bl, bh, h_corps; mise_en_page_dialogue(out bx, out by, out bl, out bh, out h_corps);
        // The action is read before the dialogue closes. Closing first lets an action open a new
        // window, such as Annuler reopening the pause menu, without it being closed straight away.
        // The click is then marked as consumed.
        for (int i = 0; i < dlg_nb; i++) if (dans(boutons_rect[i], plat.souris_x, plat.souris_y))
        { System.Action a = dlg_boutons[i].action; C_son.son_interface(8, 0.7f); hud_fermer_dialogue(); if (a != null) a(); plat.bouton_clic[0] = false; plat.bouton_avant[0] = true; break; }
    }

    // Bouton Reprendre du menu Pause : referme la fenêtre.
    // Bouton Changer de personnage : sauvegarde puis retour à la liste des personnages.
    static void changer_personnage() { menu_pause = false; C_sauvegarde.sauvegarde_ecrire(); C_reseau.reseau_deconnecter(); C_personnages.personnages_ouvrir(); }
    // Bouton Oui du menu Pause : efface tout, puis repasse par la création du personnage.
    static void confirmer_reinitialisation() { C_sauvegarde.jeu_reinitialiser(); C_creation.creation_ouvrir(true); }
    /// <summary>
    /// Asks for confirmation through a two-button dialogue; Annuler returns to the pause menu
    /// through hud_menu.
    /// </summary>
    static void demander_reinitialisation()
    {
        Bouton[] ba = {
            new Bouton("Oui, tout effacer", confirmer_reinitialisation),
            new Bouton("Annuler", hud_menu) };
        hud_dialogue("Réinitialiser le personnage ?",
            "Vous créerez un nouveau personnage : niveau 1, sans expérience, sans équipement "
            + "ni objets, sans deniers, et toutes les quêtes de Sire Keu seront effacées.\n\n"
            + "Cette action est définitive.", ba, 2);
        menu_pause = true;                          // la fenêtre reste celle du menu Pause
    }

    // Bouton Options du menu Pause.
    static void hud_options() { C_options.options_ouvrir(); }

    // hud_menu : bouton Pause, ouvre une fenêtre avec reprendre, options et quitter.
    public static void hud_menu()
    {
        // Reprendre has a null action, so clicking it only closes the window and leaves the pause.
        Bouton[]    ba = { new Bouton("Reprendre", null), new Bouton("Changer de personnage", changer_personnage), new Bouton("Options", hud_options), new Bouton("Quitter le jeu", quitter_jeu) };
        hud_dialogue("Brocéliande", "Le jeu est en pause.\nVotre personnage et vos quêtes sont sauvegardés en quittant le jeu.", ba, 4);
        // Set after hud_dialogue, which does not set it itself.
        menu_pause = true;
    }
    /// <summary>
    /// Requests exit by setting the platform's quitter flag.
    /// </summary>
    static void quitter_jeu() { plat.quitter = true; }
    static void dessiner_dialogue()
    {
        // Uses the same layout as hud_entrees, so the highlighted button is the one a click would
        // hit.
        float bx, by, bl, bh, h_corps; mise_en_page_dialogue(out bx, out by, out bl, out bh, out h_corps);
        float marge = 24 * E;
        ui_cadre(bx, by, bl, bh, C4(0.07f, 0.10f, 0.08f, 0.94f), OR_, 2 * E);
        ui_texte(bx + marge, by + marge, dlg_titre, 26 * E, OR_, 1);
        ui_paragraphe(bx + marge, by + marge + 26 * E * 1.3f + 14 * E, 500 * E, dlg_texte, 18 * E, PARCHEMIN, 0, 1.35f);
        for (int i = 0; i < dlg_nb; i++)
        {
            // A button is highlighted while the pointer is inside its box.
            Rect r = boutons_rect[i]; bool sur = dans(r, plat.souris_x, plat.souris_y);
            ui_cadre(r.x, r.y, r.l, r.h, sur ? C4(0.22f, 0.28f, 0.18f, 1) : C4(0.12f, 0.17f, 0.13f, 1), C4(0.83f, 0.68f, 0.24f, 0.8f), maxf(1f, E));
            // Centres the label vertically, assuming a line height of 1.2 times the text size.
            ui_texte_centre(r.x + r.l / 2, r.y + (r.h - 18 * E * 1.2f) / 2, dlg_boutons[i].texte, 18 * E, sur ? PARCHEMIN : OR_, 0);
        }
    }

    /*===========================================================================
      Composition d'ensemble
    ===========================================================================*/
    public static void hud_dessiner()
    {
        // ma is the outer screen margin and mp the inner padding of panels, both scaled by E.
        float L = plat.largeur, H = plat.hauteur, ma = 14 * E, mp = 12 * E;
        // The creation and character-list screens take over the whole frame, and nothing else is
        // drawn.
        if (C_creation.creation_ouverte) { C_creation.creation_dessiner(); return; }
        if (C_personnages.liste_ouverte) { C_personnages.personnages_dessiner(); return; }
        C_reseau.reseau_etiquettes();
        // Inside an instance, only instance labels are drawn instead of the overworld ones.
        if (C_instance.en_instance) C_instance.instance_etiquettes();
        else
        {
            C_pnj.pnj_etiquettes();
            C_marchand.marchand_etiquettes();
            C_dame.dame_etiquettes();
            C_donneurs.donneurs_etiquettes();
            C_habitants.habitants_etiquettes();
            C_liens.liens_etiquettes();

            // panneau des portes des catacombes
            if (dist2d(archer.pos.x, archer.pos.z, 48f, 328f) < 22f)
            {
                // panneau côté hors du gouffre, pris sur les pentes de la falaise
                float dx = -12f, dz = -56f; { float ln = sqrtf_(dx * dx + dz * dz); dx /= ln; dz /= ln; }
                // Offsets the sign 5 m perpendicular to the normalised (−12, −56) direction and
                // 2.6 m along it.
                float hx = 48f - dz * 5f + dx * 2.6f, hz = 328f + dx * 5f + dz * 2.6f;
                // Placed 1.9 m above the terrain height at that spot.
                etiquette_monde(V3(hx, C_monde.hauteur(hx, hz) + 1.9f, hz), "Catacombes du Val sans Retour\nNiveau 10 et plus", 0.15f, C4(0.95f, 0.75f, 0.45f, 1f), 1);
            }
        }

        // les ennemis, et ce que le joueur fait subir : chiffres, jauges de vie
        C_ennemis.ennemis_etiquettes();
        for (int i = 0; i < chiffres.Length; i++)
            if (chiffres[i].actif) { Chiffre c = chiffres[i]; float av = c.vie / c.duree; etiquette_monde(add3(c.p, V3(0, c.montee * av, 0)), c.t, c.taille, avec_alpha(c.c, minf(1f, (1f - av) * 2.5f)), 0); }
        if (rouge > 0) ui_rect(0, 0, L, H, C4(0.60f, 0f, 0f, rouge));    // le joueur encaisse un coup

        // titre et version
        float lb = maxf(ui_mesure("Brocéliande", 22 * E, 1), ui_mesure("Unity · version 3.2.3", 13 * E, 0)) + 2 * mp;
        // The panel height fits the title line and the version line, each with a 1.3 line height,
        // plus padding.
        panneau(ma, ma, lb, 22 * E * 1.3f + 13 * E * 1.3f + 2 * mp);
        ui_texte(ma + mp, ma + mp, "Brocéliande", 22 * E, OR_, 1);
        ui_texte(ma + mp, ma + mp + 22 * E * 1.35f, "Unity · version 3.2.3", 13 * E, PARCHEMIN_PALE, 0);   // sous le titre
        if (C_reseau.reseau_en_ligne())
        {
            // Adds the player count with a plural "s" above 1, but only while connected.
            string s = C_reseau.reseau_connecte() ? fmt("%s  ·  %d joueur%s", C_reseau.reseau_statut(), C_reseau.reseau_nb_joueurs(),
                C_reseau.reseau_nb_joueurs() > 1 ? "s" : "") : C_reseau.reseau_statut();
            ui_texte(ma + 4 * E, ma + 22 * E * 1.3f + 13 * E * 1.3f + 2 * mp + 6 * E, s, 14 * E, C_reseau.reseau_connecte() ? C4(0.45f, 0.75f, 1f, 1f) : C4(1f, 0.7f, 0.4f, 1f), 0);
        }

        // mini-carte de Brocéliande
        C_carte.carte_dessiner();

        // niveau, barre de vie, barre de ressource de la classe, expérience
        float lw = 380 * E, hbar = 18 * E, hbar_xp = 8 * E, empl = 5 * E;
        float hr_w = 17 * E * 1.25f, hx_w = 13 * E * 1.25f;
        // The resource bar row only exists for classes other than the archer.
        float h_ress = archer.classe != C_archer.CLASSE_ARCHER ? 10 * E + empl : 0;
        // Total panel height: level line, life bar, optional resource bar, XP bar, XP text and
        // padding, with gaps of 5·E.
        float hp = hr_w + empl + hbar + empl + h_ress + hbar_xp + empl + hx_w + 2 * mp;
        float lp = lw + 2 * mp;
        // The panel is centred horizontally and sits 10·E above the bottom of the screen.
        float bx = (L - lp) / 2, by = H - 10 * E - hp;
        panneau(bx, by, lp, hp);
        float y = by + mp;
        ui_texte(bx + mp, y, fmt("Niveau %d", archer.niveau), 17 * E, OR_, 1);
        // Current life is rounded up, so 0.2 points still shows 1.
        string vies = fmt("Points de vie   %d / %d", (int)(archer.pv + 0.999f), (int)archer.pv_max);
        ui_texte(bx + mp + lw - ui_mesure(vies, 15 * E, 0), y + 2 * E, vies, 15 * E, PARCHEMIN, 0);
        y += hr_w + empl;
        ui_rect(bx + mp, y, lw, hbar, C4(0.05f, 0.05f, 0.04f, 0.90f));
        float part_vie = clampf(archer.pv / archer.pv_max, 0, 1);
        // The bar turns a brighter red at or below 30% of maximum life.
        ui_rect(bx + mp, y, lw * part_vie, hbar, archer.pv > archer.pv_max * 0.3f ? C4(0.72f, 0.20f, 0.15f, 1f) : C4(0.90f, 0.12f, 0.08f, 1f));
        // A faint white strip over the top 35% of the filled part.
        ui_rect(bx + mp, y, lw * part_vie, hbar * 0.35f, C4(1, 1, 1, 0.12f));
        y += hbar + empl;
        if (h_ress > 0)
        {
            ui_rect(bx + mp, y, lw, 10 * E, C4(0.05f, 0.04f, 0.04f, 0.90f));
            bool druide = archer.classe == C_archer.CLASSE_DRUIDE;                       // barre bleue du mana, rouge de rage
            // Druids show mana over its maximum, with that maximum floored at 1 to avoid dividing
            // by zero. Other classes show rage out of 100.
            float v_ress = clampf(druide ? archer.mana / maxf(archer.mana_max, 1f) : archer.rage / 100f, 0, 1);
            ui_rect(bx + mp, y, lw * v_ress, 10 * E, druide ? C4(0.25f, 0.50f, 0.95f, 1f) : C4(0.85f, 0.28f, 0.10f, 1f));
            string rt = druide ? fmt("Mana %d / %d", (int)archer.mana, (int)archer.mana_max) : fmt("Rage %d", (int)archer.rage);
            ui_texte(bx + mp + lw - ui_mesure(rt, 11 * E, 0) - 4 * E, y - 1 * E, rt, 11 * E, PARCHEMIN, 0);
            y += h_ress;
        }
        ui_rect(bx + mp, y, lw, hbar_xp, C4(0.05f, 0.05f, 0.04f, 0.90f));
        int xp_req = C_archer.xp_requis();
        // xp_req is floored at 1 before dividing, and the fill is clamped to the bar.
        ui_rect(bx + mp, y, lw * clampf((float)archer.xp / (float)MAX(xp_req, 1), 0, 1), hbar_xp, OR_);
        y += hbar_xp + empl;
        ui_texte_centre(bx + lp / 2, y, fmt("Expérience   %d / %d", archer.xp, xp_req), 13 * E, PARCHEMIN_PALE, 0);

        // les quêtes ouvertes, en panneaux à droite.
        float wq = 300 * E, wlig = 280 * E;
        // Quests must fit between e_haut and e_bas. pas is how many objective lines are shown per
        // quest.
        float[] hq = new float[54]; float ht_q = 0; int nb_q = 0; float e_haut = ma + 284 * E, e_bas = H - 200 * E; int pas = 4;
        // The first pass measures up to 4 lines per quest. If that overflows the band, the second
        // pass drops to 1 line and is kept even if it still does not fit.
        for (int passe = 0; passe < 2; passe++)
        {
            ht_q = 0; nb_q = 0;
            for (int i = 0; i < 54; i++) { SuiviQuete q = suivis[i]; hq[i] = 0; if (!q.visible) continue;
                float h = 19 * E * 1.4f; for (int k = 0; k < MIN(q.nb, pas); k++) h += ui_mesure_paragraphe(wlig, q.lignes[k], 15 * E, 0, 1.3f) + 4 * E;
                // Each panel after the first adds an 8·E gap.
                hq[i] = h + 2 * mp; ht_q += hq[i] + (nb_q != 0 ? 8 * E : 0); nb_q++; }
            // si la place manque, une seule ligne par quête
            if (ht_q + 12 * E * 1.4f <= e_bas - e_haut) break;
            pas = 1;
        }
        if (nb_q != 0)
        {
            ht_q += 12 * E * 1.4f;
            // The column is centred vertically but never starts above e_haut.
            float x = L - ma - wq, ycur = maxf(e_haut, (H - ht_q) / 2);
            ui_texte(x + mp, ycur, nb_q > 1 ? "QUÊTES" : "QUÊTE", 12 * E, PARCHEMIN_PALE, 0); ycur += 12 * E * 1.4f;
            for (int i = 0; i < 54; i++)
            {
                SuiviQuete q = suivis[i]; if (!q.visible) continue;
                panneau(x, ycur, wq, hq[i]);
                float yy = ycur + mp;
                ui_texte(x + mp, yy, q.titre, 19 * E, OR_, 1); yy += 19 * E * 1.4f;
                // Completed quests draw their lines in green. ui_paragraphe's return value
                // advances yy.
                for (int k = 0; k < MIN(q.nb, pas); k++) yy += ui_paragraphe(x + mp, yy, wlig, q.lignes[k], 15 * E, q.accompli ? C4(0.60f, 0.85f, 0.50f, 1f) : PARCHEMIN, 0, 1.3f) + 4 * E;
                ycur += hq[i] + 8 * E;
            }
        }

        // message : au centre, en haut de l'écran
        if (minuterie_msg > 0 && message.Length > 0)
            lignes_centrees(L / 2, 150 * E + 60 * E, message, 30 * E, avec_alpha(OR_, clampf(minuterie_msg * 3, 0, 1)), 1, 1.3f);

        // invitation en surimpression — au-dessus de la barre de vie
        if (invite_visible && !dialogue_ouvert)
        {
            float tl = 16 * E, wd = ui_mesure(invite_texte, tl, 0) + 2 * mp, wh = tl * 1.25f + 2 * mp;
            // The prompt is vertically centred in a 230·E band that ends 150·E above the bottom,
            // then shifted down by 20·E.
            float wx = (L - wd) / 2, wy = H - 150 * E - 230 * E + (230 * E - wh) / 2 + 20 * E;
            panneau(wx, wy, wd, wh);
            ui_texte(wx + mp, wy + mp, invite_texte, tl, PARCHEMIN, 0);
        }

        // écran d'accueil au tout premier lancement : panneau centré reprenant le début de l'intrigue
        if (accueil_visible)
        {
            // Darkens the whole game behind the welcome panel.
            ui_rect(0, 0, L, H, C4(0.06f, 0.09f, 0.07f, 0.60f));
            string texte = "Un archer de la Table ronde s'entraîne à l'orée de la forêt.\nDes cibles l'attendent, et une épée dort dans le roc.";
            float mpa = 22 * E, lh = 34 * E * 1.3f, larg = 0;
            // Width comes from the first story line, with at least 300·E, plus padding.
            larg = maxf(ui_mesure("Un archer de la Table ronde s'entraîne à l'orée de la forêt.", 17 * E, 0), 300 * E) + 2 * mpa;
            // Height stacks the title, story and call-to-action lines with their gaps and padding.
            float hb = 34 * E * 1.3f + 10 * E + 34 * E * 1.35f + 10 * E + 20 * E * 1.3f + 2 * mpa;
            float xa = (L - larg) / 2, ya = (H - hb) / 2, yy = ya + mpa;
            panneau(xa, ya, larg, hb);
            ui_texte_centre(L / 2, yy, "Brocéliande", 34 * E, OR_, 1); yy += lh + 10 * E;
            lignes_centrees(L / 2, yy, texte, 17 * E, PARCHEMIN, 0, 1.35f);
            yy += 34 * E * 1.35f + 10 * E;
            ui_texte_centre(L / 2, yy, "Cliquer pour jouer", 20 * E, OR_, 1);
        }

        // barre d'actions — en bas au centre
        if (!accueil_visible) C_barre.barre_dessiner();
        C_liens.liens_hud();
        if (C_fiche.fiche_ouverte) C_fiche.fiche_dessiner();
        if (C_journal.journal_ouvert) C_journal.journal_dessiner();
        if (!accueil_visible) C_grimoire.grimoire_dessiner();
        if (!accueil_visible) C_carte.grande_carte_dessiner();
        if (!accueil_visible) C_metiers.metiers_interface();
        C_metiers.metiers_fenetre();
        C_marchand.marchand_fenetre();
        C_butin.butin_dessiner();
        // The loot cursor is not drawn during pause or on the welcome screen.
        if (!menu_pause && !accueil_visible) C_butin.butin_curseur();
        C_barre.barre_dessiner_glisse();                              // case qu'on retient, à l'endroit du pointeur
        if (menu_pause)
        {
            // The pause dim is drawn before the dialogue and options, so those stay bright on top.
            ui_rect(0, 0, L, H, C4(0.02f, 0.03f, 0.02f, 0.45f));      // le jeu s'assombrit
        }
        // Modal windows come last so they cover everything drawn before.
        if (dialogue_ouvert) dessiner_dialogue();
        if (C_options.options_ouvert) C_options.options_dessiner();

        // fondu au noir : fin de jeu
        if (fondu > 0) ui_rect(0, 0, L, H, C4(0f, 0f, 0f, clampf(fondu / fondu_duree * 1.4f, 0, 1)));
    }

    /// <summary>
    /// Each line is centred on cx, and y advances by taille·interligne per line.
    /// </summary>
    static void lignes_centrees(float cx, float y, string t, float taille, Coul4 c, int police, float interligne)
    { foreach (string l in t.Split('\n')) { ui_texte_centre(cx, y, l, taille, c, police); y += taille * interligne; } }


    /*----- un bouton, pour les tests -----*/
    // test_bouton_centre : position du centre d'un bouton de la fenêtre de dialogue courante.
    public static void test_bouton_centre(int i, ref int x, ref int y)
    {
        // Recomputes the layout so boutons_rect reflects the current dialogue before it is read.
        float bx, by, bl, bh, h_corps; mise_en_page_dialogue(out bx, out by, out bl, out bh, out h_corps);
        // The centre is converted to int by truncation.
        x = (int)(boutons_rect[i].x + boutons_rect[i].l / 2); y = (int)(boutons_rect[i].y + boutons_rect[i].h / 2);
    }
}
