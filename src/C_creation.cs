/*
 * Runs the character creation and editing screen as an immediate-mode interface: creation_ouvrir
 * sets the shared static state, creation_dessiner draws the panel and reads the input, and
 * creation_camera frames the character, while creation_ouverte says whether the screen is open. A
 * new character goes through the class step (etape 0) and then the name and appearance step (etape
 * 1). Editing an existing character starts directly at step 1. Widgets such as bouton, selecteur
 * and pastilles draw themselves and report clicks in the same call, so each choice is handled in
 * the frame it is drawn. Appearance edits go live into C_archer.apparence; a snapshot taken on
 * opening lets annuler restore it, and valider either finishes a new character or writes the save.
 */
using UnityEngine;

/// <summary>
/// The character creator that opens when starting a game or creating a new character. A panel on the left
/// holds two steps: first the class (warrior, archer or druid), then the name and the appearance.
/// Left-drag turns the character, Enter or "Suivant"/"Valider" confirms, Escape or "Annuler" goes back,
/// "?" draws a name.
/// </summary>

public static class C_creation
{
    /// <summary>
    /// Gate for creation_dessiner, which draws nothing while this is false.
    /// </summary>
    public static bool creation_ouverte;
    /// <summary>
    /// True when the screen was opened for a new character; it chooses between the two endings in
    /// valider and between the two sets of step 1 buttons.
    /// </summary>
    static bool premiere;
    static uint graine_globale = 12345;
    /// <summary>
    /// Snapshot of the appearance taken in creation_ouvrir, copied back by annuler.
    /// </summary>
    static Apparence avant = new Apparence();
    static bool portrait;
    /// <summary>
    /// etape is 0 for the class step and any other value for the appearance step; souris_prec holds
    /// the mouse x from the previous frame while dragging.
    /// </summary>
    static int etape, souris_prec;
    /// <summary>
    /// True while a left-button drag that began right of the panel is turning the character.
    /// </summary>
    static bool tourne;
    /// <summary>
    /// UI scale set each frame in creation_dessiner as screen height over 1080, so sizes are 1:1 at
    /// 1080 pixels and two-thirds at 720.
    /// </summary>
    static float E;

    /// <summary>
    /// Keeps the low 24 bits of J.hasard_u32 and divides by 2^24, giving a value in [0, 1): the
    /// largest, 0xFFFFFF, gives 16777215/16777216, just under 1.
    /// </summary>
    static float hasard() { return (float)(J.hasard_u32(ref graine_globale) & 0xFFFFFF) / 16777216f; }
    static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }

    // ------------------------------------------------------------------
    // Names resembling Arthurian ones
    // ------------------------------------------------------------------
    static readonly string[] NOMS_SEXE = { "Homme", "Femme" };
    static readonly string[] NOMS_COIFFURE = { "Courts", "Mi-longs", "Longs" };
    static readonly string[] NOMS_BARBE = { "Aucune", "Courte", "Pleine", "Trois jours" };
    static readonly string[] NOMS_PEAU = { "Claire", "Rosée", "Hâlée", "Mate", "Foncée", "Olive" };
    static readonly string[] NOMS_CHEVEUX = { "Noirs", "Bruns foncés", "Bruns", "Châtains", "Roux", "Blonds", "Gris" };
    static readonly string[] NOMS_YEUX = { "Verts", "Bleus", "Bruns", "Gris", "Noisette" };

    static readonly string[] NOMS_H = { "Gauvain", "Perceval", "Bohort", "Lionel", "Gareth", "Galeschin",
        "Méliant", "Sagremor", "Girflet", "Lucan", "Bédoier", "Carados" };
    static readonly string[] NOMS_F = { "Énide", "Lunete", "Laudine", "Blanchefleur", "Iseult", "Brangien",
        "Lyonors", "Elaine", "Soredamor", "Florée", "Clarine", "Ysolde" };
    static uint graine_nom = 7;

    /// <summary>
    /// Both name lists hold 12 entries, so the index taken modulo 12 fits either list; the list is
    /// chosen from the current sex.
    /// </summary>
    static void nom_au_hasard()
    {
        // Advances the seed with a multiply-add and also adds the game time in milliseconds, so
        // repeated clicks on "?" at different moments give different names.
        graine_nom = graine_nom * 1103515245u + 12345u + (uint)(J.temps_jeu * 1000.0);
        int i = (int)((graine_nom >> 8) % 12u);
        J.archer.nom = J.tronquer((C_archer.apparence.femme != 0) ? NOMS_F[i] : NOMS_H[i], 999);
    }

    readonly static string[] choix_classe_DESC = new string[] {
        "Combat à distance. Choisissez une cible (clic ou Tab) et décochez avec F : ses flèches filent droit sur elle.\nCompétences : Tir puissant, Volée de flèches, Piège à mâchoires.",
        "Combat au corps à corps, l'épée et l'écu. Trois coups de suite (F) font un enchaînement ; la touche X lève l'écu, qui arrête 70 % des coups de face. 30 % de points de vie en plus et une armure renforcée ; la Rage, gagnée au combat, nourrit ses compétences.\nCompétences : Frappe héroïque, Charge, Tourbillon.",
        "La magie de Brocéliande. Son bâton lance des traits de lune ; il se soigne lui-même, entrave ses ennemis dans les ronces et appelle un loup-esprit qui combat à ses côtés. Le mana se régénère, plus vite hors combat.\nCompétences : Souffle de vie, Ronces, Esprit du loup."
    };



    /// <summary>
    /// Starting a new character sets the heading to 0.4 and draws a random name; editing keeps the
    /// current name and heading.
    /// </summary>
    public static void creation_ouvrir(bool nouvelle)
    {
        creation_ouverte = true;
        premiere = nouvelle;
        portrait = false;
        // Taken before any edit so that annuler can restore the appearance as it was on opening.
        avant = C_archer.apparence.Clone();

        // New characters start with a class-picking step, then the personalisation one
        etape = (nouvelle) ? 0 : 1;
        if (nouvelle)
        {
            J.archer.cap = 0.4f;
            nom_au_hasard();
        }

        // Hides the home screen, releases the mouse for the widgets and clears the on-screen
        // prompt.
        C_hud.accueil_visible = false;
        J.plat_capturer_souris(false);
        C_hud.hud_invite(false, "");
    }



    public static void creation_fermer()
    {
        creation_ouverte = false;
    }



    static void valider()
    {
        // An empty name shows a message and leaves the screen open; nothing is saved or created.
        if (string.IsNullOrEmpty(J.archer.nom))
        {
            C_hud.hud_annoncer("Donnez un nom à votre personnage.", 1.5f);
            return;
        }

        creation_fermer();
        J.plat_capturer_souris(true);

        // A new character is handed to C_personnages, while an edited one is written straight to
        // the save.
        if (premiere)
        {
            C_personnages.personnage_cree();
        }
        else
        {
            C_sauvegarde.sauvegarde_ecrire();
        }
    }



    static void annuler()
    {
        // Only the appearance is restored; name and class changes made on this screen are kept.
        J.copie(C_archer.apparence, avant);
        C_archer.archer_appliquer_apparence();
        creation_fermer();
        J.plat_capturer_souris(true);
    }



    // ------------------------------------------------------------------
    // Camera on the archer: a portrait shot close up, or a full body view
    // ------------------------------------------------------------------
    public static void creation_camera(float dt)
    {
        // Female characters are framed 4% lower, matching the head height factor.
        float e = (C_archer.apparence.femme != 0) ? 0.96f : 1.0f;
        // avant points along the heading cap and droite is perpendicular to it, so the camera sits
        // in front of the character. At cap 0, the full body view puts the camera at pos + (0,
        // 1.37, 3.9) and the target at pos + (-1, 1.12, 0).
        v3 avant = J.V3(J.sinf_(J.archer.cap), 0f, J.cosf_(J.archer.cap));
        v3 droite = J.V3(J.cosf_(J.archer.cap), 0f, -J.sinf_(J.archer.cap));
        float y = (portrait) ? 1.84f * e : 1.12f * e;
        float dist = (portrait) ? 1.25f : 3.9f;
        v3 tete = J.add3(J.archer.pos, J.V3(0f, y, 0f));

        J.scene.cam_pos = J.add3(J.add3(tete, J.mul3(avant, dist)), J.V3(0f, (portrait) ? 0.03f : 0.25f, 0f));
        // The target is shifted sideways, by 1.0 in full view or 0.24 in portrait, so the
        // character is not centred in the view.
        J.scene.cam_cible = J.add3(tete, J.mul3(droite, (portrait) ? -0.24f : -1.0f));
        J.scene.fov = (portrait) ? 30 : 40;
        J.archer.cam_pos = J.scene.cam_pos;
        // The archer's own camera fields are kept in step with the scene camera.
        J.archer.cam_dir = J.norm3(J.sub3(J.scene.cam_cible, J.scene.cam_pos));
    }

    // ------------------------------------------------------------------
    // UI: widgets drawn with the game's own gui functions
    // ------------------------------------------------------------------



    public class Zone
    {

    /// <summary>
    /// Top-left corner (x, y), width l and height h, in screen pixels.
    /// </summary>
    public float x, y, l, h;



    /// <summary>
    /// Lets a Zone be tested as a condition: true when the reference is not null.
    /// </summary>
    public static implicit operator bool(Zone x) { return x != null; }

    public Zone() {}

    public Zone(float p_x = 0f, float p_y = 0f, float p_l = 0f, float p_h = 0f)
    {
        x = p_x;
        y = p_y;
        l = p_l;
        h = p_h;
    }

    public Zone Clone()
    {
        return (Zone)MemberwiseClone();
    }

    }



    static bool survol(Zone z)
    {
        // Half-open test: the left and top edges count as inside, the right and bottom edges do
        // not, so two touching zones never both claim one pixel.
        return J.plat.souris_x >= z.x && J.plat.souris_x < z.x + z.l
            && J.plat.souris_y >= z.y && J.plat.souris_y < z.y + z.h;
    }



    static bool clique(Zone z)
    {
        return J.clic(0) && survol(z);
    }



    /// <summary>
    /// An inactive button is drawn dimmed, ignores hover and never reports a click. An active one
    /// returns true on the frame a left click lands inside it.
    /// </summary>
    static bool bouton(Zone z, string t, bool actif)
    {
        bool dessus = actif && survol(z);
        J.ui_cadre(z.x, z.y, z.l, z.h, (dessus) ? J.C4(0.22f, 0.28f, 0.18f, 1.0f) : J.C4(0.12f, 0.17f, 0.13f, (actif) ? 1.0f : 0.5f),
            J.C4(0.83f, 0.68f, 0.24f, (actif) ? 0.8f : 0.3f), J.maxf(1f, E));
        // Centres the 18-pixel text vertically, allowing 1.2 times its size for line height.
        J.ui_texte_centre(z.x + z.l / 2f, z.y + (z.h - 18f * E * 1.2f) / 2f, t, 18f * E,
            (actif) ? ((dessus) ? J.PARCHEMIN : J.OR_) : J.PARCHEMIN_PALE, 0);
        return actif && clique(z);
    }

    /// <summary>Left/right arrows around a value, gives -1/+1. </summary>


    static int selecteur(float x, float y, float l, string libelle, string valeur, bool actif)
    {
        float h = 34f * E;
        J.ui_texte(x, y + 6f * E, libelle, 17f * E, J.PARCHEMIN_PALE, 0);
        float px = x + 150f * E;
        float larg = l - 150f * E;
        // Both arrow buttons are squares as tall as the row: one starts at the value column, the
        // other ends at its right edge.
        Zone zg = new Zone(px, y, h, h), zd = new Zone(px + larg - h, y, h, h);
        int d = 0;

        if (bouton(zg, "«", actif)) d = -1;
        if (bouton(zd, "»", actif)) d = 1;
        J.ui_texte_centre(px + larg / 2f, y + 6f * E, valeur, 18f * E, (actif) ? J.PARCHEMIN : J.PARCHEMIN_PALE, 0);
        return d;
    }

    /// <summary>Row of colour swatches, returns the chosen index or -1.</summary>


    static int pastilles(float x, float y, float l, string libelle, string nom, v3[] pal, int nb, int choix)
    {
        J.ui_texte(x, y + 6f * E, libelle, 17f * E, J.PARCHEMIN_PALE, 0);
        float px = x + 150f * E;
        float taille = 30f * E, pas = 8f * E;
        int r = -1;

        // Each swatch is framed gold when chosen, light when hovered and dark otherwise. Swatches
        // are not disabled, and if several were clicked the last one would win.
        for (int i = 0; i < nb; i++)
        {
            Zone z = new Zone(px + i * (taille + pas), y + 2f * E, taille, taille);
            bool on = i == choix;
            bool dessus = survol(z);
            J.ui_rect(z.x - 3f * E, z.y - 3f * E, taille + 6f * E, taille + 6f * E,
                (on) ? J.OR_ : (dessus) ? J.C4(0.93f, 0.89f, 0.78f, 0.6f) : J.C4(0f, 0f, 0f, 0.5f));
            J.ui_rect(z.x, z.y, taille, taille, J.C4(pal[i].x, pal[i].y, pal[i].z, 1f));
            if (clique(z)) r = i;
        }

        J.ui_texte(px, y + taille + 10f * E, nom, 14f * E, J.PARCHEMIN_PALE, 0);
        return r;
    }



    /// <summary>
    /// Wraps v + d into [0, n) even when it goes negative, because C#'s % keeps the sign: v 0, d
    /// -1, n 3 gives (-1 % 3 + 3) % 3 = 2.
    /// </summary>
    static int tourner(int v, int d, int n)
    {
        return ((v + d) % n + n) % n;
    }



    static void champ_nom(float x, float y, float l)
    {
        J.ui_texte(x, y + 8f * E, "Nom", 17f * E, J.PARCHEMIN_PALE, 0);
        float px = x + 150f * E;
        float larg = l - 150f * E - 44f * E;
        float h = 36f * E;

        J.ui_cadre(px, y, larg, h, J.C4(0.03f, 0.04f, 0.03f, 1f), J.OR_, J.maxf(1f, E));

        // Typed characters are taken only if they are at or above code 128, ASCII letters, hyphen,
        // apostrophe or space. The name must also be under 22 characters and narrower than the
        // field minus 30*E.
        for (int i = 0; i < J.plat.nb_saisie; i++)
        {
            char c = J.plat.saisie[i];
            int n = J.archer.nom.Length;
            if ((c >= 128 || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '-' || c == '\'' || c == ' ')
                && n < 22 && J.ui_mesure(J.archer.nom, 19f * E, 1) < larg - 30f * E)
                J.archer.nom += c.ToString();
        }

        // Key 14 removes one character per press; an empty name is left alone.
        if (J.touche_appuyee(14) && J.archer.nom.Length > 0)
            J.archer.nom = J.archer.nom.Substring(0, J.archer.nom.Length - 1);

        // Switches every half second: (int)(t*2) is even for t in [0, 0.5), odd in [0.5, 1).
        bool lueur = ((int)(J.temps_jeu * 2.0) % 2 == 0);
        float lf = J.ui_texte(px + 10f * E, y + 6f * E, J.archer.nom, 19f * E, J.PARCHEMIN, 1);
        if (lueur) J.ui_rect(px + 12f * E + lf, y + 7f * E, J.maxf(1f, 2f * E), 22f * E, J.PARCHEMIN);

        if (bouton(new Zone(px + larg + 8f * E, y, 36f * E, h), "?", true))
            nom_au_hasard();
    }



    static void choix_classe(float x, float y, float l, float hp)
    {
        float pad = 26f * E;
        float x0 = x + pad;
        float larg = l - 2f * pad;
        float cy = y + pad;

        J.ui_texte(x0, cy, "Nouveau personnage", 30f * E, J.OR_, 1);
        cy += 30f * E * 1.35f;
        
        J.ui_texte(x0, cy, "Étape 1 sur 2  ·  choisissez votre classe", 15f * E, J.PARCHEMIN_PALE, 0);
        cy += 44f * E;

        for (int c = 0; c < C_archer.NB_CLASSES; c++)
        {
            // Each card is as tall as its wrapped description plus 60*E, so cards with longer text
            // grow and the next card starts below them.
            float hcarte = J.ui_mesure_paragraphe(larg - 96f * E, choix_classe_DESC[c], 14f * E, 0, 1.3f) + 60f * E;
            Zone z = new Zone(x0, cy, larg, hcarte);
            bool choisi = J.archer.classe == c;
            bool dessus = survol(z);

            J.ui_cadre(z.x, z.y, z.l, z.h,
                (choisi) ? J.C4(0.20f, 0.26f, 0.15f, 1.0f) : (dessus) ? J.C4(0.13f, 0.18f, 0.13f, 1.0f) : J.C4(0.09f, 0.12f, 0.10f, 1.0f),
                (choisi) ? J.OR_ : J.C4(0.83f, 0.68f, 0.24f, 0.35f), J.maxf(1f, (choisi) ? 2f * E : E));

            // A small picture of the item matching the class
            int picto = (c == C_archer.CLASSE_DRUIDE) ? 23 : (c == C_archer.CLASSE_GUERRIER) ? 17 : 14;
            C_objets.dessiner_picto(picto, z.x + 12f * E, z.y + 14f * E, 64f * E,
                (c == C_archer.CLASSE_DRUIDE) ? J.RVB(0.55f, 0.40f, 0.25f) : (c == C_archer.CLASSE_GUERRIER) ? J.RVB(0.75f, 0.78f, 0.85f) : J.RVB(0.95f, 0.75f, 0.30f),
                (c == C_archer.CLASSE_DRUIDE) ? J.RVB(0.45f, 1.00f, 0.60f) : J.RVB(1.00f, 0.90f, 0.50f), 1f);

            J.ui_texte(z.x + 90f * E, z.y + 12f * E, C_archer.nom_classe(c), 24f * E, (choisi) ? J.PARCHEMIN : J.OR_, 1);
            J.ui_paragraphe(z.x + 90f * E, z.y + 12f * E + 24f * E * 1.4f, larg - 100f * E,
                choix_classe_DESC[c], 14f * E, J.PARCHEMIN_PALE, 0, 1.3f);

            // Only a change of class acts. Equipment is refreshed first, then life is refilled to
            // pv_max as it stands after that refresh.
            if (dessus && J.clic(0) && J.archer.classe != c)
            {
                J.archer.classe = c;
                C_archer.archer_maj_equipement();
                J.archer.pv = J.archer.pv_max;
            }

            cy += hcarte + 14f * E;
        }

        // Navigation: Next / Back between the two steps
        float h = 46f * E;
        // Buttons are pinned to the bottom of the panel, whatever the height of the cards above.
        float cy2 = y + hp - pad - h;
        float l2 = (larg - 16f * E) / 2f;
        // Retour is disabled, and key 1 ignored, when no character exists yet, so the first
        // character cannot be skipped.
        bool retourne = C_personnages.personnages_nombre() > 0;

        if (bouton(new Zone(x0, cy2, l2, h), "Retour", retourne) || (retourne && J.touche_appuyee(1)))
        {
            creation_fermer();
            C_personnages.personnage_creation_annulee();
            return;
        }

        if (bouton(new Zone(x0 + l2 + 16f * E, cy2, l2, h), "Suivant", true) || J.touche_appuyee(28))
        {
            etape = 1;
            // Marks key 28 as already held and not freshly struck, so the same press that moved to
            // step 1 does not also trigger validation there, where key 28 validates.
            J.plat.touche_avant[28] = true; J.plat.frappe[28] = false;
            return;
        }
    }


    public static void creation_dessiner()
    {
        if (!creation_ouverte) return;

        E = J.plat.hauteur / 1080f;
        // Released again every frame in case something else captured the mouse while the screen is
        // open.
        if (J.plat.souris_capturee) J.plat_capturer_souris(false);
        float W = J.plat.largeur, H = J.plat.hauteur;

        // Left panel
        J.ui_rect(0f, 0f, W * 0.42f, H, J.C4(0.03f, 0.05f, 0.04f, 0.35f));
        float panel_l = 470f * E, pad = 26f * E;
        float panel_h = 820f * E;
        // The 820*E panel is centred vertically and starts 70*E from the left edge.
        float px = 70f * E, py = (H - panel_h) / 2f;

        J.ui_cadre(px, py, panel_l, panel_h, J.C4(0.07f, 0.10f, 0.08f, 0.93f), J.OR_, 2f * E);

        // ---- step 0: pick the class ---------------------------
        if (etape == 0)
        {
            choix_classe(px, py, panel_l, panel_h);
            // The class name is drawn under the character on the right side of the screen.
            J.ui_texte_centre(W * 0.66f, H - 120f * E, C_archer.nom_classe(J.archer.classe), 34f * E, J.OR_, 1);
        }
        else
        {
        // ---- step 1: apparence ----------------------------------
        float x = px + pad, w = panel_l - 2f * pad, cy = py + pad;
        
        J.ui_texte(x, cy, (premiere) ? "Nouveau personnage" : "Votre personnage", 30f * E, J.OR_, 1);
        cy += 30f * E * 1.35f;
        
        J.ui_texte(x, cy, (premiere) ? J.fmt("Étape 2 sur 2  ·  le nom et l'apparence de votre %s",
            (J.archer.classe == C_archer.CLASSE_GUERRIER) ? "guerrier" : ((J.archer.classe == C_archer.CLASSE_DRUIDE) ? "druide" : "archer")) :
            "Modifiez l'apparence de votre personnage.", 15f * E, J.PARCHEMIN_PALE, 0);
        cy += 40f * E;

        champ_nom(x, cy, w);
        cy += 56f * E;

        // Widgets edit a copy; the real appearance is replaced and reapplied only when the copy
        // differs, so nothing is reapplied on frames without a change.
        Apparence a = C_archer.apparence.Clone();
        int d, r;
        bool barbe_possible;

        if ((d = selecteur(x, cy, w, "Sexe", NOMS_SEXE[a.femme], true)) != 0) a.femme = tourner(a.femme, d, 2);
        cy += 54f * E;
        if ((r = pastilles(x, cy, w, "Peau", NOMS_PEAU[a.peau], C_archer.PALETTE_PEAU, 6, a.peau)) >= 0) a.peau = r;
        cy += 72f * E;
        if ((r = pastilles(x, cy, w, "Yeux", NOMS_YEUX[a.yeux], C_archer.PALETTE_YEUX, 5, a.yeux)) >= 0) a.yeux = r;
        cy += 72f * E;
        if ((r = pastilles(x, cy, w, "Cheveux", NOMS_CHEVEUX[a.cheveux], C_archer.PALETTE_CHEVEUX, 7, a.cheveux)) >= 0) a.cheveux = r;
        cy += 72f * E;
        if ((d = selecteur(x, cy, w, "Coiffure", NOMS_COIFFURE[a.longueur], true)) != 0) a.longueur = tourner(a.longueur, d, 3);
        cy += 54f * E;
        // Beard is offered only for men; for women the row shows a dash and is disabled, but the
        // stored beard value is kept.
        barbe_possible = (a.femme == 0);
        if ((d = selecteur(x, cy, w, "Barbe", (barbe_possible) ? NOMS_BARBE[a.barbe] : "—", barbe_possible)) != 0) a.barbe = tourner(a.barbe, d, 4);
        cy += 54f * E;

        // The view selector only toggles between portrait and full body, so either arrow does the
        // same thing.
        if ((d = selecteur(x, cy, w, "Vue", (portrait) ? "Portrait" : "En pied", true)) != 0) portrait = !portrait;
        cy += 64f * E;

        if (!a.Egale(C_archer.apparence))
        {
            J.copie(C_archer.apparence, a);
            C_archer.archer_appliquer_apparence();
        }

        J.ui_paragraphe(x, cy, w, "Faites glisser la souris sur le personnage pour le faire tourner.",
            14f * E, J.PARCHEMIN_PALE, 0, 1.3f);

        // Navigation
            float h = 46f * E;
            float cy2 = py + panel_h - pad - h;

            if (premiere)
            {
                float l2 = (w - 16f * E) / 2f;
                // Going back to the class step keeps the name and appearance chosen so far.
                if (bouton(new Zone(x, cy2, l2, h), "Retour", true) || J.touche_appuyee(1))
                {
                    etape = 0;
                    return;
                }
                // Commencer is enabled only once a name exists; valider still checks the name for
                // key 28.
                if (bouton(new Zone(x + l2 + 16f * E, cy2, l2, h), "Commencer", !string.IsNullOrEmpty(J.archer.nom)))
                {
                    valider();
                    return;
                }
            }
            else
            {
                float l2 = (w - 16f * E) / 2f;
                if (bouton(new Zone(x, cy2, l2, h), "Valider", true)) { valider(); return; }
                if (bouton(new Zone(x + l2 + 16f * E, cy2, l2, h), "Annuler", true)) { annuler(); return; }
                // Key 1 cancels in edit mode, like the Annuler button.
                if (J.touche_appuyee(1)) { annuler(); return; }
            }

            if (J.touche_appuyee(28)) { valider(); return; }

            // Shows an ellipsis under the character while the name is empty.
            J.ui_texte_centre(W * 0.66f, H - 120f * E, (!string.IsNullOrEmpty(J.archer.nom)) ? J.archer.nom : "…", 34f * E, J.OR_, 1);
            J.ui_texte_centre(W * 0.66f, H - 120f * E + 34f * E * 1.3f, J.fmt("%s de la Table ronde", C_archer.nom_classe(J.archer.classe)), 17f * E, J.PARCHEMIN_PALE, 0);
        }

        // ------------------------------------------------------------------
        // Turning the character with the mouse around
        // ------------------------------------------------------------------
        bool zone_jeu = J.plat.souris_x > px + panel_l + 10f * E;
        // A drag can only begin right of the panel, but it continues over the panel as long as
        // button 0 stays held.
        if (J.clic(0) && zone_jeu)
        {
            tourne = true;
            souris_prec = J.plat.souris_x;
        }
        if (!J.plat.bouton[0]) tourne = false;

        if (tourne)
        {
            // Each pixel of horizontal movement adds 0.012 to the heading: dragging 100 pixels
            // right adds 1.2.
            J.archer.cap += (J.plat.souris_x - souris_prec) * 0.012f;
            souris_prec = J.plat.souris_x;
        }
    }

    // 'create' -- force the portrait/body shot
    public static void test_creation_portrait(bool p)
    {
        // Overrides the toggle otherwise set by the "Vue" selector.
        portrait = p;
    }
    // 'create' -- open the creator directly on a given step (0 = class, 1 = appearance)
    public static void test_creation_etape(int e)
    {
        // No range check: any value other than 0 draws the appearance step.
        etape = e;
    }
}
