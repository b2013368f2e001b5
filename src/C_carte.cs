/// <summary>
/// Draws two maps of the world each frame: a small minimap in the top-right corner, centred on the
/// player with north up, and a large map that the player opens and closes by toggling
/// `grande_carte_ouverte`. The large map has a world overview of seven zones, each a north–south
/// band 810 m tall, and a per-zone view with zoom and drag; in an instance it shows the whole
/// instance instead. Both maps turn world (x, z) into screen space the same way: larger x goes left
/// and larger z goes up. Both also rewrite the shared origin `OX`/`OZ` and extent `ETENDUE`, which
/// turn world positions into 0–1 texture coordinates for `J.ui_carte`. Markers come from the quest,
/// merchant, network and enemy code through query calls. Clicks are consumed by clearing
/// `J.plat.bouton_clic`, so each click triggers only one action.
/// </summary>
public static class C_carte {
    /// <summary>
    /// UI scale factor, the screen height divided by 1080; every pixel size is multiplied by it,
    /// and each of the two draw methods recomputes it at its start.
    /// </summary>
    static float E;
    static float cx, cy, demi;
    static v3 centre; static float angle;
    public static bool grande_carte_ouverte;
    static int gc_glisse, gc_px, gc_py;
    static float gc_x0, gc_z0, gc_x, gc_z;
    static float gx0, gy0, gcote, gh, gyi;
    static bool gc_monde;
    static int gc_zone;
    /// <summary>
    /// Large-map window in world metres: left x `VX`, bottom z `VZ`, width `VE` and height `VH` at
    /// zoom 1; `gc_cadrer` sets them and `gc_borner` keeps the view inside them.
    /// </summary>
    static float VX, VZ, VE, VH;
    /// <summary>
    /// World origin and side length of the square covered by the map texture; a world point maps to
    /// texture coordinate (x - OX) / ETENDUE, so x = -2950 gives 0 and x = 2950 gives 1.
    /// </summary>
    static float ETENDUE = 5900.0f, OX = -2950.0f, OZ = -5380.0f;
    static float rayon_m = 70.0f;
    static float gc_zoom = 1.0f;
    static v3[] CARTE_DESSINER_pp = new v3[96];
    static int[] CARTE_DESSINER_so = new int[96];
    static readonly float[,] CARTE_DESSINER_COINS = { { -1, -1 }, { 1, -1 }, { 1, 1 }, { -1, 1 } };

    /// <summary>
    /// Projects a world point onto the minimap around the player. With `angle` at 0, the point
    /// lands `-dx / rayon_m * demi` to the right and `dz / rayon_m * demi` upward. For example,
    /// with `rayon_m` 100, a point 50 m north sits half a radius above the centre. It returns false
    /// when the point falls outside 97% of the radius on either axis, which keeps markers off the
    /// frame border.
    /// </summary>
    static bool vers_ecran(float x, float z, ref float sx, ref float sy) {
        float dx = x - centre.x, dz = z - centre.z;
        float ca = J.cosf_(angle), sa = J.sinf_(angle);
        float vx = dx * sa + dz * ca, vy = -dx * ca + dz * sa;
        sx = cx + vy / rayon_m * demi; sy = cy - vx / rayon_m * demi;
        return J.absf(vy) < rayon_m * 0.97f && J.absf(vx) < rayon_m * 0.97f;
    }
    /// <summary>
    /// Draws a square marker of side `taille` centred on the projected point, optionally over a
    /// black square one `E` larger on each side. Points off the minimap are skipped.
    /// </summary>
    static void point(float x, float z, float taille, Coul4 c, bool contour) {
        float sx = 0, sy = 0;
        if (!vers_ecran(x, z, ref sx, ref sy)) return;
        if (contour) J.ui_rect(sx - taille / 2 - E, sy - taille / 2 - E, taille + 2 * E, taille + 2 * E, J.C4(0, 0, 0, 0.8f));
        J.ui_rect(sx - taille / 2, sy - taille / 2, taille, taille, c);
    }

    static void signe(float x, float z, string t, Coul4 c, float taille) {
        float sx = 0, sy = 0;
        if (!vers_ecran(x, z, ref sx, ref sy)) return;
        J.ui_texte_centre(sx, sy - taille * 0.65f, t, taille, c, 1);
    }
    /// <summary>
    /// Minimap pass, called every frame. It sets the layout and view radius, draws the textured
    /// terrain through four rotated corners, then draws markers back to front: gatherable nodes,
    /// non-player characters and quest marks, link stones, dungeon entrances, other players,
    /// enemies, the player arrow, the north letter and the place name.
    /// </summary>
    public static void carte_dessiner() {
        E = J.plat.hauteur / 1080f;
        // The map is a square 230 px tall at 1080p, inset 14 px from the top-right corner.
        float taille = 230.0f * E, x0 = J.plat.largeur - 14.0f * E - taille, y0 = 14.0f * E;
        cx = x0 + taille / 2; cy = y0 + taille / 2; demi = taille / 2; centre = J.archer.pos; angle = 0;
        // Inside an instance, the instance supplies its own texture frame and the view shrinks to
        // 26 m; outside, the world frame is restored and the view covers 100 m.
        if (C_instance.en_instance) { C_instance.instance_carte(ref OX, ref OZ, ref ETENDUE); rayon_m = 26.0f; }
        else { OX = -2950; OZ = -5380; ETENDUE = 5900; rayon_m = 100.0f; }
        J.ui_cadre(x0 - 4.0f * E, y0 - 4.0f * E, taille + 8 * E, taille + 8 * E, J.C4(0.05f, 0.07f, 0.06f, 0.9f), J.C4(0.83f, 0.68f, 0.24f, 0.8f), J.maxf(1.0f, 2.0f * E));
        float ca = J.cosf_(angle), sa = J.sinf_(angle);
        // Eight floats hold the texture coordinates of the four corners of the visible square, in
        // the same corner order as `CARTE_DESSINER_COINS`. Corner 0 (-1, -1) is world (centre.x +
        // r, centre.z + r), which `vers_ecran` places at the top-left, so texture and markers line
        // up.
        float[] coins = new float[8];
        for (int k = 0; k < 4; k++) {
            float lx = CARTE_DESSINER_COINS[k, 0] * rayon_m, lz = -CARTE_DESSINER_COINS[k, 1] * rayon_m;
            float wx = centre.x + lz * sa - lx * ca, cz = centre.z + lz * ca + lx * sa;
            coins[2 * k] = (wx - OX) / ETENDUE; coins[2 * k + 1] = (cz - OZ) / ETENDUE;
        }
        J.ui_carte(x0, y0, taille, taille, coins);
        if (!C_instance.en_instance) {
            // Fills the shared buffers with up to 96 gathering points; a nonzero `so` entry draws
            // orange (the large map labels these as ore veins), a zero entry draws green (plants).
            int nb = C_metiers.metiers_points(CARTE_DESSINER_pp, CARTE_DESSINER_so, 96);
            for (int i = 0; i < nb; i++)
                point(CARTE_DESSINER_pp[i].x, CARTE_DESSINER_pp[i].z, 4.0f * E, CARTE_DESSINER_so[i] != 0 ? J.C4(0.95f, 0.6f, 0.3f, 1.0f) : J.C4(0.55f, 1.0f, 0.5f, 1.0f), false);
            // Merchant index 0 is read through `marchand_position`. The loop below starts at 1 and
            // only draws the other merchants that have a model.
            v3 pn = C_pnj.pnj_position(), pr = C_marchand.marchand_position(), pd = C_dame.dame_position();
            point(pr.x, pr.z, 7.0f * E, J.C4(0.95f, 0.75f, 0.3f, 1.0f), true);
            for (int i = 1; i < C_marchand.marchand_nombre(); i++)
                if (C_marchand.marchand_a_modele(i)) { v3 ps = C_marchand.marchand_position_n(i); point(ps.x, ps.z, 7.0f * E, J.C4(0.95f, 0.75f, 0.3f, 1.0f), true); }
            point(pn.x, pn.z, 7.0f * E, J.C4(0.3f, 0.5f, 1.0f, 1.0f), true);
            point(pd.x, pd.z, 7.0f * E, J.C4(0.6f, 0.9f, 1.0f, 1.0f), true);
            if (C_pnj.pnj_a_quete()) signe(pn.x, pn.z, "!", J.C4(1.0f, 0.85f, 0.15f, 1.0f), 22.0f * E);
            if (C_dame.dame_a_quete()) signe(pd.x, pd.z, "!", J.C4(1.0f, 0.85f, 0.15f, 1.0f), 22.0f * E);
            // Les gens des autres lieux : chacun à sa place, avec son « ! » si une quête l'attend.
            for (int i = 0; i < C_donneurs.donneurs_nombre(); i++) {
                v3 pdx = C_donneurs.donneur_position(i);
                point(pdx.x, pdx.z, 7.0f * E, J.C4(0.4f, 0.85f, 0.45f, 1.0f), true);
                if (C_donneurs.donneur_a_quete(i)) signe(pdx.x, pdx.z, "!", J.C4(1.0f, 0.85f, 0.15f, 1.0f), 22.0f * E);
            }
            // Les pierres de lien, pour les retrouver sur la carte.
            for (int i = 0; i < C_liens.liens_nombre(); i++) {
                v3 pl = C_liens.lien_position(i);
                // La pierre choisie se voit à sa couleur.
                point(pl.x, pl.z, 6.0f * E, (i == C_liens.lien_actuel()) ? J.C4(1.0f, 0.8f, 0.3f, 1.0f) : J.C4(0.55f, 0.75f, 1.0f, 1.0f), true);
            }
            // L'entrée des catacombes, repérable : une tache sombre au cœur pourpre.
            point(48.0f, 328.0f, 9.0f * E, J.C4(0.12f, 0.1f, 0.1f, 1.0f), true);
            // This second, smaller square has no outline and sits inside the dark 9 px square,
            // which gives the entrance its coloured core; the sanctuary below uses the same
            // pattern.
            point(48.0f, 328.0f, 4.0f * E, J.C4(0.75f, 0.3f, 0.95f, 1.0f), false);
            // L'entrée du Sanctuaire englouti : le même repère, au cœur indigo.
            point(0.0f, -1930.0f, 9.0f * E, J.C4(0.12f, 0.1f, 0.1f, 1.0f), true);
            point(0.0f, -1930.0f, 4.0f * E, J.C4(0.6f, 0.3f, 1.0f, 1.0f), false);
        }
        // Les autres joueurs en bleu, puis tous les monstres visibles : hostiles en rouge.
        for (int j = 0; j < C_reseau.reseau_nb_distants(); j++) {
            // Remote players whose position query fails are skipped; inside an instance, only
            // those on cells the player has seen are shown.
            v3 pos = default(v3); if (!C_reseau.reseau_distant(j, ref pos)) continue;
            if (C_instance.en_instance && !C_instance.instance_case_vue(pos)) continue;
            point(pos.x, pos.z, 7.0f * E, J.C4(0.35f, 0.65f, 1.0f, 1.0f), true);
        }
        for (int i = 0; i < J.MAX_ENNEMIS; i++)
        {
            // Only active enemies whose `instance` flag matches the current mode are drawn, so
            // world enemies vanish inside an instance and the reverse.
            Ennemi e = J.ennemis[i]; if (!e.actif || e.instance != C_instance.en_instance) continue;
            if (C_instance.en_instance && !C_instance.instance_case_vue(e.pos)) continue;
            bool grand = e.elite || J.est_boss(e.espece);
            // The checks run in priority order. Loot shows gold even on a dead enemy, a living
            // ally shows teal, and a living foe shows red. Elites and bosses get a 9 px outlined
            // square instead of 5 px. A dead enemy without loot draws nothing.
            if (J.ennemi_a_butin(e)) point(e.pos.x, e.pos.z, 6.0f * E, J.C4(1.0f, 0.85f, 0.3f, 1.0f), true);
            else if (e.allie && J.ennemi_vivant(e)) point(e.pos.x, e.pos.z, 6.0f * E, J.C4(0.4f, 1.0f, 0.75f, 1.0f), true);
            else if (J.ennemi_vivant(e)) point(e.pos.x, e.pos.z, (grand ? 9 : 5) * E, grand ? J.C4(1.0f, 0.5f, 0.1f, 1.0f) : J.C4(0.9f, 0.15f, 0.1f, 1.0f), grand);
        }
        // The player arrow is 27 small squares: 9 steps along three lines in local pixel offsets.
        // The shaft runs from -8 to 4 on the forward axis, and two wings run from (±5, 6) to the
        // tip at (0, -8). They are rotated by the heading, so a heading of 0 points straight up.
        float h0 = J.archer.cap - angle;
        for (int i = 0; i < 9; i++)
        {
            float t = i / 8.0f;
            float[] colm = { 0.0f, -5.0f + 5.0f * t, 5.0f - 5.0f * t };
            float[] colf = { -8.0f + 12.0f * t, 6.0f - 14.0f * t, 6.0f - 14.0f * t };
            for (int col = 0; col < 3; col++)
            {
                float mxm = colm[col] * E, mzm = colf[col] * E;
                float cch = J.cosf_(h0), sch = J.sinf_(h0);
                float rx = mxm * cch + mzm * sch, rz = -mxm * sch + mzm * cch;
                J.ui_rect(cx + rx - 1.6f * E, cy + rz - 1.6f * E, 3.2f * E, 3.2f * E, J.C4(1, 0.95f, 0.6f, 1));
            }
        }
        // The "N" is drawn twice; the black copy one `E` down and right acts as a shadow.
        J.ui_texte_centre(cx + E, y0 + 2.0f * E + E, "N", 15.0f * E, J.C4(0, 0, 0, 0.8f), 1);
        J.ui_texte_centre(cx, y0 + 2.0f * E, "N", 15.0f * E, J.OR_, 1);
        // The place label takes the first match in this chain: instance name, named places, small
        // fixed circles, the zone band predicates (Douvres first, then southward zones up to
        // Gaste), then smaller camps, the lake, the town and the tower. "Forêt de Brocéliande" is
        // the fallback when nothing matches.
        string lieu = C_instance.en_instance ? C_instance.instance_lieu(centre)
            : C_lieux.lieux_nom(centre.x, centre.z) != null ? C_lieux.lieux_nom(centre.x, centre.z)
            : J.dist2d(centre.x, centre.z, 48.0f, 328.0f) < 14.0f ? "Entrée des catacombes"
            : J.dist2d(centre.x, centre.z, -20.0f, -995.0f) < 32.0f ? "La Chapelle Verte"
            : J.dist2d(centre.x, centre.z, 170.0f, -835.0f) < 40.0f ? "Camp des félons"
            : J.dist2d(centre.x, centre.z, -165.0f, -715.0f) < 32.0f ? "Tanière des ours"
            : C_monde.monde_dans_douvres(centre.x, centre.z) ? "La côte de Douvres"
            : C_monde.monde_dans_terre_gaste(centre.x, centre.z) ? "La Terre Gaste"
            : C_monde.monde_dans_norgales(centre.x, centre.z) ? "Le pays de Norgales"
            : C_monde.monde_dans_gorre(centre.x, centre.z) ? "Le Royaume de Gorre"
            : C_monde.monde_dans_avalon(centre.x, centre.z) ? "Les Marais d'Avalon"
            : C_monde.monde_dans_gaste(centre.x, centre.z) ? "La Gaste Forêt"
            : J.dist2d(centre.x, centre.z, -224.0f, -104.0f) < 44.0f ? "Camp des brigands"
            : J.dist2d(centre.x, centre.z, 208.0f, -156.0f) < 44.0f ? "Le bois des loups"
            : C_monde.monde_dans_lande(centre.x, centre.z) ? "La lande du Val"
            : J.dist2d(centre.x, centre.z, 160.0f, 124.0f) < 44.0f ? "Camp des pillards"
            : J.dist2d(centre.x, centre.z, -96.0f, -76.0f) < 64.0f ? "Lac de la Dame"
            : C_ville.ville_lieu(centre.x, centre.z) ?? (C_lieux.lieux_nom(centre.x, centre.z) ?? (J.dist2d(centre.x, centre.z, -80.0f, 96.0f) < 30.0f ? "La vieille tour" : (J.dist2d(centre.x, centre.z, 64.0f, 52.0f) < 14.0f ? "Le cercle de pierres" : "Forêt de Brocéliande")));
        // The label frame is sized from the measured text width plus 8 px padding on each side,
        // and sits 6 px under the minimap.
        float lw = J.ui_mesure(lieu, 15.0f * E, 1);
        J.ui_cadre(cx - lw / 2 - 8.0f * E, y0 + taille + 6.0f * E, lw + 16 * E, 24.0f * E, J.C4(0.05f, 0.07f, 0.06f, 0.9f), J.C4(0.83f, 0.68f, 0.24f, 0.5f), J.maxf(1.0f, E));
        J.ui_texte_centre(cx, y0 + taille + 8.0f * E, lieu, 15.0f * E, J.OR_, 1);
    }

    // ---- la grande carte : toutes les terres du royaume, avec zoom et glissement -------------
    // Le monde est coupé en bandes de 810 m du nord au sud. Vue d'ensemble : les sept zones,
    // à survoler et choisir d'un clic. Vue d'une zone : zoom à la molette, glissement à la souris ;
    // les objectifs des quêtes suivies s'y ajoutent.
    const int NB_ZONES = 7;
    /// <summary>
    /// Indexed by zone number, 0 to 6, matching the return values of `C_monde.monde_zone` and the
    /// bands of `zone_sud`/`zone_nord`; `NIVEAUX_ZONES` follows the same order.
    /// </summary>
    static readonly string[] NOMS_ZONES = { "Forêt de Brocéliande", "La Gaste Forêt", "Les Marais d'Avalon", "Le Royaume de Gorre", "Le pays de Norgales", "La Terre Gaste", "La côte de Douvres" };
    static readonly string[] NIVEAUX_ZONES = { "niveaux 1 à 10", "niveaux 11 à 20", "niveaux 21 à 30", "niveaux 31 à 40", "niveaux 41 à 50", "niveaux 51 à 60", "niveaux 61 à 70" };
    static string carte_dbg = "";

    // Les quatre choix d'affichage de la grande carte.
    static bool gc_quetes = true, gc_recolte = true, gc_lieux = true, gc_pnj = true;

    // Les lieux nommés, repères de la grande carte.
    static readonly (float, float, string)[] GRANDE_CARTE_DESSINER_LIEUX = {
        (0, -4,"La clairière"), (-96,-76,"Lac de la Dame"), (64,46,"Cercle de pierres"), (-80,104,"La vieille tour"),
        (160,124,"Camp des pillards"), (36,272,"La lande du Val"), (-224,-104,"Camp des brigands"), (208,-156,"Le bois des loups"),
        (-165,-715,"Tanière des ours"), (170,-835,"Camp des félons"), (540,48,"Camelot"), (360,-22,"Gué-Fleuri"), (430,-130,"Ravin des pillards"),
        (110,-40,"Pierre aux Fées"), (-520,-60,"Fort de la Lune noire"), (-560,-930,"Cimetière des rois oubliés"), (560,-950,"Hêtraie des loups noirs") };
    static readonly (float, float, string)[] GRANDE_CARTE_DESSINER_REGIONS = {
        (470,-540,"Moulin de la Rivière Rouge"), (-480,-540,"Carrière des Saxons"), (380,-740,"Abbaye de Saint-Aaron"),
        (-470,-1100,"Tourbière aux corbeaux"), (-300,-1470,"Bac de Barinthe"), (-70,-1540,"Ruines noyées"), (430,-1530,"Lac-Brume"),
        (480,-1770,"Roselière des brumes"), (40,-1720,"Le Tor"), (-470,-1790,"Jardins de Morgane") };
    static v3[] GRANDE_CARTE_DESSINER_pp = new v3[96];
    static int[] GRANDE_CARTE_DESSINER_so = new int[96];
    /// <summary>
    /// Label buffer for link stones, 32 slots reused through `i &amp; 31`, so the hover text keeps
    /// a string that stays alive until the next frame.
    /// </summary>
    static string[] GRANDE_CARTE_DESSINER_noms = J.chaines(32);

    // Le repère survolé par la souris (le plus proche), montré en bulle.
    static string gc_survol;
    /// <summary>
    /// Distance in pixels from the mouse to the current `gc_survol` marker; reset to 1e9 each frame
    /// so the first marker in range wins, and replaced only by a strictly closer one.
    /// </summary>
    static float gc_survol_d;

    /// <summary>
    /// South edge in world z of each 810 m band. Zone 0 is -400 to 410, and each later zone lies
    /// 810 m further south, down to zone 6 at -5260 to -4450. Any number not listed, including 1,
    /// falls to the default, the band -1210 to -400.
    /// </summary>
    static float zone_sud(int z) {
        switch (z) {
            case 6: return -5260.0f;
            case 5: return -4450.0f;
            case 4: return -3640.0f;
            case 3: return -2830.0f;
            case 2: return -2020.0f;
            case 0: return -400.0f;
            default: return -1210.0f;
        }
    }
    static float zone_nord(int z) {
        switch (z) {
            case 6: return -4450.0f;
            case 5: return -3640.0f;
            case 4: return -2830.0f;
            case 3: return -2020.0f;
            case 2: return -1210.0f;
            case 0: return 410.0f;
            default: return -400.0f;
        }
    }
    static v3 centre_zone(int z) { return J.V3(0, 0, (zone_sud(z) + zone_nord(z)) / 2); }

    /// <summary>
    /// Resets the large-map window for the current mode and recentres at zoom 1. Instance: the
    /// whole instance square. World overview: a 5710 m square (5670 + 40) centred on x 0 and z
    /// -2425, the midpoint of -5260 and 410. Zone view: 1640 m wide by 830 m tall around the zone
    /// centre, which is its 1620 m by 810 m band plus a margin.
    /// </summary>
    static void gc_cadrer() {
        if (C_instance.en_instance) {
            C_instance.instance_carte(ref OX, ref OZ, ref ETENDUE);
            VX = OX; VZ = OZ; VE = VH = ETENDUE;
        } else {
            OX = -2950; OZ = -5380; ETENDUE = 5900;
            if (gc_monde) {
                VE = VH = J.maxf(1620.0f, 5670.0f) + 40.0f;
                VX = -VE / 2; VZ = -2425.0f - VH / 2;
            } else {
                v3 c = centre_zone(gc_zone);
                VE = 1640.0f; VH = zone_nord(gc_zone) - zone_sud(gc_zone) + 20.0f;
                VX = c.x - VE / 2; VZ = c.z - VH / 2;
            }
        }
        // Resetting zoom and ending any drag matters here, because `gc_borner` would otherwise
        // clamp the new centre against the old zoom.
        gc_zoom = 1; gc_glisse = 0;
        gc_x = VX + VE / 2; gc_z = VZ + VH / 2;
        // Keeps the world aspect: the frame is `gcote` wide and `gh` tall, centred vertically in
        // the square. A zone view gives `gh` = `gcote` × 830 / 1640, about half. These values use
        // the layout of the last drawn frame, and `grande_carte_dessiner` recomputes them each
        // frame.
        gh = gcote * VH / VE; gyi = gy0 + (gcote - gh) / 2;
    }
    public static void carte_centre_ecran(int z, ref float sx, ref float sy) {
        v3 c = centre_zone(z);
        gc_ecran(c.x, c.z, ref sx, ref sy);
    }
    /// <summary>
    /// Returns the text in `carte_dbg`, then empties it, followed by the mode, zone and the integer
    /// pixel bounds of the map frame.
    /// </summary>
    public static string carte_etat() {
        string d = carte_dbg; carte_dbg = "";
        return d + " | monde " + (gc_monde ? 1 : 0).ToString() + ", zone " + gc_zone.ToString() + ", cadre x " + ((int)gx0).ToString() + "-" + ((int)(gx0 + gcote)).ToString() + " y " + ((int)gyi).ToString() + "-" + ((int)(gyi + gh)).ToString();
    }
    public static void carte_centre_cadre(ref int sx, ref int sy) {
        sx = (int)(gx0 + gcote / 2); sy = (int)(gyi + gh / 2);
    }
    /// <summary>
    /// Gives the screen y of a zone's north edge in `y0` and its south edge in `y1`, using the same
    /// corners the overview draws; the x results are discarded.
    /// </summary>
    public static void carte_zone_ecran(int z, ref float y0, ref float y1) {
        float xa = 0, xb = 0;
        gc_ecran(810.0f, zone_nord(z), ref xa, ref y0);
        gc_ecran(-810.0f, zone_sud(z), ref xb, ref y1);
    }
    /// <summary>
    /// Toggles the large map. The pressed flags for key 1 and key `TJ(20)` are cleared, and their
    /// previous state is copied from the current one, so the press that toggled is not read again
    /// as a new press. Opening starts in the view of the zone under the player.
    /// </summary>
    public static void grande_carte_basculer() {
        grande_carte_ouverte = !grande_carte_ouverte;
        J.plat.frappe[J.TJ(20)] = J.plat.frappe[1] = false;
        J.plat.touche_avant[J.TJ(20)] = J.plat.touche[J.TJ(20)];
        J.plat.touche_avant[1] = J.plat.touche[1];
        if (grande_carte_ouverte) {
            gc_monde = false;
            gc_zone = C_monde.monde_zone(J.archer.pos.x, J.archer.pos.z);
            gc_cadrer();
        }
        C_hud.hud_invite(false, "");
    }
    /// <summary>
    /// Visible width and height in metres at the current zoom; at zoom 2 a 1640 m zone shows 820 m
    /// across.
    /// </summary>
    static float gc_vue() { return VE / gc_zoom; }
    static float gc_vueh() { return VH / gc_zoom; }
    /// <summary>
    /// Inverse-free projection for the large map: a point at the view centre lands at the frame
    /// centre, and larger x goes left as on the minimap. Returns whether the point lies inside the
    /// frame rectangle, edges included.
    /// </summary>
    static bool gc_ecran(float x, float z, ref float sx, ref float sy) {
        float v = gc_vue(), vh = gc_vueh();
        sx = gx0 + (gc_x + v / 2 - x) / v * gcote;
        sy = gyi + (gc_z + vh / 2 - z) / vh * gh;
        return sx >= gx0 && sx <= gx0 + gcote && sy >= gyi && sy <= gyi + gh;
    }
    /// <summary>
    /// Clamps the view centre so the visible window stays inside the `VX`/`VZ`/`VE`/`VH` rectangle.
    /// At zoom 1 both bounds meet, pinning the view; at zoom 2 with `VE` 1640, `gc_x` may range
    /// from `VX` + 410 to `VX` + 1230.
    /// </summary>
    static void gc_borner() {
        float v = gc_vue(), vh = gc_vueh();
        gc_x = J.clampf(gc_x, VX + v / 2, VX + VE - v / 2);
        gc_z = J.clampf(gc_z, VZ + vh / 2, VZ + VH - vh / 2);
    }
    /// <summary>
    /// Records `nom` as the hover text when the mouse is within 14 px and closer than any marker
    /// noted so far this frame.
    /// </summary>
    static void gc_noter_survol(float sx, float sy, string nom) {
        float d = J.sqrtf_((J.plat.souris_x - sx) * (J.plat.souris_x - sx) + (J.plat.souris_y - sy) * (J.plat.souris_y - sy));
        if (d < 14.0f * E && d < gc_survol_d) { gc_survol_d = d; gc_survol = nom; }
    }
    static void gc_point(float x, float z, float t, Coul4 c, string nom) {
        float sx = 0, sy = 0;
        if (!gc_ecran(x, z, ref sx, ref sy)) return;
        J.ui_rect(sx - t / 2 - E, sy - t / 2 - E, t + 2 * E, t + 2 * E, J.C4(0, 0, 0, 0.85f));
        J.ui_rect(sx - t / 2, sy - t / 2, t, t, c);
        if (nom != null) gc_noter_survol(sx, sy, nom);
    }
    static void gc_texte(float x, float z, string t, float taille, Coul4 c, float dy) {
        float sx = 0, sy = 0;
        if (!gc_ecran(x, z, ref sx, ref sy)) return;
        J.ui_texte_centre(sx + 1.5f * E, sy + dy + 1.5f * E, t, taille, J.C4(0, 0, 0, 0.8f), 1);
        J.ui_texte_centre(sx, sy + dy, t, taille, c, 1);
    }
    /// <summary>
    /// Draws a checkbox with a 200 × 24 px hit area and returns its new value. A click inside it
    /// flips the value, consumes the click and plays interface sound 8.
    /// </summary>
    static bool gc_case(float x, float y, string t, bool v) {
        bool survol = J.plat.souris_x >= x && J.plat.souris_x < x + 200.0f * E && J.plat.souris_y >= y && J.plat.souris_y < y + 24.0f * E;
        J.ui_cadre(x, y + 3.0f * E, 18.0f * E, 18.0f * E, J.C4(0.05f, 0.05f, 0.04f, 1.0f), survol ? J.C4(1.0f, 0.92f, 0.6f, 1.0f) : J.C4(0.83f, 0.68f, 0.24f, 0.8f), J.maxf(1.0f, E));
        if (v) J.ui_rect(x + 4.0f * E, y + 7.0f * E, 10.0f * E, 10.0f * E, J.OR_);
        J.ui_texte(x + 26.0f * E, y + 2.0f * E, t, 15.0f * E, J.PARCHEMIN, 0);
        if (survol && J.plat.bouton_clic[0]) {
            J.plat.bouton_clic[0] = false;
            C_son.son_interface(8, 0.5f);
            return !v;
        }
        return v;
    }

    /// <summary>
    /// Large-map pass, called every frame and returning at once when the map is closed. It lays out
    /// the frame, handles closing, zone selection, zoom and drag in that order, clamps the view,
    /// and draws the terrain. It then draws overview frames or zone markers, quest objectives and
    /// the quest list, other players, the player arrow, the option panel, and finally the hover
    /// tooltip on top.
    /// </summary>
    public static void grande_carte_dessiner() {
        if (!grande_carte_ouverte) return;
        if (J.touche_appuyee(1)) { grande_carte_basculer(); return; }
        E = J.plat.hauteur / 1080f;
        float L = J.plat.largeur, H = J.plat.hauteur;
        // The map square takes the screen height minus 150 px, or the width minus 420 px when that
        // is smaller, leaving room for the 290 px right-hand panel.
        gcote = J.minf(H - 150.0f * E, L - 420.0f * E);
        float panneau = 290.0f * E;
        float fw = gcote + panneau + 60.0f * E, fh = gcote + 90.0f * E;
        float fx = (L - fw) / 2, fy = (H - fh) / 2 - 20.0f * E;
        gx0 = fx + 24.0f * E; gy0 = fy + 66.0f * E;
        // In an instance the window is reset every frame to the whole instance and the world
        // overview is forced off, so the zone-picking and right-click branches below never run
        // there.
        if (C_instance.en_instance) {
            C_instance.instance_carte(ref OX, ref OZ, ref ETENDUE);
            VX = OX; VZ = OZ; VE = VH = ETENDUE;
            gc_monde = false;
        }
        gh = gcote * VH / VE; gyi = gy0 + (gcote - gh) / 2;
        J.ui_rect(0, 0, L, H, J.C4(0.02f, 0.03f, 0.02f, 0.45f));
        J.ui_cadre(fx, fy, fw, fh, J.C4(0.07f, 0.06f, 0.05f, 0.96f), J.C4(0.83f, 0.68f, 0.24f, 0.75f), J.maxf(1.0f, 2.0f * E));
        string titre = C_instance.en_instance ? (C_instance.instance_courante != 0 ? "Le Sanctuaire englouti" : "Les catacombes du Val sans Retour")
            : gc_monde ? "Les terres du royaume" : NOMS_ZONES[gc_zone];
        J.ui_texte(gx0, fy + 14.0f * E, titre, 30.0f * E, J.OR_, 1);

        // Le bouton de fermeture, en haut à droite.
        float bx = fx + fw - 40.0f * E, by = fy + 12.0f * E;
        bool sur_fermer = J.plat.souris_x >= bx && J.plat.souris_x < bx + 28.0f * E && J.plat.souris_y >= by && J.plat.souris_y < by + 28.0f * E;
        J.ui_cadre(bx, by, 28.0f * E, 28.0f * E, sur_fermer ? J.C4(0.45f, 0.12f, 0.08f, 1.0f) : J.C4(0.25f, 0.08f, 0.06f, 1.0f), J.OR_, J.maxf(1.0f, E));
        J.ui_texte_centre(bx + 14.0f * E, by + 3.0f * E, "×", 20.0f * E, J.PARCHEMIN, 0);
        // The close button toggles the map and returns before any map input or drawing for this
        // frame.
        if (sur_fermer && J.plat.bouton_clic[0]) { grande_carte_basculer(); return; }

        bool dedans = J.plat.souris_x >= gx0 && J.plat.souris_x < gx0 + gcote && J.plat.souris_y >= gyi && J.plat.souris_y < gyi + gh;
        int zone_survol = -1;
        if (gc_monde && dedans) {
            float v = gc_vue(), vh = gc_vueh();
            // Inverse of `gc_ecran`: the world point under the mouse. The zone is picked when that
            // point lies within 810 m of x 0 and inside a band's half-open z range, so at most one
            // zone matches.
            float mx = gc_x + v / 2 - (J.plat.souris_x - gx0) / gcote * v;
            float mz = gc_z + vh / 2 - (J.plat.souris_y - gyi) / gh * vh;
            for (int z = 0; z < NB_ZONES; z++)
                if (J.absf(mx) <= 810.0f && mz >= zone_sud(z) && mz < zone_nord(z)) zone_survol = z;
            // Clicking a hovered zone consumes the click, switches to that zone's view and clears
            // the highlight so the overview frames are not drawn with a stale choice.
            if (zone_survol >= 0 && J.plat.bouton_clic[0]) {
                J.plat.bouton_clic[0] = false;
                gc_monde = false; gc_zone = zone_survol;
                gc_cadrer();
                C_son.son_interface(8, 0.6f);
                zone_survol = -1;
            }
        } else if (!C_instance.en_instance && dedans && J.plat.bouton_clic[1]) {
            J.plat.bouton_clic[1] = false;
            gc_monde = true;
            gc_cadrer();
            C_son.son_interface(8, 0.6f);
        }
        // The wheel is discarded in the overview so it cannot zoom there.
        if (gc_monde) J.plat.molette = 0;

        // Zoom à la molette, autour du point sous la souris.
        if (dedans && J.plat.molette != 0) {
            float v = gc_vue(), vh = gc_vueh();
            float mx = gc_x + v / 2 - (J.plat.souris_x - gx0) / gcote * v;
            float mz = gc_z + vh / 2 - (J.plat.souris_y - gyi) / gh * vh;
            // Each wheel event multiplies or divides the zoom by 1.35, whatever the wheel amount,
            // clamped to 1–6.
            float zoom = J.clampf(gc_zoom * (J.plat.molette > 0 ? 1.35f : 1.0f / 1.35f), 1.0f, 6.0f);
            float nv = VE / zoom, nvh = VH / zoom;
            // Chooses the new centre so the world point under the mouse stays under it. If f is
            // the mouse fraction across the frame, `gc_ecran` gives `gx0 + f * gcote` again. With
            // the mouse at the centre (f = 0.5), the centre stays unchanged.
            gc_x = mx + ((J.plat.souris_x - gx0) / gcote - 0.5f) * nv;
            gc_z = mz + ((J.plat.souris_y - gyi) / gh - 0.5f) * nvh;
            gc_zoom = zoom;
            J.plat.molette = 0;
        }
        // Glissement de la carte au bouton gauche.
        if (dedans && !gc_monde && J.plat.bouton_clic[0]) {
            gc_glisse = 1;
            gc_px = J.plat.souris_x; gc_py = J.plat.souris_y;
            gc_x0 = gc_x; gc_z0 = gc_z;
        }
        // While the button is held, the centre moves by the mouse offset converted to metres.
        // Because larger x goes left, the map content follows the cursor.
        if (gc_glisse != 0 && J.plat.bouton[0]) {
            float v = gc_vue(), vh = gc_vueh();
            gc_x = gc_x0 + (J.plat.souris_x - gc_px) / gcote * v;
            gc_z = gc_z0 + (J.plat.souris_y - gc_py) / gh * vh;
        }
        // Releasing the button ends the drag; clamping runs after every zoom or drag change.
        if (!J.plat.bouton[0]) gc_glisse = 0;
        gc_borner();

        float vue = gc_vue(), vueh = gc_vueh();
        // Texture coordinates of the visible window. The left edge is the larger x (`u0`) and the
        // top is the larger z (`w1`), given in the same corner order as the minimap's.
        float u0 = (gc_x + vue / 2 - OX) / ETENDUE, u1 = (gc_x - vue / 2 - OX) / ETENDUE;
        float w0 = (gc_z - vueh / 2 - OZ) / ETENDUE, w1 = (gc_z + vueh / 2 - OZ) / ETENDUE;
        float[] coins = { u0, w1, u1, w1, u1, w0, u0, w0 };
        J.ui_cadre(gx0 - 3.0f * E, gyi - 3.0f * E, gcote + 6.0f * E, gh + 6.0f * E, J.C4(0.05f, 0.07f, 0.06f, 1.0f), J.C4(0.83f, 0.68f, 0.24f, 0.7f), J.maxf(1.0f, 2.0f * E));
        J.ui_carte(gx0, gyi, gcote, gh, coins);
        // Hover search reset; every marker drawn after this may claim the tooltip.
        gc_survol = null; gc_survol_d = 1e9f;
        float temps = (float)J.temps_jeu;
        // Marker sizes grow with the square root of the zoom, so at zoom 4 they are twice as
        // large, not four times.
        float echelle = J.sqrtf_(gc_zoom);

        // Vue d'ensemble : chaque zone encadrée, avec son nom et ses niveaux.
        if (gc_monde) {
            // Each zone is drawn as a translucent fill and four border strips between its screen
            // corners. The hovered zone gets a gold fill and a 4 px border. When a zone is
            // hovered, the others are darkened more (alpha 0.38 rather than 0.12).
            for (int z = 0; z < NB_ZONES; z++) {
                float ax = 0, ay = 0, bxz = 0, byz = 0, mx = 0, my = 0;
                gc_ecran(810.0f, zone_nord(z), ref ax, ref ay);
                gc_ecran(-810.0f, zone_sud(z), ref bxz, ref byz);
                v3 cz = centre_zone(z);
                gc_ecran(cz.x, cz.z, ref mx, ref my);
                bool choisie = z == zone_survol;
                J.ui_rect(ax, ay, bxz - ax, byz - ay, choisie ? J.C4(1.0f, 0.9f, 0.55f, 0.16f) : J.C4(0, 0, 0, zone_survol >= 0 ? 0.38f : 0.12f));
                float ep = (choisie ? 4 : 2) * E;
                Coul4 bord = choisie ? J.C4(1.0f, 0.82f, 0.25f, 1.0f) : J.C4(0.9f, 0.85f, 0.7f, 0.55f);
                J.ui_rect(ax, ay, bxz - ax, ep, bord);
                J.ui_rect(ax, byz - ep, bxz - ax, ep, bord);
                J.ui_rect(ax, ay, ep, byz - ay, bord);
                J.ui_rect(bxz - ep, ay, ep, byz - ay, bord);
                J.ui_texte_centre(mx + 2.0f * E, my - 22.0f * E + 2.0f * E, NOMS_ZONES[z], 26.0f * E, J.C4(0, 0, 0, 0.85f), 1);
                J.ui_texte_centre(mx, my - 22.0f * E, NOMS_ZONES[z], 26.0f * E, choisie ? J.C4(1.0f, 0.88f, 0.4f, 1.0f) : J.PARCHEMIN, 1);
                J.ui_texte_centre(mx, my + 10.0f * E, NIVEAUX_ZONES[z], 17.0f * E, choisie ? J.C4(1.0f, 0.88f, 0.4f, 1.0f) : J.PARCHEMIN_PALE, 1);
            }
        }

        // Zone markers are drawn only outside instances and outside the overview, each group gated
        // by its checkbox; the checkboxes are drawn later, so a toggle shows from the next frame.
        if (!C_instance.en_instance && !gc_monde) {
            if (gc_recolte) {
                int nb = C_metiers.metiers_points(GRANDE_CARTE_DESSINER_pp, GRANDE_CARTE_DESSINER_so, 96);
                for (int i = 0; i < nb; i++)
                    gc_point(GRANDE_CARTE_DESSINER_pp[i].x, GRANDE_CARTE_DESSINER_pp[i].z, 5.0f * E * echelle,
                        GRANDE_CARTE_DESSINER_so[i] != 0 ? J.C4(0.95f, 0.6f, 0.3f, 1.0f) : J.C4(0.55f, 1.0f, 0.5f, 1.0f),
                        GRANDE_CARTE_DESSINER_so[i] != 0 ? "Filon de minerai" : "Plante à cueillir");
            }
            if (gc_lieux) {
                for (int i = 0; i < GRANDE_CARTE_DESSINER_LIEUX.GetLength(0); i++)
                    gc_texte(GRANDE_CARTE_DESSINER_LIEUX[i].Item1, GRANDE_CARTE_DESSINER_LIEUX[i].Item2, GRANDE_CARTE_DESSINER_LIEUX[i].Item3, 17.0f * E, J.C4(0.95f, 0.88f, 0.7f, 1.0f), -10.0f * E);
                gc_point(48.0f, 328.0f, 10.0f * E, J.C4(0.75f, 0.3f, 0.95f, 1.0f), "Entrée des catacombes (niveau 10)");
                gc_texte(48.0f, 328.0f, "Catacombes", 15.0f * E, J.C4(0.85f, 0.65f, 1.0f, 1.0f), 8.0f * E);
                gc_point(64.0f, 52.0f, 8.0f * E, J.C4(0.85f, 0.85f, 0.9f, 1.0f), "Excalibur, plantée dans le roc");
                // The district labels are placed at points returned by `C_ville.ville_point`
                // rather than at raw coordinates.
                v3 pv = C_ville.ville_point(-76.0f, -70.0f);
                gc_texte(pv.x, pv.z, "Artisans", 13.0f * E, J.C4(0.95f, 0.85f, 0.55f, 1.0f), 0);
                pv = C_ville.ville_point(-40.0f, 0.0f);
                gc_texte(pv.x, pv.z, "Marché", 13.0f * E, J.C4(0.95f, 0.85f, 0.55f, 1.0f), 0);
                pv = C_ville.ville_point(68.0f, 0.0f);
                gc_texte(pv.x, pv.z, "Château", 13.0f * E, J.C4(0.95f, 0.85f, 0.55f, 1.0f), 0);
                gc_point(-20.0f, -995.0f, 10.0f * E, J.C4(0.35f, 0.95f, 0.45f, 1.0f), "La Chapelle Verte (niveau 16)");
                gc_texte(-20.0f, -995.0f, "Chapelle Verte", 15.0f * E, J.C4(0.55f, 1.0f, 0.6f, 1.0f), 8.0f * E);
                for (int i = 0; i < GRANDE_CARTE_DESSINER_REGIONS.Length; i++)
                    gc_texte(GRANDE_CARTE_DESSINER_REGIONS[i].Item1, GRANDE_CARTE_DESSINER_REGIONS[i].Item2, GRANDE_CARTE_DESSINER_REGIONS[i].Item3, 13.0f * E, J.C4(0.95f, 0.88f, 0.65f, 1.0f), 0);
                gc_point(0.0f, -1930.0f, 10.0f * E, J.C4(0.6f, 0.3f, 1.0f, 1.0f), "Entrée du Sanctuaire englouti (niveau 27)");
                gc_texte(0.0f, -1930.0f, "Sanctuaire", 15.0f * E, J.C4(0.8f, 0.65f, 1.0f, 1.0f), 8.0f * E);
            }
            if (gc_pnj) {
                v3 pn = C_pnj.pnj_position(), pr = C_marchand.marchand_position(), pd = C_dame.dame_position();
                gc_point(pr.x, pr.z, 9.0f * E, J.C4(0.95f, 0.75f, 0.3f, 1.0f), "Marchand  ·  enclume de forge à côté");
                for (int i = 1; i < C_marchand.marchand_nombre(); i++)
                    if (C_marchand.marchand_a_modele(i)) { v3 ps = C_marchand.marchand_position_n(i); gc_point(ps.x, ps.z, 9.0f * E, J.C4(0.95f, 0.75f, 0.3f, 1.0f), "Marchand  ·  la vieille tour"); }
                gc_point(pn.x, pn.z, 9.0f * E, J.C4(0.3f, 0.5f, 1.0f, 1.0f), C_pnj.pnj_nom());
                gc_point(pd.x, pd.z, 9.0f * E, J.C4(0.6f, 0.9f, 1.0f, 1.0f), "Viviane, la Dame du Lac");
                for (int i = 0; i < 6; i++) {
                    // The second output of `ville_atelier` is written into `J.poubelle` and not
                    // used; workshop `i` is named from `NOMS_METIERS[i]`.
                    v3 pa = C_ville.ville_atelier(i, ref J.poubelle);
                    gc_point(pa.x, pa.z, 7.0f * E, J.C4(0.55f, 0.95f, 0.55f, 1.0f), J.fmt("Atelier : %s", new object[] { C_metiers.NOMS_METIERS[i] }));
                }
                if (C_pnj.pnj_a_quete()) gc_texte(pn.x, pn.z, "!", 26.0f * E, J.C4(1.0f, 0.85f, 0.15f, 1.0f), -30.0f * E);
                if (C_dame.dame_a_quete()) gc_texte(pd.x, pd.z, "!", 26.0f * E, J.C4(1.0f, 0.85f, 0.15f, 1.0f), -30.0f * E);
                for (int i = 0; i < C_donneurs.donneurs_nombre(); i++) {
                    v3 pdx = C_donneurs.donneur_position(i);
                    gc_point(pdx.x, pdx.z, 9.0f * E, J.C4(0.4f, 0.85f, 0.45f, 1.0f), C_donneurs.donneur_nom(i));
                    if (C_donneurs.donneur_a_quete(i)) gc_texte(pdx.x, pdx.z, "!", 26.0f * E, J.C4(1.0f, 0.85f, 0.15f, 1.0f), -30.0f * E);
                }
                for (int i = 0; i < C_liens.liens_nombre(); i++) {
                    v3 pl = C_liens.lien_position(i);
                    // The current stone is named "(choisie)" and drawn gold, the others blue; the
                    // label is stored in the ring buffer before being passed as hover text.
                    GRANDE_CARTE_DESSINER_noms[i & 31] = J.fmt(i == C_liens.lien_actuel() ? "Pierre de lien (choisie)  ·  %s" : "Pierre de lien  ·  %s", new object[] { C_liens.lien_nom(i) });
                    gc_point(pl.x, pl.z, 8.0f * E, i == C_liens.lien_actuel() ? J.C4(1.0f, 0.8f, 0.3f, 1.0f) : J.C4(0.55f, 0.75f, 1.0f, 1.0f), GRANDE_CARTE_DESSINER_noms[i & 31]);
                }
            }
        }

        // Les quêtes suivies : leur objectif sur la carte, et la liste à droite.
        float ly = gy0 + 236.0f * E;
        int nb_quetes = 0;
        // Scans 54 tracked-quest slots, skipping empty or hidden ones. `nb_quetes` counts every
        // visible quest even though only the first six are listed, and that count picks the panel
        // heading.
        for (int i = 0; i < 54; i++) {
            SuiviQuete q = C_hud.hud_suivi(i);
            // Objective markers are drawn in both zone view and overview when the option is on,
            // but never in an instance.
            if (!(q && q.visible)) continue;
            if (gc_quetes && !C_instance.en_instance) {
                float sx = 0, sy = 0;
                if (gc_ecran(q.ou.x, q.ou.z, ref sx, ref sy)) {
                    // The ring's radius pulses between 7 and 13 px (10 ± 3 at four radians per
                    // second of game time), scaled by `echelle`; "?" marks a completed quest and
                    // "!" one in progress.
                    float r = (10.0f + 3.0f * J.sinf_(temps * 4.0f)) * E * echelle;
                    J.ui_cadre(sx - r, sy - r, 2 * r, 2 * r, J.C4(0, 0, 0, 0), J.C4(1.0f, 0.8f, 0.2f, 0.95f), J.maxf(1.0f, 2.5f * E));
                    J.ui_texte_centre(sx, sy - 13.0f * E, q.accompli ? "?" : "!", 22.0f * E, J.C4(1.0f, 0.85f, 0.2f, 1.0f), 1);
                    gc_noter_survol(sx, sy, q.titre);
                }
            }
            // Each listed title is drawn as a wrapped paragraph. The next line starts below its
            // measured height plus 8 px, beginning at 236 px under the panel top, just below the
            // heading at 204.
            if (nb_quetes < 6) {
                J.ui_paragraphe(gx0 + gcote + 26.0f * E, ly, panneau - 20.0f * E, J.fmt("%s %s", new object[] { q.accompli ? "?" : "!", q.titre }), 15.0f * E, q.accompli ? J.C4(0.6f, 0.9f, 0.5f, 1.0f) : J.PARCHEMIN, 0, 1.2f);
                ly += J.ui_mesure_paragraphe(panneau - 20.0f * E, J.fmt("%s %s", new object[] { q.accompli ? "?" : "!", q.titre }), 15.0f * E, 0, 1.2f) + 8.0f * E;
            }
            nb_quetes++;
        }

        // Other players are drawn in every mode, including the overview and instances, with no
        // seen-cell filter.
        for (int j = 0; j < C_reseau.reseau_nb_distants(); j++) {
            v3 pos = default(v3);
            if (C_reseau.reseau_distant(j, ref pos)) gc_point(pos.x, pos.z, 8.0f * E, J.C4(0.35f, 0.65f, 1.0f, 1.0f), "Un autre joueur");
        }

        // Le joueur : une flèche sombre, puis la même en jaune par-dessus.
        float jx = 0, jy = 0;
        if (gc_ecran(J.archer.pos.x, J.archer.pos.z, ref jx, ref jy)) {
            float cap = J.archer.cap;
            float cch = J.cosf_(cap), sch = J.sinf_(cap);
            // Pass 0 draws 7 px dark squares and pass 1 draws 4 px yellow squares over them, which
            // outlines the arrow. Its 14 steps trace the shaft from -14 to 6 and wings from (±9,
            // 10) to the tip at (0, -14), rotated by the player's heading and not scaled by zoom.
            for (int passe = 0; passe < 2; passe++) {
                for (int i = 0; i < 14; i++) {
                    float t = i / 13.0f;
                    float[] colm = { 0.0f, -9.0f + 9.0f * t, 9.0f - 9.0f * t };
                    float[] colf = { -14.0f + 20.0f * t, 10.0f - 24.0f * t, 10.0f - 24.0f * t };
                    for (int col = 0; col < 3; col++) {
                        float mxm = colm[col] * E, mzm = colf[col] * E;
                        float rx = mxm * cch + mzm * sch, rz = -mxm * sch + mzm * cch;
                        float tp = passe != 0 ? 4.0f * E : 7.0f * E;
                        J.ui_rect(jx + rx - tp / 2, jy + rz - tp / 2, tp, tp, passe != 0 ? J.C4(1.0f, 0.95f, 0.45f, 1.0f) : J.C4(0.05f, 0.04f, 0.02f, 0.9f));
                    }
                }
            }
            gc_noter_survol(jx, jy, "Vous");
        }

        // Le panneau de droite : les choix d'affichage, les quêtes, l'aide.
        float px = gx0 + gcote + 26.0f * E, py = gy0;
        J.ui_texte(px, py, "Afficher", 19.0f * E, J.OR_, 1);
        py += 32.0f * E;
        // The returned value replaces the option, so a click here changes it for the next frame's
        // markers.
        gc_lieux = gc_case(px, py, "Lieux", gc_lieux);
        py += 30.0f * E;
        gc_pnj = gc_case(px, py, "Personnages", gc_pnj);
        py += 30.0f * E;
        gc_quetes = gc_case(px, py, "Objectifs de quête", gc_quetes);
        py += 30.0f * E;
        gc_recolte = gc_case(px, py, "Plantes et filons", gc_recolte);
        // The heading sits at a fixed 204 px below the panel top, under the four checkboxes at 32,
        // 62, 92 and 122 px.
        J.ui_texte(px, gy0 + 204.0f * E, nb_quetes != 0 ? "Quêtes en cours" : "Aucune quête en cours", 17.0f * E, J.OR_, 1);
        J.ui_paragraphe(px, gy0 + gcote - 86.0f * E, panneau - 20.0f * E,
            C_instance.en_instance ? "Molette : zoom  ·  glisser : déplacer la carte  ·  M ou Échap : fermer"
            : gc_monde ? "Survolez une zone, clic gauche pour l'afficher  ·  M ou Échap : fermer"
            : "Molette : zoom  ·  glisser : déplacer la carte  ·  clic droit : toutes les zones  ·  M ou Échap : fermer",
            13.0f * E, J.PARCHEMIN_PALE, 0, 1.25f);

        // The tooltip is drawn last so it covers everything. It appears 16 px right of the cursor
        // but is pulled left when it would pass 30 px from the screen's right edge.
        if (gc_survol != null) {
            float tw = J.ui_mesure(gc_survol, 15.0f * E, 0);
            float bxs = J.minf(J.plat.souris_x + 16.0f * E, L - tw - 30.0f * E);
            float bys = J.plat.souris_y + 12.0f * E;
            J.ui_cadre(bxs, bys, tw + 18.0f * E, 26.0f * E, J.C4(0.04f, 0.05f, 0.08f, 0.96f), J.C4(0.6f, 0.6f, 0.65f, 0.8f), J.maxf(1.0f, E));
            J.ui_texte(bxs + 9.0f * E, bys + 4.0f * E, gc_survol, 15.0f * E, J.PARCHEMIN, 0);
        }
    }
}
