/*
 * Drives scripted test runs of the game one frame at a time. test_entrees reads the SCENARIO
 * environment variable (default "base") and uses the private frame counter image to decide what to
 * do on each call: it injects key presses, clicks and cursor positions into J.plat, moves the
 * archer and creatures, and prints measurements to standard error. test_apres_image receives the
 * frame number, writes PPM captures for the frames listed in CAPTURES, and sets J.plat.quitter
 * once FIN (default 30) is reached. test_camera can override the scene camera from VOL, CAMABS or
 * CAMERA. The static fields hold creatures and snapshots that one frame of a scenario picks and a
 * later frame reads again.
 */
using System;

/// Scénarios de test : entrées simulées image par image, mesures écrites sur
/// la sortie d'erreur, captures aux images choisies et caméra de prise de vue.
public static class C_test {
    /// <summary>
    /// Frame counter shared by all scripted steps. test_entrees copies it into i at the start of
    /// each call and increments it at the end, or just before the early returns of the creation,
    /// fiche, liste and nouveau scenarios. A step written as i == 6 therefore fires on the seventh
    /// counted call.
    /// </summary>
    private static int image;
    /// <summary>
    /// Name read from SCENARIO on each test_entrees call. test_apres_image reuses it to name
    /// capture files, so a capture carries the value read by the latest test_entrees call.
    /// </summary>
    private static string scenario;
    /// <summary>
    /// Creatures that a scenario picks or spawns at one frame and acts on at later frames. Each
    /// keeps its reference between calls. The null checks before later steps, such as
    /// gobelin_bourse != null from frame 9, make those steps wait until the picking frame has found
    /// a creature.
    /// </summary>
    private static Ennemi gobelin_bourse;
    private static Ennemi boss_accolon;
    private static Ennemi gobelin_cible;
    private static Ennemi test_entrees_chef;
    private static Ennemi cible_photo;
    private static Ennemi chevalier_vert;
    private static Ennemi gobelin_mannequin;
    /// <summary>
    /// Health snapshots used to print differences. test_entrees_pv0 holds the guerrier dummy's
    /// health before a series of blows and is taken again after each print. test_entrees_pv_a holds
    /// the archer's health at the start of each 60-frame shield window.
    /// </summary>
    private static float test_entrees_pv0;
    private static float test_entrees_pv_a;
    private static Ennemi loup_charge;
    private static Ennemi sanglier_a_depecer;
    private static Ennemi squelette_poursuivant;
    /// <summary>
    /// Distance from the pursuing skeleton to the archer when the poursuite scenario places them at
    /// frame 10; it is only printed.
    /// </summary>
    private static float test_entrees_d0;
    private static Ennemi brehus_porte;
    private static Ennemi brehus_combat;
    /// <summary>
    /// Number of test_camera calls made while VOL is given. The post-increment in the interpolation
    /// uses it as the flight's time axis, independent of the image counter.
    /// </summary>
    private static int test_camera_nv;

    /// Simule les entrées clavier/souris du scénario courant pour l'image en cours.
    public static void test_entrees() {
        // ?? replaces only a null result, so without SCENARIO the base scenario runs: a steady
        // mouse turn of 6 per frame from frame 6 to frame 39.
        scenario = (string)J.getenv("SCENARIO") ?? "base";
        int i = image;
        // Inputs are rebuilt from scratch on every call: the key array goes through J.raz and both
        // held mouse buttons are cleared. A key or button set by a scenario therefore lasts one
        // frame unless a later frame sets it again, which is what the frame ranges with
        // touche[...] = true do.
        J.raz(J.plat.touche);
        J.plat.bouton[0] = J.plat.bouton[1] = false;
        // Frame 2 applies the set-up shared by all scenarios before any scenario-specific step:
        // appearance, portrait, leaving the character list or creation screen, then class and
        // equipment overrides.
        if (i == 2) {
            var ap = (string)J.getenv("APPARENCE");
            if (ap != null) {
                var a = C_archer.apparence.Clone();
                // APPARENCE carries six comma-separated integers in the order femme, peau, yeux,
                // cheveux, longueur, barbe; for example 1,2,0,3,1,0 sets femme to 1 and cheveux to
                // 3. They are written into a clone, and the clone is stored back before
                // archer_appliquer_apparence runs.
                J.sscanf(ap, "%d,%d,%d,%d,%d,%d", ref a.femme, ref a.peau, ref a.yeux, ref a.cheveux, ref a.longueur, ref a.barbe);
                C_archer.apparence = a;
                C_archer.archer_appliquer_apparence();
            }
            if (J.getenv("PORTRAIT")) {
                C_creation.test_creation_portrait(true);
            }
            // creation, liste and nouveau exercise the character list and creation screen
            // themselves, so only the other scenarios are taken past those screens into the game
            // here.
            bool pasListe = J.streq(scenario, "creation") || J.streq(scenario, "liste") || J.streq(scenario, "nouveau");
            if (!pasListe && C_personnages.liste_ouverte) {
                C_personnages.test_personnages_entrer();
            }
            if (!pasListe && C_creation.creation_ouverte) {
                C_creation.creation_fermer();
                // When creation is closed here without a chosen slot (perso_courant below 0), slot
                // 0 is used and the character is named Testeur.
                if (C_personnages.perso_courant < 0) { C_personnages.perso_courant = 0; }
                J.archer.nom = J.tronquer("Testeur", 999);
            }
            if (!pasListe && J.getenv("CLASSE")) {
                // CLASSE replaces the class. Equipment is recomputed before health is refilled, so
                // pv comes from the pv_max of the new class rather than the old one.
                J.archer.classe = J.atoi((string)J.getenv("CLASSE"));
                C_archer.archer_maj_equipement();
                J.archer.pv = J.archer.pv_max;
            }
            // EQUIPER is a comma-separated list of slot:item pairs; 3:19,0:23 puts item 19 in slot
            // 3 and item 23 in slot 0. A pair that does not parse as two integers, or that names a
            // slot outside 0 to 11, is skipped. The loop steps past each comma until strchr finds
            // none.
            var eq = (string)J.getenv("EQUIPER");
            while (!string.IsNullOrEmpty(eq)) {
                int emp = 0, eob = 0;
                if (J.sscanf(eq, "%d:%d", ref emp, ref eob) == 2 && emp >= 0 && emp < 12) {
                    C_objets.equipement[emp] = eob;
                }
                eq = J.strchr(eq, ','); if (eq != null) { eq = eq.Substring(1); }
            }
            // Runs even when EQUIPER is absent, so stats at frame 2 reflect any appearance, class
            // or equipment change made just above.
            C_archer.archer_maj_equipement();
        }
        // Clicks a fixed screen point on the creation screen at frame 10 and prints the resulting
        // femme value two frames later. Returning here skips the generic frame-3 click and every
        // other scenario block.
        if (J.streq(scenario, "creation")) {
            if (i == 10) {
                J.plat.souris_x = 497; J.plat.souris_y = 283;
                J.plat.bouton[0] = true; J.plat.bouton_clic[0] = true;
            }
            if (i == 12) { J.fprintf(J.stderr, "après clic : femme %d\n", C_archer.apparence.femme); }
            image++; return;
        }
        // Sweeps monde_eau over a grid and reports water points lying more than 48 from (−96,
        // −76). Only the first 60 such points are printed, with their ground height; the rest are
        // just counted. The process exits at frame 3, before any click.
        if (J.streq(scenario, "eau") && i == 3) {
            int eau = 0, horsLac = 0;
            // A step of 4 from −1600 to 420 in z and from −1000 to 1000 in x gives 506 rows of 501
            // samples, so 253 506 tests run in one frame.
            for (float z = -1600; z <= 420; z += 4f) {
                for (float x = -1000; x <= 1000; x += 4f) {
                    if (C_monde.monde_eau(x, z)) {
                        eau++;
                        if (J.dist2d(x, z, -96f, -76f) > 48f) {
                            if (horsLac < 60) { J.fprintf(J.stderr, "sous l'eau hors du lac : %.0f %.0f (h %.2f)\n", x, z, C_monde.hauteur(x, z)); }
                            horsLac++;
                        }
                    }
                }
            }
            J.fprintf(J.stderr, "eau : %d points, dont %d hors du lac (LAC %.0f %.0f r %.0f)\n", eau, horsLac, -96f, -76f, 44f);
            J.exit(0);
        }
        // Generic left click at frame 3. Every scenario reaches it except creation, which returned
        // above, and eau, which exits at that frame.
        if (i == 3) {
            J.plat.bouton[0] = true;
            J.plat.bouton_clic[0] = true;
        }
        // Frame 6 takes the first living species-1 creature, places it at (0.8, 1.6) from the
        // archer, kills it and aims the camera at it. Frame 10 presses key 18. Frames 9, 12 and 18
        // print whether a corpse is near, whether the loot window is open and, after the take-all
        // click, the bag, purse and loot state.
        if (J.streq(scenario, "butin")) {
            if (i == 6) {
                for (int k = 0; k < J.MAX_ENNEMIS; k++) {
                    if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].espece == 1) {
                        var g = J.ennemis[k]; g.pos = J.add3(J.archer.pos, J.V3(0.8f, 0f, 1.6f));
                        g.pos.y = C_monde.hauteur(g.pos.x, g.pos.z);
                        C_ennemis.ennemi_blesser(g, 10000f);
                        C_objets.butin_generer(g);
                        // The loot from butin_generer is overwritten right after, so the printed
                        // bag and purse depend only on these two items and the 9 deniers.
                        g.nb_butin = 2; g.butin[0] = 19; g.butin[1] = 25;
                        g.deniers = 9;
                        J.archer.cam_lacet = 0.3f; J.archer.cam_tangage = 0.35f; J.archer.cam_dist = 4.5f;
                        break;
                    }
                }
            }
            if (i == 9) { J.fprintf(J.stderr, "dépouille proche : %s\n", C_butin.butin_proche() ? "oui" : "non"); }
            if (i == 10) { J.plat.touche[18] = J.plat.frappe[18] = true; }
            if (i == 12) { J.fprintf(J.stderr, "butin ouvert : %d\n", C_butin.butin_ouvert()); }
            // SURVOL hovers one loot slot during frames 13 to 15 only. SURVOL_LONG keeps hovering
            // from frame 13 on and, through the else, also removes the frame-16 click at the
            // position returned for slot −1. The frame-18 line then shows the state without that
            // click.
            if (i >= 13 && i < 16 && J.getenv("SURVOL") && !J.getenv("SURVOL_LONG")) {
                C_butin.test_zone_butin(J.atoi((string)J.getenv("SURVOL")), ref J.plat.souris_x, ref J.plat.souris_y);
            }
            if (J.getenv("SURVOL_LONG") && i >= 13) {
                C_butin.test_zone_butin(J.atoi((string)J.getenv("SURVOL_LONG")), ref J.plat.souris_x, ref J.plat.souris_y);
            } else if (i == 16) {
                C_butin.test_zone_butin(-1, ref J.plat.souris_x, ref J.plat.souris_y);
                J.plat.bouton[0] = true; J.plat.bouton_clic[0] = true;
            }
            if (i == 18) {
                J.fprintf(J.stderr, "après « Tout prendre » : sac %d %d, bourse %d, butin ouvert %d, dépouille à fouiller %s\n", C_objets.sac[0], C_objets.sac[1], J.archer.deniers, C_butin.butin_ouvert(), C_butin.butin_proche() ? "oui" : "non");
            }
        }
        // There are two ways to put the purse under the pointer. bourse moves the dead creature to
        // where the screen-centre ray meets the ground. bourse_souris moves it 5 ahead of the
        // camera and moves the cursor onto its projection. Frame 12 prints whether
        // butin_sous_pointeur sees it.
        if (J.streq(scenario, "bourse") || J.streq(scenario, "bourse_souris")) {
            if (i == 6) {
                for (int k = 0; k < J.MAX_ENNEMIS; k++) {
                    if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].espece == 1) {
                        gobelin_bourse = J.ennemis[k];
                        C_ennemis.ennemi_blesser(gobelin_bourse, 10000f);
                        gobelin_bourse.nb_butin = 1; gobelin_bourse.butin[0] = 13; gobelin_bourse.deniers = 5;
                        break;
                    }
                }
            }
            /* Caméra vue de dessus oblique, pour viser un point du sol. */
            if (i == 6) {
                J.archer.cam_tangage = 0.45f; J.archer.cam_dist = 5f;
            }
            // Repositioning runs on every frame from 9 rather than once, so the corpse follows the
            // camera as it settles.
            if (i >= 9 && gobelin_bourse != null) {
                if (J.streq(scenario, "bourse")) {
                    /* Point visé au centre de l'écran, le long du rayon souris. */
                    v3 o = default; var d = J.rayon_ecran(J.plat.largeur / 2f, J.plat.hauteur / 2f, out o);
                    // Marches from t = 1 to just under 60 in steps of 0.05, which is 1180 samples.
                    // The first sample below the terrain becomes the corpse position; if none is
                    // found, the corpse keeps its old one.
                    for (float t = 1f; t < 60f; t += 0.05f) {
                        var p = J.add3(o, J.mul3(d, t));
                        if (p.y < C_monde.hauteur(p.x, p.z)) { gobelin_bourse.pos = p; break; }
                    }
                } else {
                    // Capture is released first, so the hover test reads the cursor position set
                    // below.
                    if (J.plat.souris_capturee) {
                        J.plat_capturer_souris(false);
                    }
                    gobelin_bourse.pos = J.add3(J.archer.pos, J.V3(J.sinf_(J.archer.cam_lacet) * 5f, 0f, J.cosf_(J.archer.cam_lacet) * 5f));
                    gobelin_bourse.pos.y = C_monde.hauteur(gobelin_bourse.pos.x, gobelin_bourse.pos.z);
                    var e = J.projeter_ecran(J.add3(gobelin_bourse.pos, J.V3(0f, 0.3f, 0f)), out var derr);
                    J.plat.souris_x = (int)e.x; J.plat.souris_y = (int)e.y;
                }
            }
            if (i == 12) { J.fprintf(J.stderr, "bourse visible : %s\n", C_butin.butin_sous_pointeur() ? "oui" : "non"); }
        }
        // Sanctuary timeline. Frame 5 moves a level-30 archer to the staircase and takes the
        // instance prompt. Frame 8 tallies the instance creatures and stores the species-11 one as
        // boss_accolon. Frame 20 isolates the boss, frames 40 to 60 wound and kill it, and frames
        // 70 to 74 leave by the passage.
        if (J.streq(scenario, "sanctuaire")) {
            if (i == 5) {
                C_archer.archer_fixer_niveau(30, 0);
                C_archer.archer_teleporter(J.V3(0f, 0f, -1928.8f), (float)Math.PI);
                // The prompt is queried once with false to print whether it is offered, then
                // called with true to take it.
                J.fprintf(J.stderr, "sanctuaire : invite devant l'escalier %d\n", C_instance.instance_invite(false) ? 1 : 0);
                C_instance.instance_invite(true);
            }
            if (i == 8) {
                var cpt = new int[12, 40];
                int total = 0;
                for (int k = 0; k < J.MAX_ENNEMIS; k++) {
                    // cpt is indexed by species and by level modulo 40; a species-3 creature at
                    // level 42 counts in cpt[3, 2]. The 12 by 40 array expects species 0 to 11.
                    // When several species-11 creatures are found, the last one is kept.
                    if (J.ennemis[k].actif && J.ennemis[k].instance) { total++; cpt[J.ennemis[k].espece, J.ennemis[k].niveau % 40]++;
                        if (J.ennemis[k].espece == 11) { boss_accolon = J.ennemis[k]; }
                    }
                }
                J.fprintf(J.stderr, "sanctuaire : dans l'instance %d (n° %d), %d créatures, lieu « %s »\n",
                    C_instance.en_instance, C_instance.instance_courante, total, C_instance.instance_lieu(J.archer.pos));
                for (int e = 0; e < 12; e++) {
                    for (int nv = 0; nv < 40; nv++) { if (cpt[e, nv] != 0) { J.fprintf(J.stderr, "  espèce %d niv. %d × %d\n", e, nv, cpt[e, nv]); } }
                }
                if (boss_accolon != null) { J.fprintf(J.stderr, "sanctuaire : Accolon niv. %d, %.0f PV\n", boss_accolon.niveau, boss_accolon.pv_max); }
                J.archer.cam_tangage = 0.2f; J.archer.cam_dist = 7f;
            }
            // From frame 8 the archer is refilled every frame, so damage taken in the instance
            // never ends the run.
            if (i >= 8) { J.archer.pv = J.archer.pv_max; }
            if (i >= 9 && J.getenv("PAISIBLE")) {
                for (int k = 0; k < J.MAX_ENNEMIS; k++) {
                    // PAISIBLE sets every living non-boss creature to etat 4 with a 999 minuterie
                    // on every frame from 9. This file applies the same pair wherever creatures
                    // are to stay idle, and reapplying it each frame undoes any change the game
                    // makes in between.
                    if (J.ennemi_vivant(J.ennemis[k]) && !J.est_boss(J.ennemis[k].espece)) { J.ennemis[k].etat = 4; J.ennemis[k].minuterie = 999f; }
                }
            }
            // With SANS_BOSS, the camera yaw and heading are zeroed at frame 20. From then on the
            // method returns here, so none of the boss steps below and no later scenario block
            // runs.
            if (J.getenv("SANS_BOSS") && i >= 20) {
                if (i == 20) { J.archer.cam_lacet = 0f; J.archer.cap = 0f; }
                return;
            }
            // Frame 20 deactivates every other instance creature, then moves the archer in front
            // of the boss with a wider camera for the wake-up check at frame 26.
            if (i == 20 && boss_accolon != null) {
                for (int k = 0; k < J.MAX_ENNEMIS; k++) {
                    if (J.ennemis[k].actif && J.ennemis[k].instance && J.ennemis[k] != boss_accolon) { J.ennemis[k].actif = false; }
                }
                C_archer.archer_teleporter(J.V3(1248f, 0f, 76f), 0f);
                J.archer.cam_tangage = 0.25f; J.archer.cam_dist = 8f;
            }
            if (i == 26 && boss_accolon != null) {
                J.fprintf(J.stderr, "sanctuaire : Accolon état %d (réveillé %d), lieu « %s »\n", boss_accolon.etat, boss_accolon.etat == 6, C_instance.instance_lieu(J.archer.pos));
            }
            // Frame 40 takes 40 % of the boss's maximum health in one blow. Frame 41 then prints
            // the boss phase and the number of living summoned creatures.
            if (i == 40 && boss_accolon != null) { C_ennemis.ennemi_blesser(boss_accolon, boss_accolon.pv_max * 0.40f); }
            if (i == 41 && boss_accolon != null) {
                int adds = 0; for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].invoque) { adds++; } }
                J.fprintf(J.stderr, "sanctuaire : phase %d, noyés appelés %d\n", boss_accolon.phase_boss, adds);
            }
            if (i == 60 && boss_accolon != null) {
                bool ab = C_ennemis.ennemi_blesser(boss_accolon, 1e6f);
                // Credit and loot follow only when ennemi_blesser returns true for this 1e6 blow.
                // The order is quest givers first, then experience from ennemi_xp, then
                // butin_generer, whose items and deniers are printed next.
                if (ab) { C_donneurs.donneurs_ennemi_abattu(boss_accolon); C_archer.archer_gagner_xp(C_ennemis.ennemi_xp(boss_accolon)); C_objets.butin_generer(boss_accolon); }
                J.fprintf(J.stderr, "sanctuaire : Accolon vaincu %d, butin :", ab);
                for (int k = 0; k < boss_accolon.nb_butin; k++) { J.fprintf(J.stderr, " %s ;", C_objets.objet(boss_accolon.butin[k]).nom); }
                J.fprintf(J.stderr, " %d deniers\n", boss_accolon.deniers);
            }
            // Frame 70 moves the archer to the exit passage. Frame 72 prints whether the prompt is
            // offered there, and frame 74 takes it and prints whether the instance was left and
            // the outside zone.
            if (i == 70) { C_archer.archer_teleporter(J.V3(1248f, 0f, 82f), 0f); }
            if (i == 72) { J.fprintf(J.stderr, "sanctuaire : invite du passage %d\n", C_instance.instance_invite(false) ? 1 : 0); }
            if (i == 74) {
                C_instance.instance_invite(true);
                J.fprintf(J.stderr, "sanctuaire : sorti %d, position %.0f %.0f (zone %d)\n", !C_instance.en_instance, J.archer.pos.x, J.archer.pos.z, C_monde.monde_zone(J.archer.pos.x, J.archer.pos.z));
            }
        }
        // LIEU chooses a row of cadres_lieux, from 0 to 10, default 0. Frame 6 frames that place.
        // From frame 7 the archer is refilled and every living creature is held on each frame.
        if (J.streq(scenario, "lieux22")) {
            int pour = J.getenv("LIEU") ? J.atoi((string)J.getenv("LIEU")) : 0;
            if (i == 6) {
                C_archer.archer_fixer_niveau(25, 0);
                // Row pour gives x, z, yaw and camera distance. The yaw serves both as the
                // archer's heading and as the camera yaw, so the camera looks the way the archer
                // faces.
                C_archer.archer_teleporter(J.V3(cadres_lieux[pour, 0], 0f, cadres_lieux[pour, 1]), cadres_lieux[pour, 2]);
                J.archer.cam_lacet = cadres_lieux[pour, 2];
                J.archer.cam_tangage = 0.22f;
                J.archer.cam_dist = cadres_lieux[pour, 3];
            }
            if (i > 6) {
                J.archer.pv = J.archer.pv_max;
                for (int k = 0; k < J.MAX_ENNEMIS; k++) if (J.ennemi_vivant(J.ennemis[k])) { J.ennemis[k].etat = 4; J.ennemis[k].minuterie = 999f; }
            }
        }
        // MAISON picks a house, default 5. Frame 6 gets its entry point and yaw from
        // test_interieur, whose return value is the number of open houses, then removes every
        // creature. The archer then walks forward, and every 30th frame reports which house the
        // archer and the camera are in.
        if (J.streq(scenario, "camelot_maison")) {
            int num = J.getenv("MAISON") ? J.atoi((string)J.getenv("MAISON")) : 5;
            if (i == 6) {
                var pas = default(v3);
                float cx = 0, cy = 0, ch = 0;
                nb_maisons_ouvertes = C_ville.test_interieur(num, ref pas, ref cx, ref cy, ref ch);
                C_archer.archer_teleporter(pas, cx);
                J.archer.cam_lacet = cx;
                J.archer.cam_tangage = 0.30f;
                J.archer.cam_dist = 6.5f;
                J.fprintf(J.stderr, "camelot_maison : %d maisons ouvertes ; maison %d (%.1f × %.1f m)\n", nb_maisons_ouvertes, num, cy, ch);
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { J.ennemis[k].actif = false; }
            }
            // The forward key (game binding 0 through TJ) is held from frame 8 until PAS, default
            // 260, and released otherwise, so the environment sets the walk length.
            if (i >= 8 && i < (J.getenv("PAS") ? J.atoi((string)J.getenv("PAS")) : 260)) { J.plat.touche[J.TJ(0)] = true; } else { J.plat.touche[J.TJ(0)] = false; }
            if (i % 30 == 0 && i > 6) {
                float lx = 0, ly = 0;
                C_ville.test_local_interieur(num, J.archer.pos, ref lx, ref ly);
                J.fprintf(J.stderr, "camelot_maison image %d : dans la maison %d, position locale %.2f %.2f, caméra dans la maison %d\n", i, C_ville.ville_interieur(J.archer.pos), lx, ly, C_ville.ville_interieur(J.scene.cam_pos));
            }
        }
        // Frame 6 puts an archer with 50 deniers at the baker's point, facing π, with no
        // creatures; frame 10 presses key 18 and frame 11 prints the shop. With MANGER, frame 20
        // closes the shop, adds item 114, drops health to 20 and uses the first bag slot among 24
        // that holds item 114.
        if (J.streq(scenario, "camelot_boulanger")) {
            if (i == 6) {
                C_archer.archer_teleporter(C_ville.ville_point(-54f, -11.4f), (float)Math.PI);
                J.archer.cam_lacet = (float)Math.PI;
                J.archer.cam_tangage = 0.25f; J.archer.cam_dist = 5;
                J.archer.deniers = 50;
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { J.ennemis[k].actif = false; }
            }
            if (i == 10) { J.plat.touche[18] = J.plat.frappe[18] = true; }
            if (i == 11) { J.plat.touche[18] = false; J.fprintf(J.stderr, "camelot_boulanger : boutique ouverte %d (%s)\n", C_marchand.marchand_ouvert(), C_marchand.marchand_nom()); }
            if (i == 20 && J.getenv("MANGER")) {
                C_marchand.marchand_fermer(); C_objets.inventaire_ajouter(114); J.archer.pv = 20;
                J.fprintf(J.stderr, "camelot_boulanger : PV avant le pain %.0f\n", J.archer.pv);
                for (int k = 0; k < 24; k++) { if (C_objets.sac[k] == 114) { J.fprintf(J.stderr, "manger : %d\n", C_objets.inventaire_utiliser(k) ? 1 : 0); break; } }
            }
            // i − 20 is the number of frames since the meal: 360 at frame 380 and 900 at frame
            // 920. It is printed with health and the remaining meal time.
            if ((i == 380 || i == 920) && J.getenv("MANGER")) { J.fprintf(J.stderr, "camelot_boulanger : PV %d images après %.0f (repas restant %.1f s)\n", i - 20, J.archer.pv, C_objets.repas_t); }
        }
        // PRES selects the near framing: the archer stands at −4.4 instead of −9.5 from the town
        // point, with pitch 0.42 instead of 0.12 and distance 4 instead of 6.
        if (J.streq(scenario, "camelot_fontaine") && i == 6) {
            bool pres = J.getenv("PRES");
            C_archer.archer_teleporter(C_ville.ville_point(-40f, pres ? -4.4f : -9.5f), 0);
            J.archer.cam_lacet = 0; J.archer.cam_tangage = pres ? 0.42f : 0.12f; J.archer.cam_dist = pres ? 4 : 6;
            for (int k = 0; k < J.MAX_ENNEMIS; k++) { J.ennemis[k].actif = false; }
        }
        // Frame 6 places the archer 2.4 in front of merchant MARCHAND, facing it, and fills the
        // bag. Frames 10 to 24 open the shop, hover, sell from cell 101, click cells 100 and 102,
        // and set 100 deniers. With ACHAT, frame 24 moves the cursor to a fixed point.
        if (J.streq(scenario, "marchand")) {
            if (i == 6) {
                // c0 is the merchant's yaw. The archer is put at mpos + (sin c0, 0, cos c0) × 2.4
                // and turned to c0 + π. With c0 = 0 it stands 2.4 along +z and looks back along −z
                // at the merchant.
                float c0 = 0f; var mpos = C_marchand.test_position_marchand_n(J.atoi((string)J.getenv("MARCHAND") ?? "0"), ref c0);
                J.archer.pos = J.add3(mpos, J.V3(J.sinf_(c0) * 2.4f, 0f, J.cosf_(c0) * 2.4f));
                J.archer.pos.y = C_monde.hauteur(J.archer.pos.x, J.archer.pos.z);
                J.archer.cam_lacet = c0 + (float)Math.PI;
                J.archer.cam_tangage = 0.2f;
                J.archer.cam_dist = 4.5f;
                J.archer.cap = c0 + (float)Math.PI;
                // Adds twenty-three copies of item 10 plus four other items. How they spread over
                // slots depends on inventaire_ajouter's stacking, which the print shows as item ×
                // quantity for the first five slots.
                for (int k = 0; k < 23; k++) { C_objets.inventaire_ajouter(10); }
                C_objets.inventaire_ajouter(11);
                C_objets.inventaire_ajouter(11);
                C_objets.inventaire_ajouter(13);
                C_objets.inventaire_ajouter(25);
                J.fprintf(J.stderr, "sac : %d×%d, %d×%d, %d×%d, %d×%d, %d×%d\n", C_objets.sac[0], C_objets.quantite[0], C_objets.sac[1], C_objets.quantite[1], C_objets.sac[2], C_objets.quantite[2], C_objets.sac[3], C_objets.quantite[3], C_objets.sac[4], C_objets.quantite[4]);
            }
            if (i == 10) { J.plat.touche[18] = J.plat.frappe[18] = true; }
            if (i == 12) { J.fprintf(J.stderr, "marchand ouvert : %d, sac affiché : %d\n", C_marchand.marchand_ouvert(), C_fiche.fiche_ouverte); }
            // test_case_fiche takes 100 plus a bag index, as the sac scenario's 100 + o shows, and
            // writes the matching screen point into the cursor.
            if (i >= 13 && i < 16) { C_fiche.test_case_fiche(102, ref J.plat.souris_x, ref J.plat.souris_y); }
            if (i == 17) { C_fiche.test_case_fiche(101, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = true; J.plat.bouton_clic[0] = true; }
            if (i == 19) { J.fprintf(J.stderr, "après vente : bourse %d, sac %d×%d\n", J.archer.deniers, C_objets.sac[1], C_objets.quantite[1]); }
            if (i == 20) { C_fiche.test_case_fiche(100, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = true; J.plat.bouton_clic[0] = true; }
            if (i == 22) { C_fiche.test_case_fiche(102, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = true; J.plat.bouton_clic[0] = true; }
            if (J.getenv("SURVOL_MARCHAND") && i >= 20) { C_fiche.test_case_fiche(103, ref J.plat.souris_x, ref J.plat.souris_y); }
            if (i == 23) { J.archer.deniers = 100; }
            if (J.getenv("ACHAT") && i == 24) { J.plat.souris_x = 202; J.plat.souris_y = 330; }
        }
        // Frame 6 equips two items, adds one to the bag, and gives 50 deniers and 500 experience.
        // Key 1 and two centre-button clicks follow. Frame 22 counts filled equipment slots (12)
        // and bag slots (24) to print what the reset left.
        if (J.streq(scenario, "reinit")) {
            if (i == 6) {
                C_objets.equipement[3] = 19; C_objets.equipement[0] = 23;
                C_objets.inventaire_ajouter(10);
                J.archer.deniers = 50;
                C_archer.archer_maj_equipement();
                C_archer.archer_gagner_xp(500);
            }
            if (i == 10) { J.plat.touche[1] = J.plat.frappe[1] = true; }
            if (i == 12) { J.fprintf(J.stderr, "menu : %d boutons\n", 3); }
            if (i == 14) { C_hud.test_bouton_centre(1, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 18) { C_hud.test_bouton_centre(0, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 22) {
                int porte = 0, so = 0;
                // A slot counts as worn or filled when its item number is non-zero.
                for (int k = 0; k < 12; k++) { porte += C_objets.equipement[k] != 0 ? 1 : 0; }
                for (int k = 0; k < 24; k++) { so += C_objets.sac[k] != 0 ? 1 : 0; }
                J.fprintf(J.stderr, "après réinitialisation : création %d, niveau %d, équipement porté %d, objets %d, deniers %d\n", C_creation.creation_ouverte, J.archer.niveau, porte, so, J.archer.deniers);
            }
        }
        // Frame 6 gives 2000 experience and places the first living non-elite species-1 creature 9
        // ahead on +z, with the camera looking straight at it. Keys 2, 4 and 3 then fire at frames
        // 10, 32 and 42, each followed by a printed result.
        if (J.streq(scenario, "competences")) {
            if (i == 6) {
                C_archer.archer_gagner_xp(2000);
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].espece == 1 && !J.ennemis[k].elite) { gobelin_cible = J.ennemis[k]; break; } }
                gobelin_cible.pos = J.add3(J.archer.pos, J.V3(0f, 0f, 9f));
                gobelin_cible.pos.y = C_monde.hauteur(gobelin_cible.pos.x, gobelin_cible.pos.z);
                // camp is moved together with the creature, so its home point becomes the new
                // spot.
                gobelin_cible.etat = 4; gobelin_cible.camp = gobelin_cible.pos;
                J.archer.cam_lacet = 0f; J.archer.cam_tangage = 0.05f; J.archer.cap = 0f;
                J.fprintf(J.stderr, "niveau %d, gobelin %d PV\n", J.archer.niveau, (int)gobelin_cible.pv);
            }
            if (i == 10) { J.plat.touche[2] = J.plat.frappe[2] = true; }
            if (i == 30) { J.fprintf(J.stderr, "après tir puissant : %d PV, recharge %.1f s\n", (int)gobelin_cible.pv, C_archer.competence_recharge(0)); }
            if (i == 32) { J.plat.touche[4] = J.plat.frappe[4] = true; }
            // At frames 33 and 39 the target is looked up again, so later steps act on a living
            // creature even if the earlier shot killed the one chosen at frame 6.
            if (i == 33 || i == 39) {
                 for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].espece == 1 && !J.ennemis[k].elite) { gobelin_cible = J.ennemis[k]; gobelin_cible.etat = 4; break; } }
            }
            // Frame 34 refills the target and puts it 0.3 by 0.3 from the archer, so the frame-37
            // line labelled piège prints its health and entrave after key 4 at frame 32.
            if (i == 34) { gobelin_cible.pv = gobelin_cible.pv_max; gobelin_cible.pos = J.add3(J.archer.pos, J.V3(0.3f, 0f, 0.3f)); }
            if (i == 37) { J.fprintf(J.stderr, "piège : gobelin %d PV, entravé %.1f s\n", (int)gobelin_cible.pv, gobelin_cible.entrave); }
            if (i == 40) {
                gobelin_cible.pos = J.add3(J.archer.pos, J.V3(0f, 0f, 10f));
                gobelin_cible.pos.y = C_monde.hauteur(gobelin_cible.pos.x, gobelin_cible.pos.z);
                gobelin_cible.pv = gobelin_cible.pv_max;
            }
            if (i == 42) { J.plat.touche[3] = J.plat.frappe[3] = true; }
            if (i == 55) { J.fprintf(J.stderr, "après volée : gobelin %d / %d PV\n", (int)gobelin_cible.pv, (int)gobelin_cible.pv_max); }
        }
        // Quest run with the lady. Frame 6 restores the quest state and stands the archer at (−2,
        // 2) from her. She is spoken to at 8, the quest is accepted at 11, a leader is killed and
        // credited at 13, and the quest is returned at 16 and 19. Ten item 11 are added at 24, the
        // collection is checked at 27, the final click comes at 30 and the summary at 33.
        if (J.streq(scenario, "dame")) {
            if (i == 6) {
                C_pnj.pnj_restaurer(1, 3, 0);
                var dp = C_dame.dame_position();
                J.archer.pos = J.add3(dp, J.V3(-2f, 0f, 2f));
                J.archer.pos.y = C_monde.hauteur(J.archer.pos.x, J.archer.pos.z);
                J.fprintf(J.stderr, "Dame : quête proposée %d, portée %d\n", C_dame.dame_a_quete(), C_dame.dame_a_portee());
            }
            if (i == 8) { J.plat.touche[18] = J.plat.frappe[18] = true; }
            if (i == 11) { J.fprintf(J.stderr, "dialogue ouvert : %d\n", C_hud.dialogue_ouvert);
                C_hud.test_bouton_centre(0, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true;
            }
            if (i == 13) {
                // The scan keeps the last active elite, not the first. Only when no elite is
                // active is a leader created on the ground at (160, 124).
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].actif && J.ennemis[k].elite) { test_entrees_chef = J.ennemis[k]; } }
                if (test_entrees_chef == null) {
                    float cx = 160f, cz = 124f;
                    test_entrees_chef = C_ennemis.ennemi_creer_chef(J.V3(cx, C_monde.hauteur(cx, cz), cz), J.V3(cx, 0f, cz));
                }
                J.fprintf(J.stderr, "chef : %s %d PV\n", C_ennemis.ennemi_nom(test_entrees_chef), (int)test_entrees_chef.pv);
                C_ennemis.ennemi_blesser(test_entrees_chef, 10000f); C_dame.dame_ennemi_abattu(test_entrees_chef);
            }
            if (i == 16) { J.plat.touche[18] = J.plat.frappe[18] = true; }
            if (i == 19) { C_hud.test_bouton_centre(0, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 22) { int qq = 0, st = 0, aa = 0; C_dame.dame_etat(ref qq, ref st, ref aa); J.fprintf(J.stderr, "après la quête 1 : quête %d état %d ; gantelets dans le sac : %d ; dialogue suivant %d\n", qq, st, C_objets.inventaire_compter(32), C_hud.dialogue_ouvert); C_hud.test_bouton_centre(0, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 24) { for (int k = 0; k < 10; k++) { C_objets.inventaire_ajouter(11); } }
            if (i == 27) { int qq = 0, st = 0, aa = 0; C_dame.dame_etat(ref qq, ref st, ref aa); J.fprintf(J.stderr, "collecte : état %d compte %d\n", st, aa); J.plat.touche[18] = J.plat.frappe[18] = true; }
            if (i == 30) { C_hud.test_bouton_centre(0, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 33) { int qq = 0, st = 0, aa = 0; C_dame.dame_etat(ref qq, ref st, ref aa); J.fprintf(J.stderr, "fin : quête %d état %d ; cuirs restants %d ; Larme du Lac %d\n", qq, st, C_objets.inventaire_compter(11), C_objets.inventaire_compter(33)); }
        }
        // Frame 6 adds ten items, equips item 8 in slot 5 and opens the sheet. Frames 9 and 10
        // print the first ten cells before and after inventaire_trier. Frames 12 to 15 press on
        // cell 100, hold over cell 111 for two frames and release there, dragging bag cell 0 to
        // cell 11.
        if (J.streq(scenario, "sac")) {
            if (i == 6) {
                int[] log = { 10, 13, 26, 10, 19, 11, 26, 12, 8, 27 };
                for (int k = 0; k < 10; k++) { C_objets.inventaire_ajouter(log[k]); }
                C_objets.equipement[5] = 8;
                C_archer.archer_maj_equipement();
                C_fiche.fiche_basculer();
            }
            if (i == 9) { J.fprintf(J.stderr, "avant tri :"); for (int k = 0; k < 10; k++) { J.fprintf(J.stderr, " %d×%d", C_objets.sac[k], C_objets.quantite[k]); } J.fprintf(J.stderr, "\n"); }
            if (i == 10) { C_objets.inventaire_trier(); J.fprintf(J.stderr, "après tri :"); for (int k = 0; k < 10; k++) { J.fprintf(J.stderr, " %d×%d", C_objets.sac[k], C_objets.quantite[k]); } J.fprintf(J.stderr, "\n"); }
            if (i == 12) { C_fiche.test_case_fiche(100, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 13) { J.plat.bouton[0] = true; C_fiche.test_case_fiche(111, ref J.plat.souris_x, ref J.plat.souris_y); }
            if (i == 14) { J.plat.bouton[0] = true; C_fiche.test_case_fiche(111, ref J.plat.souris_x, ref J.plat.souris_y); }
            if (i == 15) { C_fiche.test_case_fiche(111, ref J.plat.souris_x, ref J.plat.souris_y); }
            if (i == 17) { J.fprintf(J.stderr, "après glisser 0 → 11 : case 0 = %d, case 11 = %d\n", C_objets.sac[0], C_objets.sac[11]); }
            if (i >= 18) {
                // o ends as the highest bag index that holds item 13, or 0 when none does. Item 13
                // in cells 1 and 4 gives o = 4 and a hover on cell 104.
                int o = 0; for (int k = 0; k < 24; k++) { if (C_objets.sac[k] == 13) { o = k; } }
                C_fiche.test_case_fiche(100 + o, ref J.plat.souris_x, ref J.plat.souris_y);
            }
        }
        // ESPECE picks the species (default 1) and CAP the approach direction (default 0). Frame 6
        // puts the archer 11 behind the first living non-elite creature of that species. Frame 8
        // holds that creature with three times its maximum health, and keys 2 and 3 fire at frames
        // 12 and 26.
        if (J.streq(scenario, "photo_combat")) {
            if (i == 5) { C_archer.archer_fixer_niveau(7, 0); }
            if (i == 6) {
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].espece == (J.getenv("ESPECE") ? J.atoi((string)J.getenv("ESPECE")) : 1) && !J.ennemis[k].elite) { cible_photo = J.ennemis[k]; break; } }
                float cap = J.getenv("CAP") ? (float)J.atof((string)J.getenv("CAP")) : 0f;
                // Subtracting (sin cap, 0, cos cap) × 11 puts the archer behind the target along
                // cap. With cap 0 it stands 11 lower in z and, turned to heading 0, faces the
                // target.
                var a = J.sub3(cible_photo.pos, J.V3(J.sinf_(cap) * 11f, 0f, J.cosf_(cap) * 11f));
                C_archer.archer_teleporter(J.V3(a.x, C_monde.hauteur(a.x, a.z), a.z), cap);
                J.archer.cam_tangage = 0.12f;
            }
            if (i == 8) { cible_photo.etat = 4; cible_photo.pv = cible_photo.pv_max * 3f; }
            if (i == 12) { J.plat.touche[2] = J.plat.frappe[2] = true; }
            if (i == 26) { J.plat.touche[3] = J.plat.frappe[3] = true; }
        }
        // echH scales a 1080-pixel layout to the window height. The bar has ten cells of 52 with
        // gaps of 6 and is centred horizontally; xO and yO target the centre of the eighth cell
        // (index 7).
        if (J.streq(scenario, "sac_barre")) {
            float echH = J.plat.hauteur / 1080f;
            float am = 52f * echH, esp = 6f * echH;
            // At 1920 × 1080, echH = 1 and the bar spans 574 and starts at 673, so xO = 673 + 7 ×
            // 58 + 26 = 1105 and yO = 1080 − 186 + 26 = 920.
            int xO = (int)((J.plat.largeur - (10 * am + 9 * esp)) / 2f + 7 * (am + esp) + am / 2f);
            int yO = (int)(J.plat.hauteur - 186f * echH + am / 2f);
            if (i == 6) {
                // Frame 6 empties all 24 bag cells and quantities before adding two item 26, so
                // the dragged stack sits in cell 0. Frames 12 to 15 press on it, hold over (xO,
                // yO) and release there. Frame 17 prints the ten bar entries and cell 0.
                for (int k = 0; k < 24; k++) { C_objets.sac[k] = C_objets.quantite[k] = 0; }
                C_objets.inventaire_ajouter(26); C_objets.inventaire_ajouter(26); C_fiche.fiche_basculer();
            }
            if (i == 12) { C_fiche.test_case_fiche(100, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 13 || i == 14) { J.plat.bouton[0] = true; J.plat.souris_x = xO; J.plat.souris_y = yO; }
            if (i == 15) { J.plat.souris_x = xO; J.plat.souris_y = yO; }
            if (i == 17) { J.fprintf(J.stderr, "barre :"); for (int k = 0; k < 10; k++) { J.fprintf(J.stderr, " %d", C_barre.barre[k]); } J.fprintf(J.stderr, " · sac[0] = %d×%d\n", C_objets.sac[0], C_objets.quantite[0]); }
        }
        // Key 46 is pressed at frames 8 and 20, and key 17 is held from 11 to 17 in between. The
        // sheet state printed at 9, 12, 19 and 22, together with the position and game time
        // printed at 10 and 18, shows what the held key did while the sheet was in the state left
        // by frame 8.
        if (J.streq(scenario, "touche_c")) {
            if (i == 8 || i == 20) { J.plat.touche[46] = J.plat.frappe[46] = true; }
            if (i == 9 || i == 12 || i == 19 || i == 22) { J.fprintf(J.stderr, "image %d : feuille %s\n", i, C_fiche.fiche_ouverte ? "ouverte" : "fermée"); }
            if (i > 10 && i < 18) { J.plat.touche[17] = true; }
            if (i == 10 || i == 18) { J.fprintf(J.stderr, "image %d : archer en (%.2f, %.2f), temps de jeu %.2f\n", i, J.archer.pos.x, J.archer.pos.z, J.temps_jeu); }
        }
        // Frame 6 receives five items and opens the sheet, then cells 100, 103 and 102 are clicked
        // at frames 10, 13 and 16. SURVOL hovers a cell from frame 18. Frame 19 prints the worn
        // head, torso and hand slots, maximum health and armour reduction. Returning here skips
        // every later block.
        if (J.streq(scenario, "fiche")) {
            if (i == 6) {
                C_objets.objet_recu(19, "test"); C_objets.objet_recu(23, "test"); C_objets.objet_recu(14, "test"); C_objets.objet_recu(10, "test"); C_objets.objet_recu(21, "test");
                C_fiche.fiche_basculer();
            }
            if (i == 10) { C_fiche.test_case_fiche(100, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 13) { C_fiche.test_case_fiche(103, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 16) { C_fiche.test_case_fiche(102, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            var jy = (string)J.getenv("SURVOL");
            if (i >= 18 && jy != null) { C_fiche.test_case_fiche(J.atoi(jy), ref J.plat.souris_x, ref J.plat.souris_y); }
            if (i == 19) { J.fprintf(J.stderr, "porté : casque %d torse %d mains %d ; PV %d armure-réduction %.2f\n", C_objets.equipement[0], C_objets.equipement[3], C_objets.equipement[5], (int)J.archer.pv_max, C_archer.archer_reduction_armure()); }
            image++; return;
        }
        // base through cercle form one else-if chain, so at most one of them runs per call; the
        // blocks after it are separate ifs.
        if (J.streq(scenario, "base")) {
            if (i > 5 && i < 40) { J.plat.souris_dx = 6; }
        } else if (J.streq(scenario, "marche")) {
            // marche holds key 17 on frames 6 to 79 and adds a mouse turn of −10 per frame on
            // frames 41 to 59.
            if (i > 5 && i < 80) { J.plat.touche[17] = true; }
            if (i > 40 && i < 60) { J.plat.souris_dx = -10; }
        } else if (J.streq(scenario, "demarche")) {
            // Frame 6 puts the archer on the ground at (−30, −60). Binding 0 is held over frames
            // 10 to 124 and binding 5 over frames 60 to 124, and binding 4 is pressed at frames
            // 110 and 150. With PHASES, every frame prints speed, phase and both feet from
            // test_pied and test_bras.
            if (i == 6) {
                C_archer.archer_teleporter(J.V3(-30f, C_monde.hauteur(-30f, -60f), -60f), 0f);
                J.archer.cam_lacet = 0f;
                J.fprintf(J.stderr, "sol %.2f\n", C_monde.hauteur(-30f, -60f));
                }
            if (i >= 10 && i < 125) { J.plat.touche[J.TJ(0)] = true; }
            if (i >= 60 && i < 125) { J.plat.touche[J.TJ(5)] = true; }
            if (i == 110) { J.plat.touche[J.TJ(4)] = true; }
            if (i == 150) { J.plat.touche[J.TJ(4)] = true; }
            if (J.getenv("PHASES")) {
                var pos = new v3[2]; var ph = new float[2]; var ls = new float[2]; var hs = new float[2];
                for (int j = 0; j < 2; j++) { C_archer.test_pied(j, ref pos[j], ref ph[j], ref ls[j], ref hs[j]); }
                J.fprintf(J.stderr, "bras %d %.3f %.3f %.3f %.3f\n", i, ph[0], C_archer.test_bras(0), ph[1], C_archer.test_bras(1));
                // φ is the archer's phase reduced by Math.IEEERemainder modulo 6.2832, which is
                // about 2π, leaving it between about −π and π. A phase of 7.0 prints as 0.72.
                J.fprintf(J.stderr, "image %d : v %.2f φ %.2f sol %d | G h %.2f g %.2f p %.2f axe %.2f %.2f %.2f | D h %.2f g %.2f p %.2f axe %.2f %.2f %.2f\n", i, J.archer.vitesse, Math.IEEERemainder(J.archer.phase, 6.2832f), J.archer.au_sol, ph[0], ls[0], hs[0], pos[0].x, pos[0].y, pos[0].z, ph[1], ls[1], hs[1], pos[1].x, pos[1].y, pos[1].z);
            }
        } else if (J.streq(scenario, "barriere")) {
            // Frames from 6 on split into four 50-frame runs: s picks a departs_barriere row and k
            // is the frame within the run, so frame 110 gives s = 2 and k = 4. Before frame 6,
            // integer division truncates toward zero, so s is 0 but k is negative and no step
            // fires.
            int s = (i - 6) / 50, k = (i - 6) % 50;
            if (s >= 0 && s < 4) {
                if (k == 0) { C_archer.archer_teleporter(J.V3(departs_barriere[s, 0], C_monde.hauteur(departs_barriere[s, 0], departs_barriere[s, 1]), departs_barriere[s, 1]), departs_barriere[s, 2]); }
                // k = 0 teleports to the start with its heading, forward is held from k = 3, and k
                // = 49 prints the start and end points. After frame 205, s reaches 4 and the
                // scenario stops.
                if (k > 2) { J.plat.touche[J.TJ(0)] = true; }
                if (k == 49) { J.fprintf(J.stderr, "barrière %d : départ %.1f %.1f → arrivée %.1f %.1f\n", s, departs_barriere[s, 0], departs_barriere[s, 1], J.archer.pos.x, J.archer.pos.z); }
            }
        } else if (J.streq(scenario, "vise")) {
            // vise holds the right button from frame 6 and adds left clicks at frames 20 and 40.
            if (i > 5) { J.plat.bouton[1] = true; }
            if (i == 20 || i == 40) { J.plat.bouton[0] = true; J.plat.bouton_clic[0] = true; }
        } else if (J.streq(scenario, "keu")) {
            // Frame 6 stands the archer 4 below the NPC in z, with camera yaw 0. Right clicks at
            // frames 30 and 70 talk to the NPC. The clicks on centre button 0 at frames 45 and 85
            // happen only if a dialogue is open.
            if (i == 6) {
                var kpos = C_pnj.pnj_position(); J.archer.pos = J.V3(kpos.x, 0f, kpos.z - 4f);
                J.archer.pos.y = C_monde.hauteur(J.archer.pos.x, J.archer.pos.z);
                J.archer.cam_lacet = 0f; J.archer.cam_tangage = 0.12f; J.archer.cam_dist = 4f;
            }
            if (i == 30) { J.plat.bouton[1] = true; J.plat.bouton_clic[1] = true; }
            if (i == 45 && C_hud.dialogue_ouvert) { C_hud.test_bouton_centre(0, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i >= 50 && i < 60) {
                // On each of frames 50 to 59, the first living species-0 creature is killed and
                // credited by hand (abattus, pnj_ennemi_abattu(0), 20 experience), for up to ten
                // kills before the second talk.
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].espece == 0) { C_ennemis.ennemi_blesser(J.ennemis[k], 1000f); J.archer.abattus += 1; C_pnj.pnj_ennemi_abattu(0); C_archer.archer_gagner_xp(20); break; } }
            }
            if (i == 70) { J.plat.bouton[1] = true; J.plat.bouton_clic[1] = true; }
            if (i == 85 && C_hud.dialogue_ouvert) { C_hud.test_bouton_centre(0, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
        } else if (J.streq(scenario, "menu")) {
            // Key 1 is pressed at frames 10, 30, 50 and 70, and centre buttons 0 and 1 are clicked
            // at frames 60 and 80. Each print, two frames after a step, shows the menu,
            // mouse-capture and quit flags.
            if (i == 10 || i == 30) { J.plat.touche[1] = J.plat.frappe[1] = true; }
            if (i == 50) { J.plat.touche[1] = J.plat.frappe[1] = true; }
            if (i == 60) { C_hud.test_bouton_centre(0, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 70) { J.plat.touche[1] = J.plat.frappe[1] = true; }
            if (i == 80) { C_hud.test_bouton_centre(1, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 12 || i == 32 || i == 62 || i == 82) { J.fprintf(J.stderr, "image %d : menu %d, souris capturée %d, quitter %d\n", i, C_hud.menu_pause, J.plat.souris_capturee, J.plat.quitter); }
        } else if (J.streq(scenario, "options")) {
            // Opens the options through key 1 and centre button 2, clicks a fixed point at (1399,
            // 279), presses key 19 and prints binding 0 next to 19. After closing with key 1,
            // frame 38 checks the written options file for t_avancer = 19.
            if (i == 10) { J.plat.touche[1] = J.plat.frappe[1] = true; }
            if (i == 20) { C_hud.test_bouton_centre(2, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 28) { J.plat.souris_x = 1399; J.plat.souris_y = 279; J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 31) { J.plat.touche[19] = J.plat.frappe[19] = true; }
            if (i == 33) { J.fprintf(J.stderr, "options %d, avancer = %d (R = %d)\n", C_options.options_ouvert, C_options.touches_jeu[0], 19); }
            if (i == 36) { J.plat.touche[1] = J.plat.frappe[1] = true; }
            // ?? "" turns a missing file into length 0, and the && keeps sauvegarde_valeur from
            // running on it. A missing file and a different value both print ABSENT.
            if (i == 38) { var fichier = J.plat_lire_fichier("broceliande-options.txt") ?? ""; int tF = fichier.Length; J.fprintf(J.stderr, "options %d, menu %d, fichier : %s\n", C_options.options_ouvert, C_hud.menu_pause, tF > 0 && C_sauvegarde.sauvegarde_valeur(fichier, "t_avancer", 0) == 19 ? "t_avancer = R" : "ABSENT"); }
            // Frame 40 writes the save, adds 500 experience and writes the save again.
            if (i == 40) { C_sauvegarde.sauvegarde_ecrire(); C_archer.archer_gagner_xp(500); C_sauvegarde.sauvegarde_ecrire(); }
            /* Une sauvegarde abîmée est relue sans arrêter le jeu. */
            if (i == 41) { var fichier = C_personnages.fichier_personnage(C_personnages.perso_courant); J.plat_ecrire_fichier(fichier, "# Archer de Brocéliande\r\nniv"); var fileContents = C_sauvegarde.sauvegarde_lire(fichier) ?? ""; int tF = fileContents.Length;
                // Frame 41 overwrites the current character file with a header and a cut-off line,
                // then reads it back. A null read becomes an empty string, and the level lookup
                // (default −1) runs only on non-empty content.
                J.fprintf(J.stderr, "sauvegarde abîmée relue : %d octets, niveau %d\n", tF, tF > 0 ? C_sauvegarde.sauvegarde_valeur(fileContents, "niveau", -1) : -1); }
        } else if (J.streq(scenario, "sauve")) {
            // sauve adds 450 experience and sets an NPC quest state at frame 8, then opens the
            // menu with key 1 and clicks centre button 3.
            if (i == 8) { C_archer.archer_gagner_xp(450); C_pnj.pnj_restaurer(0, 1, 4); }
            if (i == 20) { J.plat.touche[1] = J.plat.frappe[1] = true; }
            if (i == 30) { C_hud.test_bouton_centre(3, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
        } else if (J.streq(scenario, "reprise")) {
            // reprise prints the level, experience, shot count and quest state restored from a
            // save at frame 8. It then opens the menu, clicks centre buttons 1 and 0, and prints
            // the level and experience again at frame 50.
            if (i == 8) { J.fprintf(J.stderr, "repris : niveau %d xp %d tirs %d\n", J.archer.niveau, J.archer.xp, J.archer.tirs); }
            // Line breaks in the donneurs_ecrire text become spaces, so the whole giver state
            // prints on one stderr line.
            if (i == 8) { int qq = 0, st = 0, aa = 0; C_dame.dame_etat(ref qq, ref st, ref aa); var ed = new System.Text.StringBuilder(); C_donneurs.donneurs_ecrire(ed); var ds = ed.ToString().Replace('\r', ' ').Replace('\n', ' '); J.fprintf(J.stderr, "repris : Viviane quête %d état %d ; %s\n", qq, st, ds); }
            if (i == 20) { J.plat.touche[1] = J.plat.frappe[1] = true; }
            if (i == 30) { C_hud.test_bouton_centre(1, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 40) { C_hud.test_bouton_centre(0, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 50) { J.fprintf(J.stderr, "après réinitialisation : niveau %d xp %d menu %d\n", J.archer.niveau, J.archer.xp, C_hud.menu_pause); }
        } else if (J.streq(scenario, "sanglier")) {
            // Frame 6 takes the first active creature of species 0 and the first of species 1 and
            // stands them 4.5 ahead, at +1.2 and −1.6 across. They get headings −2.2 and 2.6, 70 %
            // health, and etat 0 or 4. From frame 7 the right button is held, with a mouse tilt
            // over frames 7 to 11 and left clicks at 25 and 45.
            if (i == 6) {
                J.archer.cam_lacet = 0.4f; J.archer.cam_tangage = 0.1f; J.archer.cam_dist = 4f;
                for (int t2 = 0; t2 < 2; t2++) {
                    Ennemi ss = null;
                    for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].actif && J.ennemis[k].espece == t2) { ss = J.ennemis[k]; break; } }
                    // Ennemi converts to bool here, so a species with no active creature is
                    // skipped.
                    if (ss) {
                        ss.pos = J.V3(J.archer.pos.x + (t2 != 0 ? -1.6f : 1.2f), 0, J.archer.pos.z + 4.5f);
                        ss.pos.y = C_monde.hauteur(ss.pos.x, ss.pos.z);
                        ss.cap = t2 != 0 ? 2.6f : -2.2f; ss.camp = ss.pos;
                        ss.etat = t2 != 0 ? 4 : 0; ss.minuterie = 99f; ss.pv = ss.pv_max * 0.7f;
                    }
                }
            }
            if (i > 6) { J.plat.bouton[1] = true; }
            if (i > 6 && i < 12) { J.plat.souris_dy = 4; }
            if (i == 25 || i == 45) { J.plat.bouton[0] = true; J.plat.bouton_clic[0] = true; }
        } else if (J.streq(scenario, "camp")) {
            // The yaw comes from atan2f_ of the x and z differences toward (160, 124), the same
            // argument order this file uses elsewhere to face a point. The camera therefore looks
            // at that spot from (42, 66).
            if (i == 6) {
                J.archer.pos = J.V3(42, 0f, 66); J.archer.pos.y = C_monde.hauteur(J.archer.pos.x, J.archer.pos.z);
                J.archer.cam_lacet = J.atan2f_(160f - J.archer.pos.x, 124f - J.archer.pos.z);
                J.archer.cam_tangage = 0.2f; J.archer.cam_dist = 7f;
            }
        } else if (J.streq(scenario, "cercle")) {
            // Frame 6 places the archer at (70, 38) and sets the camera to yaw atan2f_(−6, 14),
            // pitch 0.15 and distance 8.
            if (i == 6) {
                J.archer.pos = J.V3(70f, 0f, 38f); J.archer.pos.y = C_monde.hauteur(J.archer.pos.x, J.archer.pos.z);
                J.archer.cam_lacet = J.atan2f_(-6f, 14f); J.archer.cam_tangage = 0.15f; J.archer.cam_dist = 8f;
            }
        }
        // lande and caverne share one framing step. caverne stands 9 from (48, 328) along the
        // normalised (−12, −56) and looks back at that point. lande stands at (42, 254) looking
        // toward (−224, −104), turned by 0.5. Living species-0 creatures get etat 0 and the others
        // etat 4, all with minuterie 99.
        if (J.streq(scenario, "lande") || J.streq(scenario, "caverne")) {
            if (i == 6) {
                bool c = J.streq(scenario, "caverne");
                // The length of (−12, −56) is about 57.27, so the unit vector is about (−0.210,
                // −0.978). The cave point comes to about (46.1, 319.2), which frame 12 prints as
                // distance 9.0 from (48, 328).
                float dx = -12, dz = -56, d = J.sqrtf_(dx * dx + dz * dz); dx /= d; dz /= d;
                float lx = c ? 48f + dx * 9f : 42f, lz = c ? 328f + dz * 9f : 254f;
                J.archer.pos = J.V3(lx, C_monde.hauteur(lx, lz), lz);
                J.archer.cam_lacet = c ? J.atan2f_(-dx, -dz) : J.atan2f_(-224f - lx, -104f - lz) - 0.5f;
                J.archer.cam_tangage = c ? 0.12f : 0.15f; J.archer.cam_dist = c ? 6 : 8;
                C_archer.archer_fixer_niveau(8, 0);
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemi_vivant(J.ennemis[k])) { J.ennemis[k].etat = J.ennemis[k].espece == 0 ? 0 : 4; J.ennemis[k].minuterie = 99f; } }
            }
            if (i == 7 && J.streq(scenario, "caverne")) {
                // Frame 7 of caverne deactivates every creature within 30 of the archer.
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].actif && J.dist2d(J.ennemis[k].pos.x, J.ennemis[k].pos.z, J.archer.pos.x, J.archer.pos.z) < 30) { J.ennemis[k].actif = false; } }
            }
            if (i == 12) { J.fprintf(J.stderr, "invite caverne : %d (distance %.1f)\n", C_instance.instance_invite(false) ? 1 : 0, J.dist2d(J.archer.pos.x, J.archer.pos.z, 48f, 328f)); }
            // With ENTRER, key 17 is held on frames 13 to 59, and frame 60 prints the distance and
            // the prompt. Frame 62 takes the prompt and prints whether the archer is in the
            // catacombs and whether a dialogue opened.
            if (J.streq(scenario, "caverne") && J.getenv("ENTRER")) {
                if (i > 12 && i < 60) { J.plat.touche[17] = true; }
                if (i == 60) {
                    J.plat.touche[17] = false;
                    J.fprintf(J.stderr, "devant la bouche : distance %.1f, invite %d\n", J.dist2d(J.archer.pos.x, J.archer.pos.z, 48f, 328f), C_instance.instance_invite(false) ? 1 : 0);
                }
                if (i == 62) { C_instance.instance_invite(true);
                    J.fprintf(J.stderr, "après E : catacombes %d, dialogue %d\n", C_instance.en_instance, C_hud.dialogue_ouvert); }
            }
        }
        if (J.streq(scenario, "journal")) {
            // Restores three quest states through the NPC, the lady and the givers' text format.
            // It opens the journal with key 36 at frame 10 and clicks at frame 14.
            if (i == 6) { C_pnj.pnj_restaurer(1, 1, 4); C_dame.dame_restaurer(2, 1, 0); C_donneurs.donneurs_restaurer("dodinel_numero 0\ndodinel_etat 2\ndodinel_compte 8\nyvain_numero 0\nyvain_etat 1\nyvain_compte 3\n"); }
            if (i == 10) { J.plat.touche[36] = J.plat.frappe[36] = true; }
            // The click lands 400 left of centre and 128 above it, since −340 + 64 + 128 + 20 =
            // −128; at 1920 × 1080 that is (560, 412).
            if (i == 14) { J.plat.souris_x = J.plat.largeur / 2 - 400; J.plat.souris_y = J.plat.hauteur / 2 - 340 + 64 + 128 + 20; J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
        }
        if (J.streq(scenario, "position")) {
            if (i == 4) {
                float cap = 0f;
                // Frame 4 prints the start point, teleports to (−300, 40) with heading 1.2, saves,
                // moves back to the start and loads, so the second print shows the position
                // restored from the save. The archer is then killed, and frame 160 prints where it
                // is and whether it is still dead.
                var dep = C_archer.archer_point_depart(ref cap);
                J.fprintf(J.stderr, "départ : %.1f %.1f (cap %.2f) ; personnage en %.1f %.1f ; perso %d\n", dep.x, dep.z, cap, J.archer.pos.x, J.archer.pos.z, C_personnages.perso_courant);
                C_archer.archer_teleporter(J.V3(-300f, C_monde.hauteur(-300f, 40f), 40f), 1.2f);
                C_sauvegarde.sauvegarde_ecrire();
                C_archer.archer_teleporter(dep, 0);
                C_sauvegarde.sauvegarde_charger();
                J.fprintf(J.stderr, "après rechargement : %.1f %.1f (cap %.2f)\n", J.archer.pos.x, J.archer.pos.z, J.archer.cap);
                J.archer.pv = 0f; J.archer.mort = true; J.archer.temps_mort = 0f;
            }
            if (i == 160) { J.fprintf(J.stderr, "après la mort : %.1f %.1f, mort %d\n", J.archer.pos.x, J.archer.pos.z, J.archer.mort); }
        }
        if (J.streq(scenario, "scenario")) {
            if (i == 4) {
                // Counts living creatures whose nom_special matches one of six camp names and
                // prints the counts. It also prints the active total against MAX_ENNEMIS and each
                // giver's position and ground height, then calls test_scenario. A second block at
                // frame 300 prints the active elites.
                int[] cpt = new int[6]; string[] noms = { "Loup ensorcelé", "Pillard du ravin", "Mercenaire de Morgane", "Mort sans repos", "Archer sans repos", "Loup noir de la Gaste" };
                for (int k = 0; k < J.MAX_ENNEMIS; k++) {
                    if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].nom_special != null) {
                        for (int c = 0; c < 6; c++) { if (J.streq(J.ennemis[k].nom_special, noms[c])) { cpt[c]++; } }
                    }
                }
                for (int c = 0; c < 6; c++) { J.fprintf(J.stderr, "camp « %s » : %d\n", noms[c], cpt[c]); }
                int actifs = 0;
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { actifs += J.ennemis[k].actif ? 1 : 0; }
                J.fprintf(J.stderr, "créatures actives : %d / %d\n", actifs, J.MAX_ENNEMIS);
                for (int d = 0; d < C_donneurs.donneurs_nombre(); d++) { var jp = C_donneurs.donneur_position(d); J.fprintf(J.stderr, "donneur %d %s : %.0f %.0f (sol %.1f)\n", d, C_donneurs.donneur_nom(d), jp.x, jp.z, jp.y); }
                C_donneurs.test_scenario();
            }
        }
        // quetes30 calls test_quetes30 at frame 200 and ends the process.
        if (J.streq(scenario, "quetes30") && i == 200) { C_donneurs.test_quetes30(); J.exit(0); }
        if (J.streq(scenario, "rappel")) {
            // LIEN selects the stone, default 8. Frame 4 calls test_liens, sets level 15 and
            // removes every creature; frame 6 stands the archer beside the stone.
            int jLien = J.getenv("LIEN") ? J.atoi((string)J.getenv("LIEN")) : 8;
            if (i == 4) { C_liens.test_liens(); C_archer.archer_fixer_niveau(15, 0);
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { J.ennemis[k].actif = false; } }
            if (i == 6) {
                var lp = C_liens.lien_position(jLien);
                // The archer stands at +1.6, +1.6 from the stone with heading π + 0.8. That is
                // close to π + π/4, whose sine and cosine are both negative, so the archer faces
                // back along (−1.6, −1.6) toward the stone.
                C_donneurs.donneur_rotation(0); C_archer.archer_teleporter(J.V3(lp.x + 1.6f, C_monde.hauteur(lp.x + 1.6f, lp.z + 1.6f), lp.z + 1.6f), (float)Math.PI + 0.8f);
            }
            if (i == 8) {
                // At frame 8 the stone in range, the count of item 168 and bar slot 5 are printed.
                // lien_parler runs only when a stone is in range (index 0 or more).
                int p = C_liens.lien_a_portee();
                J.fprintf(J.stderr, "rappel : pierre à portée %d (%s), pierre dans le sac %d, barre[5] %d\n", p, p >= 0 ? C_liens.lien_nom(p) : "-", C_objets.inventaire_compter(168), C_barre.barre[5]);
                if (p >= 0) C_liens.lien_parler(p);
            }
            if (i == 10) { C_hud.test_bouton_centre(0, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            // Frame 14 prints the bound stone and uses bar slot 5. Frames 422, 430 and 840 use it
            // again, the last two after forcing rappel_recharge to 0. Frames 900 to 909 hold
            // forward to interrupt the last use, and frame 960 prints the distance and the saved
            // link text.
            if (i == 14) { J.fprintf(J.stderr, "rappel : pierre liée %d (%s)\n", C_liens.lien_actuel(), C_liens.lien_nom(C_liens.lien_actuel())); C_barre.barre_utiliser(5); }
            if (i == 18) { C_hud.test_bouton_centre(0, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 422) { float cap = 0f; var dep = C_archer.archer_point_depart(ref cap); J.fprintf(J.stderr, "rappel : à %.0f m du point de Camelot (%.0f %.0f), recharge %.0f s\n", J.dist2d(J.archer.pos.x, J.archer.pos.z, dep.x, dep.z), J.archer.pos.x, J.archer.pos.z, C_liens.rappel_recharge); C_barre.barre_utiliser(5); }
            if (i == 430) { C_liens.rappel_recharge = 0f; C_barre.barre_utiliser(5); }
            if (i == 434) { C_hud.test_bouton_centre(1, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i == 840) { var lp = C_liens.lien_position(jLien); J.fprintf(J.stderr, "rappel : à %.1f m de la pierre « %s »\n", J.dist2d(J.archer.pos.x, J.archer.pos.z, lp.x, lp.z), C_liens.lien_nom(jLien)); C_liens.rappel_recharge = 0f; C_barre.barre_utiliser(5); }
            if (i == 844) { C_hud.test_bouton_centre(0, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            if (i >= 900 && i < 910) { J.plat.touche[J.TJ(0)] = true; }
            if (i == 960) { float cap = 0f; var dep = C_archer.archer_point_depart(ref cap); J.fprintf(J.stderr, "rappel : après l'interruption, à %.0f m de Camelot\n", J.dist2d(J.archer.pos.x, J.archer.pos.z, dep.x, dep.z)); var ed = new System.Text.StringBuilder(); C_liens.liens_ecrire(ed); var es = ed.ToString(); J.fprintf(J.stderr, "sauvegarde : %s", es); }
        }
        if (J.streq(scenario, "scenario") && i == 300) {
            for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].actif && J.ennemis[k].elite) { J.fprintf(J.stderr, "chef : %s niv. %d en %.0f %.0f\n", C_ennemis.ennemi_nom(J.ennemis[k]), J.ennemis[k].niveau, J.ennemis[k].pos.x, J.ennemis[k].pos.z); } }
        }
        // Walks a 30-step plan, one step every third frame from frame 8: three givers, two cases
        // each, five actions per case. pnj = etape / 10, cas = (etape / 5) % 2 and pas = etape %
        // 5, so etape 17 gives giver 1, case 1, action 2.
        if (J.streq(scenario, "donneurs")) {
            if (i == 5) { C_archer.archer_fixer_niveau(10, 0); }
            int pnj = test_entrees_etape / 10, cas = test_entrees_etape / 5 % 2, pas = test_entrees_etape % 5;
            if (i >= 8 && pnj < 3 && i % 3 == 0) {
                var jp = C_donneurs.donneur_position(pnj);
                // Action 0 teleports beside the giver, prints the offer and range, and talks.
                // Action 1 accepts with centre button 0, action 2 fulfils the objective, action 3
                // prints and talks to return the quest, and action 4 clicks to take the reward and
                // prints.
                if (pas == 0) { C_archer.archer_teleporter(J.add3(jp, J.V3(1.5f, 0f, 1.5f)), 0f); J.fprintf(J.stderr, "%s : quête proposée %d, à portée %d\n", C_donneurs.donneur_nom(pnj), C_donneurs.donneur_a_quete(pnj), C_donneurs.donneur_a_portee() == pnj); C_donneurs.donneur_parler(pnj); }
                if (pas == 1) { C_hud.test_bouton_centre(0, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
                if (pas == 2) {
                    // test_entrees_cibles[pnj, cas] is the species to kill, or −1 for ten item 47
                    // to bring back.
                    int esp = test_entrees_cibles[pnj, cas];
                    if (esp == -1) { for (int k = 0; k < 10; k++) { C_objets.inventaire_ajouter(47); } }
                    else { for (int k = 0; k < 8; k++) {
                            // Eight ordinary creatures are created 30 to the side and killed. For
                            // giver 2 or case 1, an elite is used instead and the loop stops after
                            // the first. A creation that yields no creature ends the loop.
                            Ennemi c = (pnj == 2 || cas == 1) ? C_ennemis.ennemi_creer_elite(esp, J.V3(J.archer.pos.x + 30, 0f, J.archer.pos.z), J.V3(0, 0, 0)) : C_ennemis.ennemi_creer(esp, J.V3(J.archer.pos.x + 30, 0f, J.archer.pos.z), J.V3(0, 0, 0));
                        if (!c) { break; } if (k == 0) { J.fprintf(J.stderr, "  cible : %s niv. %d, %d PV\n", C_ennemis.ennemi_nom(c), c.niveau, (int)c.pv_max); }
                            // Each creature is killed with 1e6, reported to the givers, then
                            // marked inactive.
                            C_ennemis.ennemi_blesser(c, 1e6f); C_donneurs.donneurs_ennemi_abattu(c); c.actif = false; if (pnj == 2 || cas == 1) { break; }
                    } }
                }
                if (pas == 3) { J.fprintf(J.stderr, "  objectif atteint : à rendre %d\n", C_donneurs.donneur_a_quete(pnj)); C_donneurs.donneur_parler(pnj); }
                if (pas == 4) { int xa = J.archer.xp; C_archer.xp_requis(); int xapres = xa; C_hud.test_bouton_centre(0, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; J.fprintf(J.stderr, "  rendue (xp avant %d)\n", xapres); }
                test_entrees_etape++;
            }
            /* Fermer les dialogues restés ouverts d'une case à l'autre. */
            if (i >= 8 && pnj < 3 && i % 3 == 1 && pas == 0 && test_entrees_etape > 0 && C_hud.dialogue_ouvert && test_entrees_etape % 5 == 0) { C_hud.hud_fermer_dialogue(); }
            // Once etape reaches 30, the reward counts and each giver's offer are printed. The
            // increment to 31 keeps this block from running again.
            if (pnj >= 3 && test_entrees_etape == 30) {
                J.fprintf(J.stderr, "récompenses : bottes %d pèlerine %d pourpoint %d chevalière %d amulette %d potion %d ; poussière restante %d\n", C_objets.inventaire_compter(39), C_objets.inventaire_compter(54), C_objets.inventaire_compter(36), C_objets.inventaire_compter(55), C_objets.inventaire_compter(56), C_objets.inventaire_compter(27), C_objets.inventaire_compter(47));
                for (int k = 0; k < 3; k++) { J.fprintf(J.stderr, "%s : quête proposée %d\n", C_donneurs.donneur_nom(k), C_donneurs.donneur_a_quete(k)); }
                test_entrees_etape++;
            }
        }
        if (J.streq(scenario, "visite")) {
            {
                float vx = 0, vz = 0;
                // VISITE gives x,z, NIVEAU the level (default 8), and AVANCER the first frame of
                // held forward. QUETES restores quest states at frame 6. Frame 100 teleports to
                // (x, z) with heading CAP, and from frame 100 every living creature is held with
                // its health bar shown. Frame 104 prints the elites and their distance.
                if (J.getenv("VISITE")) { J.sscanf((string)J.getenv("VISITE"), "%f,%f", ref vx, ref vz); }
                if (i == 5) { C_archer.archer_fixer_niveau(J.atoi(J.getenv("NIVEAU") ? (string)J.getenv("NIVEAU") : "8"), 0); }
                if (J.getenv("AVANCER") && i >= J.atoi((string)J.getenv("AVANCER"))) { J.plat.touche[J.TJ(0)] = true; }
                if (i == 6 && J.getenv("QUETES")) {
                    C_pnj.pnj_restaurer(1, 1, 4); C_dame.dame_restaurer(2, 1, 0);
                    C_donneurs.donneurs_restaurer("dodinel_numero 0\ndodinel_etat 1\ndodinel_compte 3\nyvain_numero 1\nyvain_etat 2\nyvain_compte 1\nblaise_numero 1\nblaise_etat 1\nblaise_compte 0\n");
                }
                if (i >= 100) { for (int k = 0; k < J.MAX_ENNEMIS; k++)
                        if (J.ennemi_vivant(J.ennemis[k])) { J.ennemis[k].etat = 4; J.ennemis[k].minuterie = 999f; J.ennemis[k].jauge_visible = true; } }
                if (i == 100) {
                    float cap = J.getenv("CAP") ? (float)J.atof((string)J.getenv("CAP")) : 0f;
                    C_archer.archer_teleporter(J.V3(vx, C_monde.hauteur(vx, vz), vz), cap);
                    J.archer.cam_lacet = cap;
                }
                if (i == 104) { for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].actif && J.ennemis[k].elite) { J.fprintf(J.stderr, "chef : %s à %.0f m\n", C_ennemis.ennemi_nom(J.ennemis[k]), J.dist2d(J.ennemis[k].pos.x, J.ennemis[k].pos.z, J.archer.pos.x, J.archer.pos.z)); } } }
            }
        }
        if (J.streq(scenario, "camelot")) {
            // At frame 3, eight straight paths from test_entrees_essais are walked without the
            // game loop, in town coordinates u, w centred on (540, 180). Each walk stops wherever
            // archer_collisions holds it, and the stop point is printed next to the target.
            if (i == 3) {
                float wref = 120f;
                for (int k = 0; k < 8; k++) {
                    var d = J.V3(540f + test_entrees_essais[k].x0, 0, 180f + test_entrees_essais[k].z0);
                    d.y = C_monde.hauteur(d.x, d.z);
                    var e = J.V3(test_entrees_essais[k].x1 - test_entrees_essais[k].x0, 0, test_entrees_essais[k].z1 - test_entrees_essais[k].z0);
                    // e is scaled to a 0.1 step, and (int)(nb / 0.1f) steps cover the length. The
                    // first path, from (−140, 2.5) to (−60, 2.5), is 80 long, so about 800 steps.
                    float nb = J.len3(e); e = J.mul3(e, 0.1f / nb);
                    // Each step adds e, lets archer_collisions return the allowed point, and snaps
                    // y to the ground before the next step.
                    for (int s = 0; s < (int)(nb / 0.1f); s++) { d = C_archer.archer_collisions(J.add3(d, e)); d.y = C_monde.hauteur(d.x, d.z); }
                    J.fprintf(J.stderr, "camelot, %s : arrêt en u %.1f w %.1f (visé %.0f %.0f)\n", test_entrees_essais[k].nom, d.x - 540, d.z - 180, test_entrees_essais[k].x1, test_entrees_essais[k].z1);
                }
                // With wref = 120, the heights are sampled at the centre (540, 180), at (410,
                // 180), at (650, 290) and at (360, 180). Then the six workshop positions from
                // ville_atelier are printed relative to the centre.
                J.fprintf(J.stderr, "camelot : sol au centre %.2f, à la porte %.2f, coin %.2f, à 60 m dehors %.2f\n",
                    C_monde.hauteur(540, 180), C_monde.hauteur(540 - wref - 10, 180), C_monde.hauteur(540 + wref - 10, 180 + wref - 10), C_monde.hauteur(540 - wref - 60, 180));
                 for (int k = 0; k < 6; k++) {
                    var p = C_ville.ville_atelier(k, ref J.poubelle);
                    J.fprintf(J.stderr, "atelier %s : %.0f %.0f\n", C_metiers.NOMS_METIERS[k], p.x - 540, p.z - 180);
                }
            }
        }
        if (J.streq(scenario, "gaste")) {
            // Frame 100 sets level 19 and Gauvain's quest state and keeps the last active creature
            // with chef 5. It tallies living creatures by species and prints species 9 and 10 with
            // the chef's level and health. Frames 102 and 104 each deal 1e6 and print the outcome,
            // and frame 106 talks to giver 3.
            if (i == 100) {
                C_archer.archer_fixer_niveau(19, 0);
                C_donneurs.donneurs_restaurer("gauvain_numero 3\ngauvain_etat 1\ngauvain_compte 0\n");
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].actif && J.ennemis[k].chef == 5) { chevalier_vert = J.ennemis[k]; } }
                int[] camp = new int[12]; for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemi_vivant(J.ennemis[k])) { camp[J.ennemis[k].espece]++; } }
                J.fprintf(J.stderr, "gaste : ours %d, félons %d, Chevalier Vert %s (niv. %d, %d PV)\n", camp[9], camp[10], chevalier_vert != null ? "présent" : "absent", chevalier_vert != null ? chevalier_vert.niveau : 0, chevalier_vert != null ? (int)chevalier_vert.pv_max : 0);
            }
            if (i == 102 && chevalier_vert != null) {
                bool mort1 = C_ennemis.ennemi_blesser(chevalier_vert, 1e6f);
                J.fprintf(J.stderr, "1er coup mortel : mort %d, PV %d, phase %d\n", mort1, (int)chevalier_vert.pv, chevalier_vert.phase_boss);
            }
            if (i == 104 && chevalier_vert != null) {
                bool mort2 = C_ennemis.ennemi_blesser(chevalier_vert, 1e6f);
                // Credit and loot follow only when this second blow reports a kill.
                if (mort2) { C_donneurs.donneurs_ennemi_abattu(chevalier_vert); C_objets.butin_generer(chevalier_vert); }
                J.fprintf(J.stderr, "2e coup mortel : mort %d ; butin %d objets (%d %d %d %d), %d deniers\n", mort2, chevalier_vert.nb_butin, chevalier_vert.butin[0], chevalier_vert.butin[1], chevalier_vert.butin[2], chevalier_vert.butin[3], chevalier_vert.deniers);
                J.fprintf(J.stderr, "Gauvain : quête à rendre %d\n", C_donneurs.donneur_a_quete(3));
            }
            if (i == 106) { C_donneurs.donneur_parler(3); }
        }
        if (J.streq(scenario, "guerrier")) {
            // avant is the unit forward vector of the camera yaw, recomputed on each call and used
            // to place creatures 2 or 14 in front.
            v3 avant = J.V3(J.sinf_(J.archer.cam_lacet), 0f, J.cosf_(J.archer.cam_lacet));
            if (i == 5) {
                // Frame 5 makes a level-6 class-1 archer at full health with no creatures. Frame 8
                // spawns a 5000-health species-1 dummy 2 ahead, facing the archer, and holds it
                // each frame until frame 59. Key 33 fires at frames 12, 28 and 44, with damage
                // printed at 26, 42 and 62.
                J.archer.classe = 1; C_archer.archer_fixer_niveau(6, 0); C_archer.archer_maj_equipement();
                J.archer.pv = J.archer.pv_max;
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { J.ennemis[k].actif = false; }
            }
            if (i == 8) {
                var pb = J.add3(J.archer.pos, J.mul3(avant, 2f)); pb.y = C_monde.hauteur(pb.x, pb.z);
                gobelin_mannequin = C_ennemis.ennemi_creer(1, pb, pb);
                // The heading is the camera yaw plus π, so the dummy faces the archer.
                gobelin_mannequin.pv = gobelin_mannequin.pv_max = 5000f; gobelin_mannequin.cap = J.archer.cam_lacet + (float)Math.PI;
                gobelin_mannequin.etat = 4; gobelin_mannequin.minuterie = 999f;
                test_entrees_pv0 = gobelin_mannequin.pv;
                J.fprintf(J.stderr, "guerrier niv. %d : %d PV, armure %d, coup %d\n", J.archer.niveau, (int)J.archer.pv_max, C_archer.archer_armure_classe(), (int)C_archer.archer_degats_coup());
            }
            if (gobelin_mannequin != null && i > 8 && i < 60) { gobelin_mannequin.etat = 4; gobelin_mannequin.minuterie = 999f; }
            if (i == 12 || i == 28 || i == 44) { J.plat.touche[33] = J.plat.frappe[33] = true; }
            if (i == 26 || i == 42 || i == 62) {
                // Damage is the drop since the last snapshot, and the snapshot is taken again
                // after each print, so each line shows one blow's damage.
                J.fprintf(J.stderr, "coup %d : combo %d, dégâts %d, rage %d\n", i, J.archer.combo, (int)(test_entrees_pv0 - gobelin_mannequin.pv), (int)J.archer.rage);
                test_entrees_pv0 = gobelin_mannequin.pv;
            }
            if (i == 64) {
                gobelin_mannequin.etat = 6; gobelin_mannequin.pv = gobelin_mannequin.pv_max;
                C_ennemis.ennemi_fixer_niveau(gobelin_mannequin, 6);
                // Health is set after ennemi_fixer_niveau, so 5000 replaces whatever the level
                // change computed.
                gobelin_mannequin.pv = gobelin_mannequin.pv_max = 5000f;
                J.archer.pv = J.archer.pv_max; test_entrees_pv_a = J.archer.pv; J.archer.rage = 0;
            }
            // Key 45 is held and the heading kept on the camera yaw over frames 64 to 123; frames
            // 124 to 183 then run without it. Both 60-frame windows start from full health, so the
            // two printed losses compare directly.
            if (i >= 64 && i < 124) { J.plat.touche[45] = true; J.archer.cap = J.archer.cam_lacet; }
            if (i == 124) {
                J.fprintf(J.stderr, "écu levé : %d PV perdus, rage %d\n", (int)(test_entrees_pv_a - J.archer.pv), (int)J.archer.rage);
                J.archer.pv = J.archer.pv_max; test_entrees_pv_a = J.archer.pv;
            }
            if (i == 184) { J.fprintf(J.stderr, "sans l'écu : %d PV perdus\n", (int)(test_entrees_pv_a - J.archer.pv)); gobelin_mannequin.actif = false; J.archer.pv = J.archer.pv_max; }
            if (i == 188) {
                var pb = J.add3(J.archer.pos, J.mul3(avant, 2f)); pb.y = C_monde.hauteur(pb.x, pb.z);
                gobelin_mannequin = C_ennemis.ennemi_creer(1, pb, pb); gobelin_mannequin.pv = gobelin_mannequin.pv_max = 5000f;
                gobelin_mannequin.etat = 4; gobelin_mannequin.minuterie = 999f;
                test_entrees_pv0 = gobelin_mannequin.pv;
                // Frame 188 spawns a fresh 5000-health dummy, sets rage to 100 and uses bar slot
                // 0; frame 210 prints the damage.
                J.archer.rage = 100; C_barre.barre_utiliser(0);
            }
            if (i == 210) { J.fprintf(J.stderr, "frappe héroïque : %d dégâts, rage %d\n", (int)(test_entrees_pv0 - gobelin_mannequin.pv), (int)J.archer.rage); gobelin_mannequin.actif = false; }
            if (i == 214) {
                var pl = J.add3(J.archer.pos, J.mul3(avant, 14f)); pl.y = C_monde.hauteur(pl.x, pl.z);
                // Frame 214 places a held species-2 wolf 14 ahead and sets rage to 0. Frame 216
                // uses bar slot 1 and prints the distance, and frame 240 prints the distance,
                // entrave and rage.
                loup_charge = C_ennemis.ennemi_creer(2, pl, pl); loup_charge.etat = 4; loup_charge.minuterie = 999f;
                J.archer.rage = 0; J.archer.cam_tangage = 0.12f;
            }
            if (i == 216) { C_barre.barre_utiliser(1); J.fprintf(J.stderr, "charge lancée, distance %.1f m\n", J.dist2d(J.archer.pos.x, J.archer.pos.z, loup_charge.pos.x, loup_charge.pos.z)); }
            if (i == 240) { J.fprintf(J.stderr, "après la charge : distance %.1f m, loup étourdi %.1f s, rage %d\n", J.dist2d(J.archer.pos.x, J.archer.pos.z, loup_charge.pos.x, loup_charge.pos.z), loup_charge.entrave, (int)J.archer.rage); }
            if (i == 250) {
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { J.ennemis[k].actif = false; }
                for (int k = 0; k < 4; k++) {
                    float dir = k * (float)Math.PI / 2f;
                    // Places four wolves on a circle of radius 2.2 at angles k × π/2, at (2.2, 0),
                    // (0, 2.2), (−2.2, 0) and (0, −2.2) from the archer, each with 3000 health.
                    var pln = J.add3(J.archer.pos, J.V3(J.cosf_(dir) * 2.2f, 0, J.sinf_(dir) * 2.2f)); pln.y = C_monde.hauteur(pln.x, pln.z);
                    test_entrees_meute[k] = C_ennemis.ennemi_creer(2, pln, pln);
                    test_entrees_meute[k].pv = test_entrees_meute[k].pv_max = 3000f; test_entrees_meute[k].etat = 4; test_entrees_meute[k].minuterie = 999f;
                }
                J.archer.rage = 100;
                C_archer.archer_fixer_niveau(6, 0);
                C_barre.barre_utiliser(2);
            }
            if (i == 275) {
                // A wolf counts as hit when its health is below the 3000 it was given at frame
                // 250.
                int ko = 0; for (int k = 0; k < 4; k++) { ko += test_entrees_meute[k].pv < 3000f ? 1 : 0; }
                J.fprintf(J.stderr, "tourbillon : %d loups touchés sur 4, rage %d\n", ko, (int)J.archer.rage);
            }
        }
        // The steps are not in frame order in the code: frame 4 prints the list, frame 12 picks
        // character 1, and frame 16 enters the game. Each step prints its result, and the early
        // return skips every later block.
        if (J.streq(scenario, "liste")) {
            if (i == 16) { C_personnages.test_personnages_entrer(); J.fprintf(J.stderr, "en jeu : liste %d, souris capturée %d\n", C_personnages.liste_ouverte, J.plat.souris_capturee); }
            if (i == 12) { C_personnages.test_personnages_choisir(1); J.fprintf(J.stderr, "choisi : %s, %s niv. %d, %d PV, souris capturée %d\n", J.archer.nom, C_archer.nom_classe(J.archer.classe), J.archer.niveau, (int)J.archer.pv_max, J.plat.souris_capturee); }
            if (i == 4) { J.fprintf(J.stderr, "liste : ouverte %d, %d personnages, joué %d (%s, %s niv. %d)\n", C_personnages.liste_ouverte, C_personnages.personnages_nombre(), C_personnages.perso_courant, J.archer.nom, C_archer.nom_classe(J.archer.classe), J.archer.niveau); }
            image++; return;
        }
        // Frame 4 opens a new creation from the list, frame 8 sets class 1, and frame 12 moves to
        // creation step 1 with an empty name. Frames 13 and 15 inject typed text, and keys 14 and
        // 28 fire at frames 14 and 22. Frames 18 and 24 print the typed name and the saved file.
        if (J.streq(scenario, "nouveau")) {
            if (i == 4) { if (C_personnages.liste_ouverte) { C_personnages.test_personnages_nouveau(); } J.fprintf(J.stderr, "création : ouverte %d, joué %d\n", C_creation.creation_ouverte, C_personnages.perso_courant); }
            if (i == 8) { J.archer.classe = 1; C_archer.archer_maj_equipement(); }
            if (i == 12) { C_creation.test_creation_etape(1); J.archer.nom = ""; }
             if (i == 13) { J.plat.saisie = J.tronquer("Lancelot", 999); J.plat.nb_saisie = 8; }
            if (i == 14) { J.plat.touche[14] = J.plat.frappe[14] = true; }
            if (i == 15) {  J.plat.saisie = J.tronquer("t", 999); J.plat.nb_saisie = 1; }
            if (i == 18) { J.fprintf(J.stderr, "nom tapé : « %s »\n", J.archer.nom); }
            if (i == 22) { J.plat.touche[28] = J.plat.frappe[28] = true; }
            // The file length is capped at 62, so a 300-character file prints 62 and a missing
            // file prints −1.
            if (i == 24) { var f = J.plat_lire_fichier(C_personnages.fichier_personnage(C_personnages.perso_courant)); int t = f == null ? -1 : Math.Min(f.Length, 62);
                J.fprintf(J.stderr, "créé : %s (%s) à l'emplacement %d, fichier %d octets, création %d\n", J.archer.nom, C_archer.nom_classe(J.archer.classe), C_personnages.perso_courant, t, C_creation.creation_ouverte); }
            image++; return;
        }
        // Frame 150 deals 1e6 to every living creature with a chef number, generates its loot,
        // moves the archer to (−202, −104) and records the game time. Later frames print how long
        // each chef number took to have a living creature again.
        if (J.streq(scenario, "chefs")) {
            if (i == 150) {
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].chef != 0) { C_ennemis.ennemi_blesser(J.ennemis[k], 1e6f); C_objets.butin_generer(J.ennemis[k]); } }
                C_archer.archer_teleporter(J.V3(-202f, C_monde.hauteur(-202f, -104f), -104f), 0); test_entrees_mort_t = (float)J.temps_jeu;
            }
            if (test_entrees_mort_t > 0f) {
                // test_entrees_mort_t starts at −1, so the scan waits for frame 150. Chef numbers
                // 1 to 39 already marked in test_entrees_revenus are skipped on later frames.
                for (int j = 1; j < 40; j++) { if (test_entrees_revenus[j] == 0) { for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].chef == j) { test_entrees_revenus[j] = 1; J.fprintf(J.stderr, "%s revenu après %.0f s\n", C_ennemis.chef_nom(j), (float)J.temps_jeu - test_entrees_mort_t); } } } }
            }
            if (i > 150) { J.archer.pv = J.archer.pv_max; }
        }
        if (J.streq(scenario, "en_ligne")) {
            int role = J.getenv("ROLE") ? J.atoi((string)J.getenv("ROLE")) : 1;
            if (i == 3) {
                J.archer.nom = J.tronquer(role == 1 ? "Perceval" : "Lancelot", 999);
                if (role == 2) { J.archer.classe = 1; C_archer.apparence.cheveux = 5; C_archer.apparence.barbe = 0; C_archer.archer_appliquer_apparence(); C_objets.equipement[3] = 49; C_objets.equipement[0] = 48; C_archer.archer_maj_equipement(); }
                C_reseau.reseau_connecter("127.0.0.1");
            }
            if (role == 2 && i == 5) { C_archer.archer_teleporter(J.V3(0.5f, C_monde.hauteur(0.5f, 3), 3), (float)Math.PI); }
            // Role 2 stands at (0.5, 3) facing π from frame 5 and clicks every 14th frame after
            // frame 30; role 1 keeps a fixed camera. Every 20th frame, both print the network
            // status and the first remote player found.
            if (role == 2 && i > 30 && (i % 14) == 0) { J.plat.bouton[0] = true; J.plat.bouton_clic[0] = true; }
            if (role == 2 && i > 5) { J.archer.cam_lacet = (float)Math.PI; }
            if (role == 1) { J.archer.cam_lacet = 0f; J.archer.cam_tangage = 0.15f; J.archer.cam_dist = 6f; }
            if ((i % 20) == 0) {
                var autre = J.V3(0, 0, 0); bool vu = false;
                // The loop stops at the first remote index for which reseau_distant returns true,
                // leaving its position in autre. With none found, autre stays at the origin and vu
                // prints 0.
                for (int k = 0; k < C_reseau.reseau_nb_distants() && !vu; k++) { vu = C_reseau.reseau_distant(k, ref autre); }
                J.fprintf(J.stderr, "joueur %d image %d : %s · %d joueurs · autre vu %d à %.1f %.1f\n", role, i, C_reseau.reseau_statut(), C_reseau.reseau_nb_joueurs(), vu, autre.x, autre.z);
            }
        }
        // Frame 5 enters the instance at level 12 with its creatures removed. Frame 8 then runs
        // the whole wall test inside one call, calling archer_maj directly, and sets quitter when
        // done.
        if (J.streq(scenario, "murs")) {
            if (i == 5) { C_archer.archer_fixer_niveau(12, 0); C_instance.instance_entrer();
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].instance) { J.ennemis[k].actif = false; } } }
            if (i == 8) {
                int ncase = C_instance.instance_test_nb_cases();
                int mallers = 0, solides = 0, nessais = 0;
                J.plat.touche[17] = true;
                // Each cell is tried in 16 directions and two passes, the second with key 57
                // pressed every ninth step. With ncase = 4 that is 16 × 16 × 2 = 512 runs.
                for (int v = 0; v < ncase * ncase; v++) { for (int d = 0; d < 16; d++) { for (int p = 0; p < 2; p++) {
                    C_archer.archer_teleporter(C_instance.instance_test_centre(v % ncase, v / ncase), 0f);
                    // The 0.05 offset keeps the 16 directions off the exact axes.
                    J.archer.cam_lacet = d * J.TAU / 16f + 0.05f;
                    var av = J.archer.pos; nessais++;
                    for (int k = 0; k < 50; k++) {
                        // Key 42 is held 14 steps out of every 20, and the yaw weaves by 0.04 per
                        // step in runs of five, so each 50-step run weaves instead of going
                        // straight.
                        J.plat.touche[42] = (k % 20) < 14; J.plat.touche[57] = p != 0 && (k % 9) == 0;
                        J.archer.cam_lacet += (k % 10) < 5 ? 0.04f : -0.04f;
                        // Every seventh step (k = 0, 7, 14 …) uses a longer step of 0.05; the
                        // others use 1/30.
                        C_archer.archer_maj(k % 7 == 0 ? 0.05f : 1 / 30f);
                        // Crossings are counted on every run, but from the sixth one on the break
                        // comes before the print, so only the first five are named by cell and
                        // direction. A run also stops the first time the archer ends inside solid
                        // rock at height 1.
                        if (C_instance.instance_test_traversee(av, J.archer.pos)) { mallers++; if (mallers >= 6) { break; } J.fprintf(J.stderr, "TRAVERSÉE case %d dir %d\n", v, d); break; }
                        if (C_instance.instance_solide(J.V3(J.archer.pos.x, 1f, J.archer.pos.z))) { solides++; break; }
                        av = J.archer.pos;
                    }
                } } }
                J.plat.touche[17] = J.plat.touche[42] = J.plat.touche[57] = false;
                J.fprintf(J.stderr, "murs : %d courses, %d traversées, %d fois dans la pierre\n", nessais, mallers, solides);
                 J.plat.quitter = true;
            }
        }
        if (J.streq(scenario, "parcours")) {
            // Frame 5 enters the instance as in murs. Frame 8 steers the archer toward the door at
            // (1048, 82) along instance_chemin, in steps of 1/60 for up to 3600 steps, until
            // instance_dans_crypte is true or the archer stops moving.
            if (i == 5) { C_archer.archer_fixer_niveau(12, 0); C_instance.instance_entrer();
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].instance) { J.ennemis[k].actif = false; } } }
            if (i == 8) {
                var porte = J.V3(1048f, 0f, 82f);
                J.plat.touche[17] = J.plat.touche[42] = true;
                int pas = 0;
                float bloque = 0f;
                var avant = J.archer.pos;
                for (; pas < 3600 && !C_instance.instance_dans_crypte(J.archer.pos); pas++) {
                    var but = C_instance.instance_chemin(J.archer.pos, porte);
                    J.archer.cam_lacet = J.atan2f_(but.x - J.archer.pos.x, but.z - J.archer.pos.z);
                    C_archer.archer_maj(1 / 60f);
                    // bloque grows by 1/60 for every step that moves less than 0.001 and falls
                    // back to 0 as soon as the archer moves. About 120 still steps in a row push
                    // it past 2 and end the run.
                    bloque = J.len3(J.sub3(J.archer.pos, avant)) < 0.001f ? bloque + 1 / 60f : 0f;
                    avant = J.archer.pos;
                    if (bloque > 2f) { break; }
                }
                J.plat.touche[17] = J.plat.touche[42] = false;
                // pas / 60 converts steps to seconds, so 3600 steps print as 60. The position is
                // printed relative to (1000, 0).
                J.fprintf(J.stderr, "parcours : crypte atteinte %d en %.0f s (bloqué %d) à %.1f %.1f\n", C_instance.instance_dans_crypte(J.archer.pos), pas / 60f, bloque > 2f, J.archer.pos.x - 1000f, J.archer.pos.z - 0f);
                 J.plat.quitter = true;
            }
        }
        // For every cell, four axis directions and three series of 1 to 3 hits, the archer is
        // placed 3 from the cell centre through archer_deplacer. It is then hit for 1 damage from
        // 0.6 behind along dir and refilled after each hit. n counts the tries, and npass counts
        // those that end through a wall or inside rock.
        if (J.streq(scenario, "recul")) {
            if (i == 5) { C_archer.archer_fixer_niveau(12, 0); C_instance.instance_entrer();
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].instance) { J.ennemis[k].actif = false; } } }
            if (i == 8) {
                int ncase = C_instance.instance_test_nb_cases();
                int npass = 0, n = 0;
                for (int c = 0; c < ncase * ncase; c++) {
                    for (int o = 0; o < 4; o++) { for (int l = 0; l < 3; l++) {
                        var cc = C_instance.instance_test_centre(c % ncase, c / ncase);
                        // o = 0 to 3 gives the directions +x, −x, +z and −z.
                        float dx = o == 0 ? 1f : o == 1 ? -1f : 0f, dz = o == 2 ? 1f : (o == 3 ? -1f : 0f);
                        var dir = J.V3(dx, 0, dz);
                        var debut = C_archer.archer_deplacer(cc, J.mul3(dir, 3f));
                        C_archer.archer_teleporter(debut, 0);
                        J.archer.pv = J.archer.pv_max; J.archer.mort = false;
                        var av = J.archer.pos;
                        for (int j = 0; j <= l; j++) { C_archer.archer_blesser(1f, J.sub3(J.archer.pos, J.mul3(dir, .6f))); J.archer.pv = J.archer.pv_max; }
                        // Any movement over 0.001 after the hits is printed as knock-back still
                        // being present.
                        if (J.len3(J.sub3(av, J.archer.pos)) > .001f) { J.fprintf(J.stderr, "RECUL encore présent\n"); }
                        // The comparison case jumps 1.1 in a single archer_collisions call from
                        // the same start. Its crossings are summed in test_entrees_ancien, which
                        // is static and so is not reset between frames.
                        var prox = C_archer.archer_collisions(J.add3(debut, J.mul3(dir, 1.1f)));
                        if (C_instance.instance_test_traversee(debut, prox)) { test_entrees_ancien++; }
                        // Printed once, on the last try: the last cell, with o = 3 and l = 2.
                        if (c == ncase * ncase - 1 && o == 3 && l == 2) { J.fprintf(J.stderr, "ancien recul (1,1 m d'un coup) : %d passages\n", test_entrees_ancien); }
                         n++;
                        if (C_instance.instance_test_traversee(debut, J.archer.pos)
                            || C_instance.instance_solide(J.V3(J.archer.pos.x, 1f, J.archer.pos.z))) { npass++; }
                    } }
                }
                J.fprintf(J.stderr, "recul : %d essais, %d passages au travers d'un mur\n", n, npass);
                 J.plat.quitter = true;
            }
        }
        if (J.streq(scenario, "metiers")) {
            // Frame 6 stands the archer beside deposit 0. DEUX learns two trades and checks that a
            // third is refused; otherwise all six trades are marked learned. Key 18 at frames 10,
            // 74 and 164 gathers, mines and skins, each printed 60 frames later. Frame 224 also
            // crafts a potion, then a ring away from the anvil and frame 228 crafts one at it.
            if (i == 6) {
                C_archer.archer_teleporter(J.add3(C_metiers.test_gisement(0), J.V3(0.8f, 0f, 0.8f)), 0f);
                // !metier_apprendre(5) prints 1 when the third trade is refused.
                if (J.getenv("DEUX")) { C_metiers.metier_apprendre(0); C_metiers.metier_apprendre(3); J.fprintf(J.stderr, "métiers : troisième refusé %d, appris %d\n", !C_metiers.metier_apprendre(5), C_metiers.metiers_nb_appris()); }
                else { for (int k = 0; k < 6; k++) { C_metiers.metier_appris[k] = true; } }
            }
            if (i == 10) { J.plat.touche[18] = J.plat.frappe[18] = true; }
            if (i == 70) {
                J.fprintf(J.stderr, "sauge : %d, herboristerie %d\n", C_objets.inventaire_compter(61), C_metiers.metiers[0]);
                C_archer.archer_teleporter(J.add3(C_metiers.test_gisement(3), J.V3(1f, 0f, 1f)), 0f);
            }
            if (i == 74) { J.plat.touche[18] = J.plat.frappe[18] = true; }
            if (i == 134) {
                J.fprintf(J.stderr, "cuivre : %d, minage %d\n", C_objets.inventaire_compter(64), C_metiers.metiers[1]);
                var ps = J.add3(J.archer.pos, J.V3(0f, 0f, 3f)); ps.y = C_monde.hauteur(ps.x, ps.z);
                if (J.getenv("PREMIER")) { J.ennemis[0].actif = false; }   // la bête prend le premier emplacement
                sanglier_a_depecer = C_ennemis.ennemi_creer(0, ps, ps);
                // Frame 134 spawns a species-0 creature 3 ahead, kills it, and empties its loot
                // and deniers, so skinning alone feeds the count printed at frame 224.
                C_ennemis.ennemi_blesser(sanglier_a_depecer, 1e6f); sanglier_a_depecer.nb_butin = 0; sanglier_a_depecer.deniers = 0;
            }
            if (i == 160) { C_archer.archer_teleporter(J.add3(sanglier_a_depecer.pos, J.V3(0.8f, 0f, 0.8f)), 0f); }
            if (i == 164) { J.plat.touche[18] = J.plat.frappe[18] = true; }
            if (i == 224) {
                J.fprintf(J.stderr, "cuir : %d, dépeçage %d\n", C_objets.inventaire_compter(11), C_metiers.metiers[2]);
                C_objets.inventaire_ajouter(61); C_objets.inventaire_ajouter(61); C_objets.inventaire_ajouter(61);
                J.fprintf(J.stderr, "potion fabriquée : %d, alchimie %d\n", C_metiers.test_fabriquer(26), C_metiers.metiers[3]);
                C_objets.inventaire_ajouter(64); C_objets.inventaire_ajouter(64);
                 J.fprintf(J.stderr, "anneau loin de l'enclume : %d\n", C_metiers.test_fabriquer(9));
                C_archer.archer_teleporter(J.add3(C_metiers.test_enclume(), J.V3(1.2f, 0f, 0f)), 0f);
            }
            if (i == 228) { J.fprintf(J.stderr, "anneau à l'enclume : %d, forge %d\n", C_metiers.test_fabriquer(9), C_metiers.metiers[5]); J.plat.touche[37] = J.plat.frappe[37] = true; }
        }
        if (J.streq(scenario, "druide")) {
            // Frame 5 makes a level-6 class-2 archer at 40 % health with 1000 mana and no
            // creatures. Frame 8 adds two 800-health goblins at (−1.5, 9) and (1.5, 12), facing
            // the archer and held from frame 9 to 69 unless LIBRES is set. Keys 2, 33, 3 and 4
            // fire at frames 10, 26, 36 and 40.
            if (i == 5) {
                C_archer.archer_teleporter(J.V3(-20, 0f, -20), 0f);
                J.archer.classe = 2; C_archer.archer_fixer_niveau(6, 0); C_archer.archer_maj_equipement(); J.archer.pv = J.archer.pv_max * 0.4f; J.archer.mana = 1000;
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { J.ennemis[k].actif = false; }
                J.archer.cam_lacet = J.archer.cap = 0f; J.archer.cam_tangage = 0.12f;
            }
            if (i == 8) {
                for (int k = 0; k < 2; k++) {
                    var pg = J.add3(J.archer.pos, J.V3(-1.5f + 3 * k, 0f, 9 + 3 * k)); pg.y = C_monde.hauteur(pg.x, pg.z);
                    gobelins_druide[k] = C_ennemis.ennemi_creer(1, pg, pg); gobelins_druide[k].cap = (float)Math.PI;
                    gobelins_druide[k].etat = 4; gobelins_druide[k].minuterie = 999f; gobelins_druide[k].pv = gobelins_druide[k].pv_max = 800f;
                }
            }
            if (i > 8 && i < 70) { for (int k = 0; k < 2; k++) if (gobelins_druide[k] && J.ennemi_vivant(gobelins_druide[k]) && !J.getenv("LIBRES")) { gobelins_druide[k].etat = 4; gobelins_druide[k].minuterie = 999f; } }
            if (i == 10) { J.plat.touche[2] = J.plat.frappe[2] = true; }
            if (i == 12) { J.fprintf(J.stderr, "après le soin : %d / %d PV, mana %d / %d\n", (int)J.archer.pv, (int)J.archer.pv_max, (int)J.archer.mana, (int)J.archer.mana_max); }
            // From frame 14 to 36 the camera yaw follows goblin 0, so key 33 at frame 26 aims at
            // it.
            if (i >= 14 && i < 37) { J.archer.cam_lacet = J.atan2f_(gobelins_druide[0].pos.x - J.archer.pos.x, gobelins_druide[0].pos.z - J.archer.pos.z); J.archer.cam_tangage = 0.2f; }
            if (i == 26) { J.plat.touche[33] = J.plat.frappe[33] = true; }
            if (i == 37) { J.fprintf(J.stderr, "trait de lune : gobelin %d / %d PV\n", (int)gobelins_druide[0].pv, (int)gobelins_druide[0].pv_max); }
            if (i == 36) { J.plat.touche[3] = J.plat.frappe[3] = true; }
            if (i == 38) { J.fprintf(J.stderr, "ronces : entravé %.1f s\n", gobelins_druide[0].entrave); }
            if (i == 40) { J.plat.touche[4] = J.plat.frappe[4] = true; }
            // Frame 70 counts active creatures marked allie and prints both goblins' health and
            // the mana left.
            if (i == 70) {
                int allies = 0;
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].actif && J.ennemis[k].allie) { allies++; } }
                J.fprintf(J.stderr, "esprit : %d ; gobelins %d et %d PV ; mana %d\n", allies, (int)gobelins_druide[0].pv, (int)gobelins_druide[1].pv, (int)J.archer.mana);
            }
        } if (J.streq(scenario, "carte")) {
            // Restores quest states, opens the map with key 39 at frame 10 and prints its state on
            // frames 12 to 19. Frame 16 puts the cursor 150 left of centre with a wheel step of 2.
            // Key 1 at frame 20 is checked at frame 22, in the line labelled Échap.
            if (i == 6) {
                C_pnj.pnj_restaurer(1, 1, 4); C_dame.dame_restaurer(2, 1, 0);
                C_donneurs.donneurs_restaurer("dodinel_numero 0\ndodinel_etat 1\ndodinel_compte 3\nyvain_numero 1\nyvain_etat 2\nyvain_compte 1\nblaise_numero 1\nblaise_etat 1\nblaise_compte 0\n");
            }
            if (i == 10) { J.plat.touche[39] = J.plat.frappe[39] = true; }
            if (i >= 12 && i <= 19) { J.fprintf(J.stderr, "image %d : grande carte %d\n", i, C_carte.grande_carte_ouverte); }
            if (i == 16) { J.plat.souris_x = J.plat.largeur / 2 - 150; J.plat.souris_y = J.plat.hauteur / 2; J.plat.molette = 2; }
            if (i == 20) { J.plat.touche[1] = J.plat.frappe[1] = true; }
            if (i == 22) { J.fprintf(J.stderr, "après Échap : grande carte %d, menu %d\n", C_carte.grande_carte_ouverte, C_hud.menu_pause); }
        } if (J.streq(scenario, "carte7b")) {
            // Runs ten 24-frame trials from frame 10: qfn is the trial and qab the frame within
            // it, so frame 58 starts trial 2. Each trial closes and reopens the map, centres on
            // the frame and right-clicks. It then moves the cursor into zone 6 at its own height,
            // left-clicks at qab 14 and prints at qab 20.
            int qfn = (i - 10) / 24, qab = (i - 10) % 24;
            if (i >= 10 && qfn < 10) {
                if (qab == 0 && C_carte.grande_carte_ouverte) { C_carte.grande_carte_basculer(); }
                if (qab == 2) { J.plat.souris_x = 809; J.plat.souris_y = 500; C_carte.grande_carte_basculer(); }
                if (qab == 5) { int cx = 0, cy = 0; C_carte.carte_centre_cadre(ref cx, ref cy); J.plat.souris_x = cx; J.plat.souris_y = cy; }
                if (qab == 6) { J.plat.bouton[1] = J.plat.bouton_clic[1] = true; }
                if (qab == 7) { J.plat.bouton[1] = false; }
                if (qab >= 10) {
                    float qt = 0f, qbb = 0f, cxx = 0f, cyy = 0f;
                    C_carte.carte_zone_ecran(6, ref qt, ref qbb);
                    C_carte.carte_centre_ecran(6, ref cxx, ref cyy);
                    // The cursor height runs through ten evenly spaced points of zone 6, at (qfn +
                    // 0.5) / 10 of its span; with a zone from 600 to 700, trial 3 uses 635.
                    J.plat.souris_x = (int)cxx; J.plat.souris_y = (int)(qt + (qbb - qt) * (qfn + .5f) / 10f);
                    if (qab == 10) { J.fprintf(J.stderr, "essai " + qfn + " : y " + J.plat.souris_y + " dans la zone du bas " + (int)qt + "-" + (int)qbb + " ; " + C_carte.carte_etat() + "\n"); }
                }
                if (qab == 14) { J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
                if (qab == 15) { J.plat.bouton[0] = false; }
                if (qab == 20) { J.fprintf(J.stderr, "  après le clic : " + C_carte.carte_etat() + "\n"); }
            }
        } if (J.streq(scenario, "carte7")) {
            // Same trial layout as carte7b, but with seven trials, one per zone qfn, and the
            // cursor placed at each zone's centre.
            int qfn = (i - 10) / 24, qab = (i - 10) % 24;
            if (i >= 10 && qfn < 7) {
                if (qab == 0 && C_carte.grande_carte_ouverte) { C_carte.grande_carte_basculer(); }
                if (qab == 2) { J.plat.souris_x = 809; J.plat.souris_y = 500; C_carte.grande_carte_basculer(); }
                if (qab == 5) { int cx = 0, cy = 0; C_carte.carte_centre_cadre(ref cx, ref cy); J.plat.souris_x = cx; J.plat.souris_y = cy; }
                if (qab == 6) { J.plat.bouton[1] = J.plat.bouton_clic[1] = true; }
                if (qab == 7) { J.plat.bouton[1] = false; }
                if (qab >= 10) {
                    float cxx = 0f, cyy = 0f;
                    C_carte.carte_centre_ecran(qfn, ref cxx, ref cyy);
                    J.plat.souris_x = (int)cxx; J.plat.souris_y = (int)cyy + 30 /* un peu dans le bas, pas sur le titre */;
                    if (qab == 10) { J.fprintf(J.stderr, "zone " + qfn + " : centre à l'écran " + (int)cxx + " " + (int)cyy + " ; " + C_carte.carte_etat() + "\n"); }
                }
                if (qab == 14) { J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
                if (qab == 15) { J.plat.bouton[0] = false; }
                if (qab == 20) { J.fprintf(J.stderr, "  après le clic : " + C_carte.carte_etat() + "\n"); }
            }
        } if (J.streq(scenario, "carte_zones")) {
            // The cursor is fixed at (809, 500) on every frame and moved to (809, 771) from frame
            // 16. Key 39 fires at frame 6, a right click at 12 and a left click at 20.
            J.plat.souris_x = 809; J.plat.souris_y = 500;
            if (i == 6) { J.plat.touche[39] = J.plat.frappe[39] = true; }
            if (i == 12) { J.plat.bouton[1] = J.plat.bouton_clic[1] = true; }
            if (i >= 16) { J.plat.souris_x = 809; J.plat.souris_y = 771; }
            if (i == 20) { J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
        } if (J.streq(scenario, "sorts")) {
            int tclasse = J.getenv("CLASSE") ? J.atoi((string)J.getenv("CLASSE")) : 0;
            // distMele sets the goblins' distance by class: 2.2 for class 1, 5 for class 2 and 9
            // for any other class; the default class is 0.
            float distMele = tclasse == 1 ? 2.2f : tclasse == 2 ? 5f : 9f;
            if (i == 5) { C_archer.archer_teleporter(J.V3(-20, 0f, -20), 0f);
                J.archer.classe = tclasse;
                C_archer.archer_fixer_niveau(15, 0); C_archer.archer_maj_equipement();
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { J.ennemis[k].actif = false; }
                J.archer.cam_lacet = J.archer.cap = 0f; J.archer.cam_tangage = 0.15f; }
            if (i == 8) {
                for (int k = 0; k < 3; k++) {
                    // Places three 4000-health goblins facing the archer at x −1.6, 0 and 1.6. The
                    // middle one stands at distMele and the other two 1.2 further.
                    var pg = J.add3(J.archer.pos, J.V3((k - 1) * 1.6f, 0f, distMele + (k == 1 ? 0 : 1.2f))); pg.y = C_monde.hauteur(pg.x, pg.z);
                    gobelins_sorts[k] = C_ennemis.ennemi_creer(1, pg, pg); gobelins_sorts[k].cap = (float)Math.PI;
                    gobelins_sorts[k].pv = gobelins_sorts[k].pv_max = 4000f;
                }
            }
            // From frame 9, mana, rage and the goblins' held state are restored on every frame, so
            // each spell test starts from the same resources.
            if (i > 8) { J.archer.mana = 1000f; J.archer.rage = 100f;
                for (int k = 0; k < 3; k++) { if (gobelins_sorts[k] && J.ennemi_vivant(gobelins_sorts[k])) { gobelins_sorts[k].etat = 4; gobelins_sorts[k].minuterie = 999f; } } }
            if (i == 10) {
                J.plat.touche[25] = J.plat.frappe[25] = true;
            }
            if (i == 13) { J.fprintf(J.stderr, "grimoire ouvert : %d\n", C_grimoire.grimoire_ouvert); }
            if (i == 15) { C_grimoire.test_grimoire_icone(3, ref J.plat.souris_x, ref J.plat.souris_y); J.plat.bouton[0] = J.plat.bouton_clic[0] = true; }
            /* Glissement de l'icône vers la case 6 de la barre, sur quatre images. */
            if (i >= 16 && i <= 19) {
                int qx = 0, qy = 0; C_barre.test_case_barre(5, ref qx, ref qy);
                int cx = 0, cy = 0; C_grimoire.test_grimoire_icone(3, ref cx, ref cy);
                J.plat.bouton[0] = i < 19;
                // The drag runs over frames 16 to 19 at fractions 1/4 to 4/4, multiplied before
                // the integer division; with cx 100 and qx 300, frame 17 gives 100 + 200 × 2 / 4 =
                // 200. The button stays down until frame 18 and is released at frame 19, already
                // over bar cell index 5.
                J.plat.souris_x = cx + (qx - cx) * (i - 15) / 4; J.plat.souris_y = cy + (qy - cy) * (i - 15) / 4;
            }
            if (i == 20) { int qx = 0, qy = 0; C_barre.test_case_barre(5, ref qx, ref qy); J.plat.souris_x = qx; J.plat.souris_y = qy; }
            if (i == 21) { J.fprintf(J.stderr, "barre : case 6 = %d (%s)\n", C_barre.barre[5], C_barre.barre[5] >= 0 && C_barre.barre[5] < 100 ? C_archer.competence(C_barre.barre[5]).nom : "?"); }
            if (i == 22) { J.plat.touche[25] = J.plat.frappe[25] = true; }
            if (i == 24) { J.plat.touche[15] = J.plat.frappe[15] = true; }
            // Spells 3 to 7 are tested 14 frames apart at img = 27 + 14 (s − 3), that is frames
            // 27, 41, 55, 69 and 83. The frame before takes health snapshots and sets the archer
            // to 30 %. Frame img + 12 prints the target, the damage to each goblin, the archer's
            // health and entrave.
            for (int s = 3; s < 8; s++) { int img = 27 + (s - 3) * 14;
                if (i == img - 1) {
                    for (int k = 0; k < 3; k++) { test_entrees_pv[k] = gobelins_sorts[k].pv; }
                    J.archer.pv = J.archer.pv_max * 0.3f;
                    // Spell 3 is cast through key 7 pressed one frame early; the others are cast
                    // through archer_competence at frame img.
                    if (s == 3) { J.plat.touche[7] = J.plat.frappe[7] = true; }
                }
                if (i == img && s > 3) { C_archer.archer_competence(s); }
                if (i == img + 12) { var cb = C_archer.ennemi_cible; J.fprintf(J.stderr, "%s : cible %s, dégâts %d / %d / %d, PV archer %d%%, entrave %.1f\n", C_archer.competence(s).nom, cb == gobelins_sorts[0] ? "g0" : cb == gobelins_sorts[1] ? "g1" : cb == gobelins_sorts[2] ? "g2" : "?", (int)(test_entrees_pv[0] - gobelins_sorts[0].pv), (int)(test_entrees_pv[1] - gobelins_sorts[1].pv), (int)(test_entrees_pv[2] - gobelins_sorts[2].pv), (int)(100 * J.archer.pv / J.archer.pv_max), cb != null ? cb.entrave : 0f); } }
        }
        if (J.streq(scenario, "ciblage")) {
            // Frame 5 isolates a level-6 archer. Frame 8 adds three 900-health goblins at x
            // offsets 5, 0 and −5 (px negated) and z 12, 8 and 12. Tab on key 15 is pressed at
            // frames 10, 13, 16 and 19, and each press is printed a frame later.
            if (i == 5) { C_archer.archer_teleporter(J.V3(-20, 0f, -20), 0f); C_archer.archer_fixer_niveau(6, 0);
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { J.ennemis[k].actif = false; }
                J.archer.cam_lacet = J.archer.cap = 0f; J.archer.cam_tangage = 0.15f; }
            if (i == 8) {
                for (int k = 0; k < 3; k++) {
                    float px = (k - 1) * 5f, pz = k == 1 ? 8f : 12f;
                    var pg = J.add3(J.archer.pos, J.V3(-px, 0f, pz)); pg.y = C_monde.hauteur(pg.x, pg.z);
                    gobelins_ciblage[k] = C_ennemis.ennemi_creer(1, pg, pg); gobelins_ciblage[k].cap = (float)Math.PI;
                    gobelins_ciblage[k].pv = gobelins_ciblage[k].pv_max = 900f;
                }
            }
            if (i > 8) { for (int k = 0; k < 3; k++) { if (gobelins_ciblage[k] && J.ennemi_vivant(gobelins_ciblage[k])) { gobelins_ciblage[k].etat = 4; gobelins_ciblage[k].minuterie = 999f; } } }
            if (i == 10 || i == 13 || i == 16 || i == 19) { J.plat.touche[15] = J.plat.frappe[15] = true; }
            if (i == 11 || i == 14 || i == 17 || i == 20) { J.fprintf(J.stderr, "Tab : cible %s\n", C_archer.ennemi_cible == gobelins_ciblage[0] ? "gauche" : C_archer.ennemi_cible == gobelins_ciblage[1] ? "milieu" : C_archer.ennemi_cible == gobelins_ciblage[2] ? "droite" : C_archer.ennemi_cible ? "autre" : "aucune"); }
            // Frame 22 sets only the click flag, not the held button, on goblin 0's projection 0.8
            // above its position. Frame 23 prints the target and mouse capture, frame 24 presses
            // key 33, and frame 40 prints all three health values.
            if (i == 22) { var q = J.projeter_ecran(J.add3(gobelins_ciblage[0].pos, J.V3(0, 0.8f, 0)), out var dq); J.plat.souris_x = (int)q.x; J.plat.souris_y = (int)q.y; J.plat.bouton_clic[0] = true; } if (i == 23) { J.fprintf(J.stderr, "clic : cible %s, souris capturée %d\n", C_archer.ennemi_cible == gobelins_ciblage[0] ? "gauche" : C_archer.ennemi_cible == gobelins_ciblage[1] ? "milieu" : C_archer.ennemi_cible == gobelins_ciblage[2] ? "droite" : C_archer.ennemi_cible ? "autre" : "aucune", J.plat.souris_capturee); } if (i == 24) { J.plat.touche[33] = J.plat.frappe[33] = true; }
            if (i == 40) { J.fprintf(J.stderr, "flèche : gauche %d / %d PV, milieu %d, droite %d\n", (int)gobelins_ciblage[0].pv, (int)gobelins_ciblage[0].pv_max, (int)gobelins_ciblage[1].pv, (int)gobelins_ciblage[2].pv); }
            if (i == 42) { J.plat.souris_x = 200; J.plat.souris_y = 500; J.plat.bouton[1] = J.plat.bouton_clic[1] = true; }
            // Frames 43 to 49 drag with the right button, moving the cursor 20 per frame from
            // (200, 500) with a mouse delta of 15. Frame 49 prints the capture, camera yaw and
            // target, and key 1 at frame 52 is checked at frame 53.
            if (i > 42 && i < 50) { J.plat.bouton[1] = true; J.plat.souris_x = 200 + (i - 42) * 20; J.plat.souris_dx = 15f; }
            if (i == 49) { J.fprintf(J.stderr, "glisser : souris capturée %d, lacet %.2f, cible %s\n", J.plat.souris_capturee, J.archer.cam_lacet, C_archer.ennemi_cible == gobelins_ciblage[0] ? "gauche" : C_archer.ennemi_cible == gobelins_ciblage[1] ? "milieu" : C_archer.ennemi_cible == gobelins_ciblage[2] ? "droite" : C_archer.ennemi_cible ? "autre" : "aucune"); }
            if (i == 52) { J.plat.touche[1] = J.plat.frappe[1] = true; }
            if (i == 53) { J.fprintf(J.stderr, "Échap : cible %s, menu %d\n", C_archer.ennemi_cible == gobelins_ciblage[0] ? "gauche" : C_archer.ennemi_cible == gobelins_ciblage[1] ? "milieu" : C_archer.ennemi_cible == gobelins_ciblage[2] ? "droite" : C_archer.ennemi_cible ? "autre" : "aucune", C_hud.menu_pause); }
        }
        if (J.streq(scenario, "chutes") || J.streq(scenario, "rangs")) {
            // Frame 6 removes every creature and lines up species 0 to 7 at x −8.4 to 8.4 in steps
            // of 2.4, 7 ahead, facing the archer unless FACE is set. MARCHE sets them to etat 6
            // each frame and refills the archer. Without MARCHE they are held and put back in line
            // each frame.
            string coup;
            if (i == 6) {
                C_archer.archer_fixer_niveau(9, 0); J.archer.cam_lacet = 0f; J.archer.cam_tangage = 0.15f; J.archer.cam_dist = 6f;
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { J.ennemis[k].actif = false; }
                for (int k = 0; k < 8; k++) {
                    var pn = J.add3(J.archer.pos, J.V3(-8.4f + k * 2.4f, 0f, 7f)); pn.y = C_monde.hauteur(pn.x, pn.z);
                    var e = test_entrees_rang[k] = C_ennemis.ennemi_creer(test_entrees_esp[k], pn, pn);
                    if (e) { e.cap = J.getenv("FACE") ? 0f : (float)Math.PI; e.etat = test_entrees_esp[k] == 0 ? 0 : 4; e.minuterie = 999f; }
                } }
            if (i > 6 && J.getenv("MARCHE")) { for (int k = 0; k < 8; k++) { if (test_entrees_rang[k] && J.ennemi_vivant(test_entrees_rang[k])) { test_entrees_rang[k].etat = 6; J.archer.pv = J.archer.pv_max; } } }
            if (i > 6 && !J.getenv("MARCHE")) { for (int k = 0; k < 8; k++) { if (test_entrees_rang[k] && J.ennemi_vivant(test_entrees_rang[k])) { test_entrees_rang[k].etat = test_entrees_rang[k].espece == 0 ? 0 : 4; test_entrees_rang[k].minuterie = 999f; test_entrees_rang[k].pos.x = J.archer.pos.x - 8.4f + k * 2.4f; test_entrees_rang[k].pos.z = J.archer.pos.z + 7f; test_entrees_rang[k].cap = J.getenv("FACE") ? 0f : (float)Math.PI; } } }
            // COUP gives the frame of the blow, default 12. Each creature is shaken away from the
            // archer along its offset, and chutes also kills it.
            coup = (string)J.getenv("COUP"); int co = coup != null ? J.atoi(coup) : 12;
            if (i == co) { for (int k = 0; k < 8; k++) { if (test_entrees_rang[k]) { var bx = J.sub3(test_entrees_rang[k].pos, J.archer.pos);
                    C_ennemis.ennemi_secouer(test_entrees_rang[k], bx, 1f);
                    if (J.streq(scenario, "chutes")) { C_ennemis.ennemi_blesser(test_entrees_rang[k], 1e6f); } } } }
        }
        if (J.streq(scenario, "bestiaire")) {
            // Frame 6 lines up species 2 to 7 at x −6.2 to 5.8, 6 ahead (the sixth at 7.2), with
            // the fifth at 60 % health. It also deactivates all species-0 and species-1 creatures.
            // From frame 7 every living creature is held with its health bar shown.
            if (i == 6) {
                C_archer.archer_fixer_niveau(9, 0); J.archer.cam_lacet = 0f; J.archer.cam_tangage = 0.15f; J.archer.cam_dist = 6f;
                int[] bete = { 2, 3, 4, 5, 6, 7 };
                for (int k = 0; k < 6; k++) {
                    var pn = J.add3(J.archer.pos, J.V3(-6.2f + k * 2.4f, 0f, 6f + (k == 5 ? 1.2f : 0f))); pn.y = C_monde.hauteur(pn.x, pn.z);
                    var e = C_ennemis.ennemi_creer(bete[k], pn, pn);
                    if (e) { e.cap = J.getenv("FACE") ? 0f : (float)Math.PI; e.etat = 4; e.minuterie = 999f; if (k == 4) { e.pv *= .6f; } }
                }
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].actif) { if (J.ennemis[k].espece == 0 || J.ennemis[k].espece == 1) { J.ennemis[k].actif = false; } } }
            }
            if (i > 6) { for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemi_vivant(J.ennemis[k])) { J.ennemis[k].etat = 4; J.ennemis[k].minuterie = 999f; J.ennemis[k].jauge_visible = true; } } }
        } if (J.streq(scenario, "catacombes") || J.streq(scenario, "ossuaire") || J.streq(scenario, "crypte")
            || J.streq(scenario, "boss") || J.streq(scenario, "boss_porte") || J.streq(scenario, "poursuite")) {
            // The six instance scenarios share this set-up. NIVEAU gives the level (default 12),
            // and the instance is entered at frame 5. QUETE_VAL sets quest states and prints the
            // lady's quest at frame 153, and frame 8 prints the position and creature counts. TP
            // teleports, PAISIBLE holds all creatures except species 7, and IMMORTEL refills the
            // archer.
            string nv = (string)J.getenv("NIVEAU");
            if (i == 5) { C_archer.archer_fixer_niveau(nv != null ? J.atoi(nv) : 12, 0); C_instance.instance_entrer(); }
            if ((i == 5) && J.getenv("QUETE_VAL")) { C_pnj.pnj_restaurer(1, 3, 0); C_dame.dame_restaurer(2, 1, 0); }
            if (i == 153 && J.getenv("QUETE_VAL")) { int qq = 0, st = 0, aa = 0; C_dame.dame_etat(ref qq, ref st, ref aa);
                J.fprintf(J.stderr, "quête de Viviane : index %d, état %d (2 = à rendre)\n", qq, st);
                }
            // Positions in the instance are printed relative to (1000, 0); compter counts the
            // active instance creatures.
            if (i == 8) { J.fprintf(J.stderr, "dans les catacombes : %d, position %.1f %.1f, créatures %d\n", C_instance.en_instance, J.archer.pos.x - 1000f, J.archer.pos.z - 0f, compter(j => J.ennemis[j].actif && J.ennemis[j].instance)); }
            if (i == 8) {
                int[,] niv = new int[12, 16];
                // & 15 keeps the low four bits of the level, so a level-18 creature counts as 2 in
                // the tally.
                for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].actif && J.ennemis[k].instance) { niv[J.ennemis[k].espece, J.ennemis[k].niveau & 15]++; } }
                for (int e = 0; e < 12; e++) { for (int v = 0; v < 16; v++) { if (niv[e, v] != 0) { J.fprintf(J.stderr, "niveaux : %s niv. %d × %d\n", e == 7 ? "Bréhus" : e == 5 ? "archer" : e == 4 ? "guerrier" : "gardien", v, niv[e, v]); } } }
            }
            var si = (string)J.getenv("TP");
            // TP is x,z,yaw relative to (1000, 0) and is applied at frame 9.
            if (i == 9 && si != null) { float x = 0, z = 0, l = 0; J.sscanf(si, "%f,%f,%f", ref x, ref z, ref l); C_archer.archer_teleporter(J.V3(1000f + x, 0f, 0f + z), l); }
            if (i >= 9 && J.getenv("PAISIBLE")) { for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].espece != 7) { J.ennemis[k].etat = 4; J.ennemis[k].minuterie = 999f; } } }
            if (i >= 9 && J.getenv("IMMORTEL")) { J.archer.pv = J.archer.pv_max; }
            if (J.streq(scenario, "ossuaire") && i == 9) { /* Vers l'Ossuaire. */ C_archer.archer_teleporter(J.V3(1000f + 48f, 0f, 0f + 38f), 0f); }
            if (J.streq(scenario, "crypte") && i == 9) { /* Vers la Crypte. */ C_archer.archer_teleporter(J.V3(1000f + 48f, 0f, 71.5f), 0f); }
            if (J.streq(scenario, "poursuite")) {
                // Frame 10 takes the first living species-4 instance creature and removes every
                // other instance creature except species 7. It puts the archer at (1003, 3) and
                // the creature at (1018, 13), 15 by 10 apart, about 18.0 on the ground, with
                // origin and camp set there, then wounds it by 1. Distance and state are printed
                // at frames 60, 120, 200 and 300.
                if (i == 10) { for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].instance && J.ennemis[k].espece == 4) { squelette_poursuivant = J.ennemis[k]; break; } }
                    if (squelette_poursuivant != null) { for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k] != squelette_poursuivant && J.ennemis[k].instance && J.ennemis[k].espece != 7) { J.ennemis[k].actif = false; } }
                        C_archer.archer_teleporter(J.V3(1000f + 3f, 0f, 0f + 3f), 0f);
                        squelette_poursuivant.pos = J.V3(1000f + 18f, 0f, 0f + 13f); squelette_poursuivant.origine = squelette_poursuivant.pos; squelette_poursuivant.camp = squelette_poursuivant.pos;
                        C_ennemis.ennemi_blesser(squelette_poursuivant, 1f); test_entrees_d0 = J.len3(J.sub3(squelette_poursuivant.pos, J.archer.pos));
                        J.fprintf(J.stderr, "poursuite : départ à %.1f m\n", test_entrees_d0);
                    } } if (squelette_poursuivant != null && i > 10) { J.archer.pv = J.archer.pv_max; } if (squelette_poursuivant != null && (i == 60 || i == 120 || i == 200 || i == 300)) { J.fprintf(J.stderr, "poursuite image %d : squelette à %.1f m (état %d) pos %.1f %.1f\n", i, J.len3(J.sub3(squelette_poursuivant.pos, J.archer.pos)), squelette_poursuivant.etat, squelette_poursuivant.pos.x - 1000f, squelette_poursuivant.pos.z - 0f); }
                }
            if (J.streq(scenario, "boss_porte")) {
                if (i == 9) {
                    // The last active species-7 creature becomes brehus_porte, all other instance
                    // creatures are removed, and the archer moves to (1048, 72.5). From frame 10
                    // the archer is refilled.
                    for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].actif && J.ennemis[k].espece == 7) { brehus_porte = J.ennemis[k]; } }
                    for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].actif && J.ennemis[k].instance && J.ennemis[k].espece != 7) { J.ennemis[k].actif = false; } }
                    C_archer.archer_teleporter(J.V3(1000f + 48f, 0f, 72.5f), 0f);
                }
                if (brehus_porte != null && i > 9) {
                    J.archer.pv = J.archer.pv_max;
                    if (i == 12) { J.fprintf(J.stderr, "boss_porte : avant le tir, état %d, à %.1f m, PV %.0f\n", brehus_porte.etat, J.len3(J.sub3(brehus_porte.pos, J.archer.pos)), brehus_porte.pv_max); }
                    if (i == 15) { C_ennemis.ennemi_blesser(brehus_porte, 10f); }
                    // (i − 15) / 60 gives 1 at frame 75 and 3 at frame 195. After the move to
                    // (1048, 58) at frame 200, (i − 200) / 60 gives 5 at frame 500 and 10 at frame
                    // 800.
                    if (i == 75 || i == 195) { J.fprintf(J.stderr, "boss_porte : %d s après le tir, état %d, à %.1f m de l'archer, parti du trône de %.1f m\n", (i - 15) / 60, brehus_porte.etat, J.len3(J.sub3(brehus_porte.pos, J.archer.pos)), J.len3(J.sub3(brehus_porte.pos, brehus_porte.origine))); }
                    if (i == 200) { C_archer.archer_teleporter(J.V3(1000f + 48f, 0f, 58f), 0f); }
                    if (i > 200 && (i % 60) == 0 && J.getenv("TRACE")) { J.fprintf(J.stderr, "boss_porte trace %d : état %d, à %.1f m, pos %.1f %.1f\n", i, brehus_porte.etat, J.len3(J.sub3(brehus_porte.pos, J.archer.pos)), brehus_porte.pos.x - 1000f, brehus_porte.pos.z - 0f); }
                    if (i == 500 || i == 800) { J.fprintf(J.stderr, "boss_porte : %d s après le recul, état %d, à %.1f m de l'archer, parti du trône de %.1f m\n", (i - 200) / 60, brehus_porte.etat, J.len3(J.sub3(brehus_porte.pos, J.archer.pos)), J.len3(J.sub3(brehus_porte.pos, brehus_porte.origine))); }
                }
            }
            if (J.streq(scenario, "boss")) {
                if (i == 9) {
                    // Frame 9 isolates the species-7 boss and moves the archer to (1048, 78).
                    // Blows of 45 % and 30 % of maximum health at frames 40 and 90 leave 55 % and
                    // then 25 % if nothing else changes its health, and each is printed with the
                    // phase. Frame 41 counts the summoned creatures.
                    for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].actif && J.ennemis[k].espece == 7) { brehus_combat = J.ennemis[k]; } }
                    for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].actif && J.ennemis[k].instance && J.ennemis[k].espece != 7) { J.ennemis[k].actif = false; } }
                    C_archer.archer_teleporter(J.V3(1000f + 48f, 0f, 78f), 0f);
                    J.archer.cam_tangage = 0.25f; J.archer.cam_dist = 7f;
                }
                if (brehus_combat != null) {
                    J.archer.pv = J.archer.pv_max;
                    if (i == 20) { J.fprintf(J.stderr, "boss : état %d (réveillé : %d)\n", brehus_combat.etat, brehus_combat.etat == 6); }
                    if (i == 40) { C_ennemis.ennemi_blesser(brehus_combat, brehus_combat.pv_max * .45f); J.fprintf(J.stderr, "boss à %.0f %% : phase %d\n", 100 * brehus_combat.pv / brehus_combat.pv_max, brehus_combat.phase_boss); }
                    if (i == 41) { int adds = 0; for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].invoque) { adds++; } } J.fprintf(J.stderr, "squelettes invoqués : %d\n", adds); }
                    if (i == 90) { C_ennemis.ennemi_blesser(brehus_combat, brehus_combat.pv_max * .3f); J.fprintf(J.stderr, "boss à %.0f %% : phase %d\n", 100 * brehus_combat.pv / brehus_combat.pv_max, brehus_combat.phase_boss); }
                    // With TUER, frame 140 kills the boss and credits the lady, experience and
                    // loot. Frame 150 moves the archer to the exit at (1048, 82), frame 152 prints
                    // the prompt and frame 154 takes it.
                    if (i == 140 && J.getenv("TUER")) {
                        bool mort = C_ennemis.ennemi_blesser(brehus_combat, 1e6f);
                        if (mort) { C_dame.dame_ennemi_abattu(brehus_combat); C_archer.archer_gagner_xp(C_ennemis.ennemi_xp(brehus_combat)); C_objets.butin_generer(brehus_combat); }
                        J.fprintf(J.stderr, "boss vaincu : %d, butin %d objets, %d deniers, xp %d\n", mort, brehus_combat.nb_butin, brehus_combat.deniers, C_ennemis.ennemi_xp(brehus_combat));
                    }
                    if (i == 150 && J.getenv("TUER")) { J.fprintf(J.stderr, "invite sortie : %d\n", 0); C_archer.archer_teleporter(J.V3(1000f + 48f, 0f, 82f), 0f); }
                    if (i == 152 && J.getenv("TUER")) { J.fprintf(J.stderr, "invite sortie : %d\n", C_instance.instance_invite(false) ? 1 : 0); }
                    if (i == 154 && J.getenv("TUER")) { C_instance.instance_invite(true); J.fprintf(J.stderr, "après le passage : dans les catacombes %d, position %.0f %.0f\n", C_instance.en_instance, J.archer.pos.x, J.archer.pos.z); }
                }
            }
        }
        // Final counter increment for every call that gets this far.
        image++;
    }

    /// <summary>
    /// Called with the frame number n. It captures the frame when CAPTURES lists it (default 30),
    /// then sets quitter once n reaches FIN (default 30).
    /// </summary>
    public static void test_apres_image(int n) {
        /* Images capturées : CAPTURES=a,b,c ; ou une plage continue CAPTURES=a-b. */
        var c = (string)J.getenv("CAPTURES") ?? "30";
        // Both the list and n are wrapped in commas, so CAPTURES 10,30 matches frames 10 and 30
        // but not 3, and a single value such as 5 still matches as ,5,.
        string s = J.fmt(",%s,", c);
        string x = J.fmt(",%d,", n);
        int a = -1, b = -1;
        // A range a-b is tried first; a list like 10,30 parses only one number and fails the
        // two-value test. Range frames get a four-digit zero-padded number, so frame 7 of 5-12
        // ends in _0007.ppm. List frames get the plain number and a stderr line.
        if (c != null && J.sscanf(c, "%d-%d", ref a, ref b) == 2 && n >= a && n <= b) {
            J.rendu_capture(J.fmt("capture_%s_%04d.ppm", scenario, n));
        } else if (J.strstr(s, x) != null) {
            J.rendu_capture(J.fmt("capture_%s_%d.ppm", scenario, n));
            J.fprintf(J.stderr, "capture %d\n", n);
        }
        var fin = (string)J.getenv("FIN");
        // Reaching or passing FIN sets quitter. With neither variable given, frame 30 is both
        // captured and the last frame.
        if (n >= (fin != null ? J.atoi(fin) : 30)) {
            J.plat.quitter = true;
        }
    }

    // ===== Caméra d'un scénario =====
    public static void test_camera() {
        // Three camera overrides are checked in order, each ending the method: VOL flies between
        // two poses, CAMABS fixes one pose, and CAMERA orbits an anchor. With none of them given,
        // the scene camera is left alone.
        var vol = (string)J.getenv("VOL");
        if (vol != null) {
            // Trajectoire lissée entre deux poses (œil et cible), hauteurs relatives au sol.
            float dbl = 0f, dbl2 = 0f; var cl = new float[12];
            // VOL carries fourteen numbers: the start and end call counts, then eye x, height, z
            // and target x, height, z of the first pose, then the same six values for the second
            // pose. Heights are measured above the ground under each point.
            J.sscanf(vol, "%f,%f,%f,%f,%f,%f,%f,%f,%f,%f,%f,%f,%f,%f",
                ref dbl, ref dbl2, ref cl[0], ref cl[1], ref cl[2], ref cl[3], ref cl[4], ref cl[5],
                ref cl[6], ref cl[7], ref cl[8], ref cl[9], ref cl[10], ref cl[11]);
            // u is the clamped fraction of the span, with the span forced to at least 1. For a
            // span from 0 to 100, call 25 gives u = 0.25; a zero span jumps from 0 to 1 in one
            // call.
            float u = J.clampf((test_camera_nv++ - dbl) / J.maxf(dbl2 - dbl, 1f), 0f, 1f);
            // Smoothstep 3u² − 2u³ eases both ends: u = 0.25 becomes 0.15625, and 0.5 stays 0.5.
            u = u * u * (3f - 2f * u);
            float ex = J.lerpf(cl[0], cl[6], u),  ey = J.lerpf(cl[1], cl[7], u), ez = J.lerpf(cl[2], cl[8], u);
            float cx = J.lerpf(cl[3], cl[9], u),  cy = J.lerpf(cl[4], cl[10], u), cz = J.lerpf(cl[5], cl[11], u);
            J.scene.cam_pos = J.V3(ex, C_monde.hauteur(ex, ez) + ey, ez);
            J.scene.cam_cible = J.V3(cx, C_monde.hauteur(cx, cz) + cy, cz);
            J.scene.fov = 50f; return;
        }
        var cab = (string)J.getenv("CAMABS");
        if (cab != null) {
            float cax = 0, cay = 0, caz = 0, ccx = 0, ccy = 0, ccz = 0;
            J.sscanf(cab, "%f,%f,%f,%f,%f,%f", ref cax, ref cay, ref caz, ref ccx, ref ccy, ref ccz);
            // CAMABS is eye x, height, z followed by target x, height, z, with heights again above
            // the ground.
            J.scene.cam_pos = J.V3(cax, C_monde.hauteur(cax, caz) + cay, caz);
            J.scene.cam_cible = J.V3(ccx, C_monde.hauteur(ccx, ccz) + ccy, ccz);
            J.scene.fov = 50f; return;
        }
        var cam = (string)J.getenv("CAMERA");
        if (cam == null) { return; }
        // yaw, distance and height start at 0, 3 and 1.4 before CAMERA is parsed as
        // yaw,dist,height.
        float yaw = 0, dist = 3, hauteur = 1.4f;
        J.sscanf(cam, "%f,%f,%f", ref yaw, ref dist, ref hauteur);
        // The anchor is the archer unless a SUR_ variable moves it. The checks run in order, so
        // the last one given wins. SUR_KEU, SUR_MARCHAND, SUR_ESPECE and SUR_DONNEUR also add the
        // anchor's facing to yaw; SUR_DAME does not.
        float capPnj = 0; v3 pied = J.archer.pos;
        if (J.getenv("SUR_KEU")) {
            pied = C_pnj.test_position_pnj(ref capPnj); yaw += capPnj;
        }
        if (J.getenv("SUR_MARCHAND")) {
            pied = C_marchand.test_position_marchand_n(J.atoi((string)J.getenv("SUR_MARCHAND")), ref capPnj); yaw += capPnj;
        }
        if (J.getenv("SUR_DAME")) {
            pied = C_dame.dame_position();
        }
        if (J.getenv("SUR_ESPECE")) {
            for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].actif && J.ennemis[k].espece == J.atoi((string)J.getenv("SUR_ESPECE"))) { pied = J.ennemis[k].pos; capPnj = J.ennemis[k].cap; yaw += capPnj; break; } }
        }
        if (J.getenv("SUR_CHEF")) {
            // The loop has no break, so the anchor ends on the last active elite whose chef
            // matches SUR_CHEF, or on the last elite of any chef when SUR_CHEF is 0 or less.
            for (int k = 0; k < J.MAX_ENNEMIS; k++) { if (J.ennemis[k].actif && J.ennemis[k].elite) {
                if (J.atoi((string)J.getenv("SUR_CHEF")) <= 0 || J.ennemis[k].chef == J.atoi((string)J.getenv("SUR_CHEF"))) { pied = J.ennemis[k].pos; capPnj = J.ennemis[k].cap; yaw += capPnj; } } }
        }
        if (J.getenv("SUR_DONNEUR")) {
            pied = C_donneurs.donneur_position(J.atoi((string)J.getenv("SUR_DONNEUR"))); yaw += C_donneurs.donneur_rotation(J.atoi((string)J.getenv("SUR_DONNEUR")));
        }
        // The camera sits dist away horizontally along (sin yaw, cos yaw) and 0.2 above the target
        // point. CAMERA 0,3,1.4 on an anchor P gives target P + (0, 1.4, 0) and eye P + (0, 1.6,
        // 3).
        var cible = J.add3(pied, J.V3(0, hauteur, 0));
        J.scene.cam_pos = J.add3(cible, J.V3(J.sinf_(yaw) * dist, 0.2f, J.cosf_(yaw) * dist));
        J.scene.cam_cible = cible;
        J.scene.fov = 40f; /* vue serrée, pour les vues éloignées */
    }

    /// <summary>
    /// Counts the creature indices from 0 to MAX_ENNEMIS − 1 for which f returns true.
    /// </summary>
    private static int compter(Func<int, bool> f) { int n = 0; for (int k = 0; k < J.MAX_ENNEMIS; k++) { n += f(k) ? 1 : 0; } return n; }
    /// <summary>
    /// Keeps the low 24 bits of hasard_u32 and divides by 2²⁴, giving values from 0 up to 1 − 2⁻²⁴;
    /// 0x800000 gives 0.5. graine_globale is passed to hasard_u32 by reference.
    /// </summary>
    private static float hasard() { return (J.hasard_u32(ref graine_globale) & 0xFFFFFFu) / (float)0x1000000; }
    /// <summary>
    /// Maps hasard onto the range a to b: with hasard at 0.5, hasard_entre(2, 4) gives 3.
    /// </summary>
    private static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }
    /// <summary>
    /// Shared seed, which starts at 12345 on each run.
    /// </summary>
    static uint graine_globale = 12345u;
    /// <summary>Les cadres des lieux nommés : x, z, lacet de vue, distance de caméra.</summary>
    private static readonly float[,] cadres_lieux = { { 450f, -538f, (float)Math.PI / 2, 9f }, { -462f, -576f, -(float)Math.PI / 2, 10f },
        { 400f, -732f, (float)Math.PI, 9f }, { -446f, -1080f, -2.25f, 9f }, { -291f, -1464f, -2.7f, 8f },
        { 464f, -1526f, -(float)Math.PI / 2, 9f }, { 50f, -1654f, (float)Math.PI, 12f },
        { -430f, -1760f, -2.2f, 10f }, { 0f, -1868f, (float)Math.PI, 10f }, { -300f, -1430f, (float)Math.PI, 12f },
        { -48f, -1522f, -2.3f, 9f } };
    /// <summary>
    /// Open-house count returned by test_interieur at frame 6 of camelot_maison and used only in
    /// that frame's print.
    /// </summary>
    private static int nb_maisons_ouvertes = 0;
    /// <summary>Départs du scénario « barriere » : x, z, cap.</summary>
    private static readonly float[,] departs_barriere = { { 280f, -45f, 0f }, { 313f, -30f, -1.5708f },
        { 255f, 0f, 1.5708f }, { 290f, 25f, 3.1416f } };
    /// <summary>
    /// Step of the donneurs plan: 0 to 29 while givers remain, 30 for the summary and 31 after it.
    /// </summary>
    private static int test_entrees_etape = 0;
    /// <summary>L'espèce que chaque PNJ donneur fait abattre, par cas ; -1 : objets à rapporter.</summary>
    private static readonly int[,] test_entrees_cibles = { { 2, 2 }, { 3, 3 }, { 4, -1 } };
    /// <summary>Tracés contre les murs de Camelot : départ, arrivée visée (u, w) et nom.</summary>
    private static readonly (float x0, float z0, float x1, float z1, string nom)[] test_entrees_essais = {
        (-140f, 2.5f, -60f, 2.5f, "grande porte → place"), (-60f, 2.5f, 32f, 2.5f, "place → château (grand-rue)"),
        (18f, 0f, 68f, 0f, "porte du château → donjon"), (-140f, 30f, -110f, 30f, "courtine est"),
        (-40f, 0f, -40f, 105f, "rue du Nord"), (-40f, -70f, -110f, -70f, "rue des Artisans"),
        (-100f, -50f, -100f, -20f, "atelier → (mur)"), (0f, 62f, 0f, 140f, "courtine nord"),
    };
    /// <summary>
    /// The four wolves spawned at frame 250 of guerrier.
    /// </summary>
    private static Ennemi[] test_entrees_meute = J.nouveaux<Ennemi>(4);
    /// <summary>
    /// Game time recorded when the chefs are killed at frame 150. It stays at −1 until then, which
    /// keeps the respawn scan off.
    /// </summary>
    private static float test_entrees_mort_t = -1f;
    /// <summary>
    /// One flag per chef number from 1 to 39 (index 0 unused), set once a living creature with that
    /// number is seen again.
    /// </summary>
    private static int[] test_entrees_revenus = new int[40];
    /// <summary>
    /// Crossings found by the single 1.1 jump comparison in recul, summed over all tries.
    /// </summary>
    private static int test_entrees_ancien = 0;
    /// <summary>
    /// Creatures spawned by druide; each slot is overwritten when the scenario calls ennemi_creer.
    /// </summary>
    private static Ennemi[] gobelins_druide = J.nouveaux<Ennemi>(2);
    private static Ennemi[] gobelins_sorts = J.nouveaux<Ennemi>(3);
    /// <summary>
    /// Health of the three sorts goblins, taken the frame before each spell.
    /// </summary>
    private static float[] test_entrees_pv = new float[3];
    private static Ennemi[] gobelins_ciblage = J.nouveaux<Ennemi>(3);
    private static Ennemi[] test_entrees_rang = J.nouveaux<Ennemi>(8);
    /// <summary>
    /// Species for each place in the chutes and rangs line, 0 to 7 starting from the left offset of
    /// −8.4.
    /// </summary>
    private static readonly int[] test_entrees_esp = { 0, 1, 2, 3, 4, 5, 6, 7 };
}
