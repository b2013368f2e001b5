/*
 * Runs the loot window for defeated enemies: it finds loot near the player or under the pointer,
 * opens a window on one enemy and moves its coins and items into the player's bag. butin_ouvrir
 * records the enemy together with its generation number. butin_dessiner checks that record every
 * frame, draws the rows, and closes the window once the enemy's slot has been reused, the player
 * is dead or too far away, or the loot is empty. Clicks are read during drawing but only acted on
 * after the whole window has been laid out.
 */
using static J;
using static C_objets;
using static C_hud;
using static C_son;
using static C_ennemis;
using static C_fiche;
using static C_creation;

public static class C_butin {

    static Ennemi cible;  // l'ennemi dont on fouille le butin
    /// <summary>
    /// Copy of the target's generation taken at opening; if the enemy slot is reused for a new
    /// enemy, the numbers differ and butin_ouvert turns false.
    /// </summary>
    static int generation_cible;
    /// <summary>
    /// Screen scale, the screen height divided by 1080, refreshed by butin_dessiner before any
    /// layout.
    /// </summary>
    static float E;

    const float PORTEE_FOUILLE = 3.5f; // en dalles : le loot ne se récupère qu'à portée

    public static bool butin_ouvert() { return cible != null && cible.actif && cible.generation == generation_cible; }

    // Le butin le plus proche du joueur encore garni, à portée.
    public static Ennemi butin_proche() {
        Ennemi meilleur = null;
        float mieux = PORTEE_FOUILLE;
        for (int i = 0; i < MAX_ENNEMIS; i++) {
            Ennemi e = ennemis[i];
            if (!ennemi_a_butin(e)) continue;
            float d = dist2d(e.pos.x, e.pos.z, archer.pos.x, archer.pos.z);
            if (d < mieux) { mieux = d; meilleur = e; }
        }
        return meilleur;
    }

    public static bool butin_a_portee(Ennemi e) {
        if (e == null) return false;
        return dist2d(e.pos.x, e.pos.z, archer.pos.x, archer.pos.z) < PORTEE_FOUILLE;
    }

    // Butin sous le curseur (en monde).
    public static Ennemi butin_sous_pointeur() {
        // Picking is disabled while any other window or the loot window itself is open.
        if (butin_ouvert() || fiche_sous_souris() || dialogue_ouvert || menu_pause || creation_ouverte) return null;
        v3 o=new v3(); v3 d;
        // With the mouse captured, the ray goes through the screen centre (crosshair) instead of
        // the cursor.
        if (plat.souris_capturee) d = rayon_ecran(plat.largeur / 2f, plat.hauteur / 2f, out o);
        else d = rayon_ecran(plat.souris_x, plat.souris_y, out o);
        Ennemi meilleur = null;
        float mieux = 40f;
        for (int i = 0; i < MAX_ENNEMIS; i++) {
            Ennemi e = ennemis[i];
            if (!ennemi_a_butin(e)) continue;
            // Ray–sphere test around a point 0.3 above the body; t is the nearer root. Example
            // with d=(0,0,1), oc=(0,0,-5), r=0.55: b=-5, co=24.6975, disc=0.3025, t=5-0.55=4.45.
            float r = e.espece == SANGLIER ? 0.65f : 0.55f;
            v3 c = add3(e.pos, V3(0, 0.3f, 0));
            v3 oc = sub3(o, c);
            float b = dot3(oc, d);
            float co = dot3(oc, oc) - r * r;
            float disc = b * b - co;
            if (disc < 0) continue;
            float t = -b - sqrtf_(disc);
            // t>0 ignores spheres behind the ray origin or containing it; the closest hit under 40
            // wins.
            if (t > 0 && t < mieux) { mieux = t; meilleur = e; }
        }
        return meilleur;
    }

    public static void butin_curseur() {
        if (butin_sous_pointeur() == null) return;
        float f = plat.hauteur / 1080f;
        // The icon size pulses by ±6% around 40 px at 1080p.
        float tc = 40f * f * (1f + 0.06f * sinf_((float)temps_jeu * 6f));
        float x, y;
        if (plat.souris_capturee) { x = plat.largeur / 2f - tc / 2f; y = plat.hauteur / 2f - tc / 2f; }
        else { x = plat.souris_x + 12f * f; y = plat.souris_y + 14f * f; }
        dessiner_picto(12, x + 2 * f, y + 2 * f, tc, RVB(0f, 0f, 0f), RVB(0f, 0f, 0f), 0.35f);
        dessiner_picto(12, x, y, tc, RVB(0.55f, 0.36f, 0.19f), RVB(1f, 0.85f, 0.3f), 1f);
    }

    public static void butin_ouvrir(Ennemi e) {
        if (e == null) return;
        cible = e;
        generation_cible = e.generation;
        son_jouer(5, e.pos, 0.6f);
        plat_capturer_souris(false);
        // Clears the pending press of key TJ(6) and the right-button click, so the input that
        // opened the window is not read again by butin_dessiner and does not close it at once.
        plat.frappe[TJ(6)] = false;
        plat.touche_avant[TJ(6)] = plat.touche[TJ(6)];
        plat.bouton_clic[1] = false; plat.bouton_avant[1] = plat.bouton[1];
    }

    public static void butin_fermer() {
        if (cible == null) return;
        // An emptied, dying corpse has its remaining temps_mort capped at 10.
        if (cible != null && cible.actif && !ennemi_a_butin(cible) && cible.etat == E_DYING)
            cible.temps_mort = minf(cible.temps_mort, 10f);
        cible = null;
        // The mouse is captured again only if the character sheet is not open.
        plat_capturer_souris(!fiche_ouverte);
    }

    // Prend le contenu ligne par ligne (-1 = les deniers, sinon l'index objet).
    // Retourne vrai si l'objet a bien quitté le butin.
    static bool prendre(int i) {
        Ennemi e = cible;
        if (i < 0) {
            if (e.deniers == 0) return true;
            archer.deniers += e.deniers;
            son_interface(4, 0.8f);
            hud_chiffre(add3(archer.pos, V3(0.5f, 2.3f, 0)), fmt("+%d deniers", e.deniers), C4(1f, 0.85f, 0.35f, 1f), 1.6f, 0.5f, 0.18f);
            e.deniers = 0;
            return true;
        }
        // Out-of-range indexes fail. On a full bag the item stays in the loot and false is
        // returned, which stops the "Tout prendre" loop.
        if (i >= e.nb_butin) return false;
        DefObjet o = objet(e.butin[i]);
        if (!inventaire_ajouter(e.butin[i])) { hud_annoncer("Votre sac est plein.", 1.6f); return false; }
        hud_chiffre(add3(archer.pos, V3(-0.5f, 2.35f, 0)), o.nom, couleur_rarete(o.rarete), 2.2f, 0.6f, 0.18f);
        son_interface(5, 0.7f);
        // Shifts later items left to keep the list packed: taking index 1 of [A,B,C] leaves [A,C]
        // with nb_butin 2.
        for (int k = i; k < e.nb_butin - 1; k++) e.butin[k] = e.butin[k + 1];
        e.nb_butin--;
        return true;
    }

    /// <summary>
    /// Half-open rectangle: the left and top edges count as inside, the right and bottom edges do
    /// not.
    /// </summary>
    static bool survol(Zone z) { return plat.souris_x >= z.x && plat.souris_x < z.x + z.l && plat.souris_y >= z.y && plat.souris_y < z.y + z.h; }

    // Fenêtre de butin : on clique une ligne pour la prendre, "Tout prendre" vide le butin.
    public static void butin_dessiner() {
        // Drops a stale target whose enemy is inactive or whose slot now holds a different
        // generation.
        if (cible != null && !butin_ouvert()) { cible = null; plat_capturer_souris(!fiche_ouverte); }
        if (cible == null) return;
        Ennemi e = cible;
        // The window opens within 3.5 tiles but only closes beyond 5.
        if (dist2d(e.pos.x, e.pos.z, archer.pos.x, archer.pos.z) > 5f || archer.mort) { butin_fermer(); return; }
        // Pause ou action ferme la fenêtre.
        if (!C_hud.dialogue_ouvert && (touche_appuyee(1) || touche_appuyee(TJ(6)))) {
            // Key 1's press is consumed so it does not also act elsewhere.
            plat.frappe[1] = false; plat.touche_avant[1] = plat.touche[1];
            butin_fermer(); return;
        }

        E = plat.hauteur / 1080f;
        float w = 340f * E, em = 18f * E, h_ligne = 52f * E, h_pas = 62f * E;
        int nb = e.nb_butin + (e.deniers != 0 ? 1 : 0);
        // Height at 1080p with coins and 2 items: 18+30+14+3×62+10+42+18 = 318 px.
        float h = em + 30f * E + 14f * E + nb * h_pas + 10f * E + 42f * E + em;
        float x = plat.largeur * 0.6f, y = plat.hauteur * 0.28f;
        ui_cadre(x, y, w, h, C4(0.07f, 0.1f, 0.08f, 0.95f), OR_, 2f * E);
        ui_texte(x + em, y + em, fmt("Butin : %s", C_ennemis.ennemi_nom(e)), 24f * E, OR_, 1);
        // Croix de fermeture ×.
        Zone croix = new Zone(x + w - 40f * E, y + 14f * E, 26f * E, 26f * E);
        ui_cadre(croix.x, croix.y, croix.l, croix.h, survol(croix) ? C4(0.45f, 0.12f, 0.08f, 1f) : C4(0.25f, 0.08f, 0.06f, 1f), OR_, maxf(1f, E));
        ui_texte_centre(croix.x + croix.l / 2f, croix.y + 1f * E, "×", 19f * E, PARCHEMIN);
        // Lignes : deniers d'abord.
        float yy = y + em + 30f * E + 14f * E;
        // -2 means no click this frame.
        int sur_objet = -2;      // -1 : les deniers ; sinon l'index dans butin[]
        // 0 means no item row is hovered; the coins row never sets it, so coins get no tooltip.
        int aperc_type = 0;
        if (e.deniers != 0) {
            Zone ligne = new Zone(x + em, yy, w - 2 * em, h_ligne);
            bool sl = survol(ligne);
            if (sl) ui_rect(ligne.x, ligne.y, ligne.l, ligne.h, C4(1f, 1f, 1f, 0.06f));
            ui_cadre(ligne.x, ligne.y, h_ligne, h_ligne, C4(0.05f, 0.06f, 0.05f, 0.92f), C4(0.83f, 0.68f, 0.24f, 0.6f), maxf(1f, E));
            for (int t = 0; t < 3; t++) {
                float s = h_ligne * 0.22f; float cx = ligne.x + h_ligne * (0.36f + 0.14f * t), cy = ligne.y + h_ligne * (0.62f - 0.12f * t);
                ui_rect(cx - s, cy - s * 0.45f, s * 2f, s * 0.9f, C4(0.45f, 0.32f, 0.08f, 1f));
                ui_rect(cx - s * 0.9f, cy - s * 0.55f, s * 1.8f, s * 0.7f, C4(0.95f, 0.78f, 0.3f, 1f));
            }
            ui_texte(ligne.x + h_ligne + 12f * E, ligne.y + (h_ligne - 18f * E * 1.2f) / 2f, fmt("%d denier%s", e.deniers, e.deniers > 1 ? "s" : ""), 18f * E, C4(1f, 0.85f, 0.35f, 1f));
            if (sl && clic(0)) sur_objet = -1;
            yy += h_pas;
        }
        for (int j = 0; j < e.nb_butin; j++) {
            DefObjet o = objet(e.butin[j]);
            Zone ligne = new Zone(x + em, yy, w - 2 * em, h_ligne);
            bool sl = survol(ligne);
            if (sl) { ui_rect(ligne.x, ligne.y, ligne.l, ligne.h, C4(1f, 1f, 1f, 0.06f)); aperc_type = e.butin[j]; }
            Coul4 rcol = couleur_rarete(o.rarete);
            ui_cadre(ligne.x, ligne.y, h_ligne, h_ligne, C4(0.05f, 0.06f, 0.05f, 0.92f), rcol, maxf(1f, 2f * E));
            dessiner_picto(picto_objet(o), ligne.x + 5f * E, ligne.y + 5f * E, h_ligne - 10f * E, o.coul, o.accent, 1f);
            ui_paragraphe(ligne.x + h_ligne + 12f * E, ligne.y + 6f * E, ligne.l - h_ligne - 12f * E, o.nom, 17f * E, rcol, 0, 1.2f);
            if (sl && clic(0)) sur_objet = j;
            yy += h_pas;
        }
        // Bouton "Tout prendre".
        Zone large = new Zone(x + em, yy + 10f * E, w - 2 * em, 42f * E);
        bool bl = survol(large);
        ui_cadre(large.x, large.y, large.l, large.h, bl ? C4(0.22f, 0.28f, 0.18f, 1f) : C4(0.12f, 0.17f, 0.13f, 1f), C4(0.83f, 0.68f, 0.24f, 0.8f), maxf(1f, E));
        ui_texte_centre(large.x + large.l / 2f, large.y + (large.h - 18f * E * 1.2f) / 2f, "Tout prendre", 18f * E, bl ? PARCHEMIN : OR_);

        // The close cross is tested first, so a click on it takes nothing.
        if (clic(0) && survol(croix)) { butin_fermer(); return; }
        if (clic(0) && bl) {
            prendre(-1);
            // Coins first, then always index 0, since each success shifts the list; the loop ends
            // when the list is empty or the bag is full.
            while (e.nb_butin > 0 && prendre(0)) { }
        } else if (sur_objet > -2) prendre(sur_objet);
        // Closing when nothing is left also caps the corpse's temps_mort via butin_fermer.
        if (!ennemi_a_butin(e)) { butin_fermer(); return; }
        if (aperc_type != 0) ui_bulle_objet(aperc_type, 1, false, "Clic : prendre");
    }

    public static void test_zone_butin(int ligne, ref int px, ref int py) {
        // mêmes grandeurs que butin_dessiner (pas d'une ligne 62 px à 1080p, 52 de hauteur)
        float f = plat.hauteur / 1080f;
        float w = 340 * f, h_ligne = 62 * f, h_haut = 18 * f + 44 * f;
        float x = plat.largeur * 0.6f, y = plat.hauteur * 0.28f;
        int nb = cible != null ? cible.nb_butin + (cible.deniers != 0 ? 1 : 0) : 0;
        float y0 = y + h_haut;
        // ligne >= 0 : le centre de la ligne n ;  ligne < 0 : le centre du bouton "Tout prendre"
        if (ligne < 0) { px = (int)(x + w / 2f); py = (int)(y0 + nb * h_ligne + 10 * f + 21 * f); return; }
        px = (int)(x + w / 2f);
        // Example at 1920×1080: y0=302.4+62=364.4, row 1 → py=(int)(364.4+62+26)=452,
        // px=1152+170=1322.
        py = (int)(y0 + ligne * h_ligne + 26 * f);
    }

    /// <summary>
    /// Screen rectangle: x,y is the top-left corner, l is the width and h the height.
    /// </summary>
    public class Zone {
        public float x;
        public float y;
        public float l;
        public float h;

        /// <summary>
        /// Allows writing if (zone) as a null check.
        /// </summary>
        public static implicit operator bool(Zone z) { return z != null; }

        public Zone() { }

        public Zone(float p_x = 0f, float p_y = 0f, float p_l = 0f, float p_h = 0f) {
            x = p_x; y = p_y; l = p_l; h = p_h;
        }

        /// <summary>
        /// Shallow copy; all four fields are floats, so the copy is fully independent.
        /// </summary>
        public Zone Clone() { return (Zone)MemberwiseClone(); }
    }
}
