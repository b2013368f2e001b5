/*
 * Builds the playable world once, then updates and draws it each frame. monde_construire runs the
 * builders in a fixed order and times each step. It then fills the 15 decor materials, uploads the
 * non-empty decor lots and places the non-player characters, and only after that seeds the
 * enemies, the spawn timers and the instances. monde_maj keeps the fire brightness in energie_feu
 * and runs the respawn timers and zone announcements; all of that timer work is skipped inside an
 * instance. monde_dessiner resets the base lighting, blends each region's mood on top by camera
 * position, draws everything, and adds at most 12 point lights, including the fires that use
 * energie_feu.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Le monde jouable : le terrain, les lots de décor, les camps, les ennemis et leur repeuplement,
/// l'ambiance de chaque région. monde_construire, monde_maj, monde_dessiner + les aides privées.
///
/// Les variables d'état du module sont des champs static ; monde_dessiner n'alloue rien dans la
/// boucle de jeu.
/// </summary>
public static partial class C_monde
{
    /* Sire Keu et le marchand devant la cité, le marchand de la tour au bord de la rivière,
       la dame sur la rive de la mare. */
    private static void placer_sire_keu()
    {
        // Sire Keu stands 9 units to one side of the point passed to C_ville.ville_point (-104,
        // 9). He is given an angle of J.PI. The obstacle at his position takes his height pk.y, so
        // it sits on his ground.
        v3 pk = C_ville.ville_point(-104, 9);
        C_pnj.pnj_init(pk, J.PI);
        J.obstacle(pk.x, pk.z, .45f, 2, pk.y);

        // The cave merchant mirrors Sire Keu on the other side of the same spot (z -9).
        // ang_marchand stays 0 and is reused at the end to place the stall in front of him.
        v3 pm = C_ville.ville_point(-104, -9);
        float ang_marchand = 0;
        C_marchand.marchand_init(J.V3(pm.x, pm.y, pm.z), ang_marchand);

        /* le marchand de la tour : 12 mètres le long de l'axe de la rivière */
        float rx = 80, rz = -96;
        // Dividing by rl turns (80, -96) into a unit direction, since rl is built from 80² + 96² =
        // 15616 (about 124.96). That gives roughly (0.640, -0.768).
        float rl = J.sqrtf_(rx * rx + rz * rz);
        rx /= rl;
        rz /= rl;
        // The tower merchant goes 12 m from (-80, 96) along that direction: tx ≈ -80 + 7.68 =
        // -72.32 and tz ≈ 96 - 9.22 = 86.78. His height comes from the terrain at that point.
        float tx = -80 + rx * 12f;
        float tz = 96 + rz * 12f;
        float ty = hauteur(tx, tz);
        // The facing angle comes from the same unit direction, so the merchant looks along the
        // river axis.
        C_marchand.marchand_ajouter_tour(J.V3(tx, ty, tz), J.atan2f_(rx, rz));
        J.obstacle(tx, tz, .45f, 2, ty);

        /* la dame : à 43 m du centre de la mare, puis on avance tant qu'on a les pieds dans l'eau */
        float mx = 96, mz = 76;
        // The same normalisation on (96, 76): the length is about 122.44, which gives roughly
        // (0.784, 0.621).
        float ml = J.sqrtf_(mx * mx + mz * mz);
        mx /= ml;
        mz /= ml;
        // The starting point is 43 m from (-96, -76) along that direction: dx ≈ -62.29 and dz ≈
        // -49.31.
        float dx = -96 + mx * 43;
        float dz = -76 + mz * 43;
        // The threshold -0.45 is 0.15 above the pond surface, which monde_dessiner draws at -0.6.
        // The walk moves in 0.5 m steps and makes at most 40 of them, so the lady ends up at most
        // 20 m beyond the starting point even if the ground stays low.
        for (int n = 0; n < 40 && hauteur(dx, dz) < -.6f + .15f; n++)
        {
            // Each step continues outward along the same direction, away from the pond centre.
            dx += mx * .5f;
            dz += mz * .5f;
        }
        // The height is read after the walk, so the lady and her obstacle stand on the final
        // ground point.
        float dy = hauteur(dx, dz);
        C_dame.dame_init(J.V3(dx, dy, dz), J.atan2f_(mx, mz));
        J.obstacle(dx, dz, .45f, 2, dy);

        /* le marchand et son étal devant lui */
        J.obstacle(pm.x, pm.z, .45f, 2, pm.y);
        // With ang_marchand = 0, sa is 0 and ca is 1. The stall obstacle therefore lands 0.8 ahead
        // on z, at (pm.x, pm.z + 0.8). It is wider (0.95) and lower (1.2) than the character
        // obstacles. Changing the merchant's angle moves the stall with it.
        float sa = J.sinf_(ang_marchand), ca = J.cosf_(ang_marchand);
        J.obstacle(pm.x + sa * .8f, pm.z + ca * .8f, .95f, 1.2f, pm.y);
    }


    /* ==================================================================================== */
    /* monde_construire — le terrain, les lots, les camps, les ennemis, le repeuplement. */
    /* ==================================================================================== */

    public static void monde_construire()
    {
        // Each step gets its own Stopwatch, so each journal line reports the time of that single
        // builder and not a running total.
        var su = Stopwatch.StartNew();
        // The terrain is built first. Every later call that reads hauteur, including
        // placer_sire_keu and the spawns, depends on it.
        construire_terrain();
        J.journal("  construire_terrain : %d ms", (int)su.ElapsedMilliseconds);

        var su1 = Stopwatch.StartNew();
        construire_lac();
        J.journal("  construire_lac : %d ms", (int)su1.ElapsedMilliseconds);

        var su2 = Stopwatch.StartNew();
        construire_foret();
        J.journal("  construire_foret : %d ms", (int)su2.ElapsedMilliseconds);

        var su3 = Stopwatch.StartNew();
        construire_herbe();
        J.journal("  construire_herbe : %d ms", (int)su3.ElapsedMilliseconds);

        var su4 = Stopwatch.StartNew();
        construire_cercle();
        J.journal("  construire_cercle : %d ms", (int)su4.ElapsedMilliseconds);

        var su5 = Stopwatch.StartNew();
        construire_tour();
        J.journal("  construire_tour : %d ms", (int)su5.ElapsedMilliseconds);

        var su6 = Stopwatch.StartNew();
        construire_cibles();
        J.journal("  construire_cibles : %d ms", (int)su6.ElapsedMilliseconds);

        var su7 = Stopwatch.StartNew();
        construire_camp();
        J.journal("  construire_camp : %d ms", (int)su7.ElapsedMilliseconds);

        var su8 = Stopwatch.StartNew();
        construire_lande();
        J.journal("  construire_lande : %d ms", (int)su8.ElapsedMilliseconds);

        var su9 = Stopwatch.StartNew();
        construire_gaste();
        J.journal("  construire_gaste : %d ms", (int)su9.ElapsedMilliseconds);

        var su10 = Stopwatch.StartNew();
        construire_avalon();
        J.journal("  construire_avalon : %d ms", (int)su10.ElapsedMilliseconds);

        var su11 = Stopwatch.StartNew();
        construire_gorre();
        J.journal("  construire_gorre : %d ms", (int)su11.ElapsedMilliseconds);

        var su12 = Stopwatch.StartNew();
        construire_sud();
        J.journal("  construire_sud : %d ms", (int)su12.ElapsedMilliseconds);

        var su13 = Stopwatch.StartNew();
        construire_douvres();
        J.journal("  construire_douvres : %d ms", (int)su13.ElapsedMilliseconds);

        var su14 = Stopwatch.StartNew();
        // The town and the places are built after all the region builders and before the decor
        // lots are uploaded.
        C_ville.ville_construire();
        J.journal("  ville_construire : %d ms", (int)su14.ElapsedMilliseconds);

        var su15 = Stopwatch.StartNew();
        C_lieux.lieux_construire();
        J.journal("  lieux_construire : %d ms", (int)su15.ElapsedMilliseconds);

        /* les matériaux des lots du décor */
        Materiau m;

        // Materials 0 to 14 are each set from a fresh mat_simple or mat_peint value before their
        // fields are changed. That way settings from one material are not carried into the next
        // through the shared variable m.
        m = J.mat_simple(J.RVB(1, 1, 1));
        mt_lots[0] = J.nouveau_mat(m);
        m = J.mat_simple(J.RVB(1, 1, 1));
        // Index 1 is stone: texture 11 at scale 0.33, so one texture tile covers about 3 m, with
        // heavy moss and roughness.
        m.surface = 1;
        m.mousse = .7f;
        m.rugosite = .9f;
        m.enveloppe = .2f; /* la pierre */
        m.tex = 11;
        m.tex_echelle = .33f; /* un carré de pierre par 3 m */
        mt_lots[1] = J.nouveau_mat(m);
        // Index 2 is wood with repere_objet set. Its texture follows the piece, so a moved or
        // rotated piece keeps its grain.
        m = J.mat_simple(J.RVB(1, 1, 1));
        m.surface = 2;
        m.rugosite = .8f;
        m.repere_objet = true; /* en repère objet : la texture suit la pièce */
        m.tex = 16;
        m.tex_echelle = .55f; /* le bois */
        m.tex_archi = true;
        mt_lots[2] = J.nouveau_mat(m);
        /* la toile */
        m = J.mat_peint(J.RVB(1, 1, 1), 1.6f, .2f);
        m.double_face = true;
        m.motif = 1;
        m.motif_echelle = 3;
        m.rugosite = .95f;
        m.tex = 23;
        m.tex_echelle = 1.1f;
        m.tex_teinte = .1f;
        // Index 3 is cloth; it is double-sided and uses a painted base with pattern 1.
        mt_lots[3] = J.nouveau_mat(m);
        /* le cuir */
        m = J.mat_simple(J.RVB(1, 1, 1));
        m.surface = 3;
        m.mousse = .4f;
        m.rugosite = .9f;
        m.double_face = true;
        m.enveloppe = .2f;
        m.tex = 9;
        m.tex_echelle = .36f;
        m.tex_archi = true;
        // Index 4 is leather, also double-sided. Index 5 below is shiny steel.
        mt_lots[4] = J.nouveau_mat(m);
        m = J.mat_simple(J.RVB(1, 1, 1));
        m.brillant = true; /* l'acier */
        m.enveloppe = .2f;
        m.tex = 21;
        m.tex_echelle = .9f;
        mt_lots[5] = J.nouveau_mat(m);
        // Index 6 is gold: a tinted base, shiny, plus a slight warm emission.
        m = J.mat_simple(J.RVB(.79f, .64f, .15f));
        m.brillant = true; /* l'or */
        m.emission = J.RVB(.04f, .02f, 0);
        mt_lots[6] = J.nouveau_mat(m);
        // Index 7 is a near-black unlit material that casts no shadow. Index 8 is an unlit green
        // glow with a strong emission.
        m = J.mat_simple(J.RVB(.01f, .008f, .008f));
        m.sans_eclairage = true; /* un vide qui boit la lumiere */
        m.sans_ombre_portee = true;
        mt_lots[7] = J.nouveau_mat(m);
        m = J.mat_simple(J.RVB(.3f, 1f, .45f));
        m.sans_eclairage = true; /* une lueur verte */
        m.emission = J.RVB(.5f, 2.2f, .7f);
        m.sans_ombre_portee = true;
        mt_lots[8] = J.nouveau_mat(m);
        /* la pierre moussue */
        m = J.mat_simple(J.RVB(1, 1, 1));
        m.surface = 1;
        m.mousse = 1;
        m.rugosite = .95f;
        m.enveloppe = .4f;
        m.tex = 10;
        m.tex_echelle = .4f;
        mt_lots[9] = J.nouveau_mat(m);
        m = J.mat_peint(J.RVB(1, 1, 1), 1.4f, .22f);
        m.rugosite = .55f;
        m.enveloppe = .15f;
        m.tex = 17;
        m.tex_echelle = .55f;
        m.tex_archi = true;
        m.tex_teinte = .25f;
        mt_lots[10] = J.nouveau_mat(m); /* les façades peintes */
        // Index 12 is set before index 11. Only the array index matters here, not the order of the
        // assignments.
        m = J.mat_simple(J.RVB(.75f, .4f, 1));
        m.sans_eclairage = true; /* une lueur violette */
        m.emission = J.RVB(1.4f, .45f, 2.2f);
        m.sans_ombre_portee = true;
        mt_lots[12] = J.nouveau_mat(m);

        m = J.mat_simple(J.RVB(1, 1, 1));
        m.surface = 3;
        m.mousse = .12f;
        m.rugosite = .85f;
        m.enveloppe = .2f; /* le mur au lierre */
        m.tex = 24;
        m.tex_echelle = .42f;
        m.tex_archi = true;
        mt_lots[11] = J.nouveau_mat(m);

        /* les enduits : le blanc, puis la chaux */
        m = J.mat_peint(J.RVB(1, 1, 1), 1.2f, .12f);
        m.rugosite = .9f;
        m.enveloppe = .25f;
        m.tex = 13;
        m.tex_echelle = .4f;
        m.tex_archi = true;
        m.tex_teinte = .15f;
        mt_lots[13] = J.nouveau_mat(m);
        m = J.mat_peint(J.RVB(1, 1, 1), 1.4f, .22f);
        m.rugosite = .5f;
        m.enveloppe = .15f;
        m.tex = 18;
        m.tex_echelle = .6f;
        m.tex_archi = true;
        m.tex_teinte = .2f;
        mt_lots[14] = J.nouveau_mat(m);

        int i;
        // A lot with no elements (s.n == 0) gets a null mesh. monde_dessiner checks for null and
        // skips it, so an empty lot costs nothing at draw time.
        for (i = 0; i < 15; i++)
            m_lots[i] = lots[i].s.n > 0 ? J.envoyer(lots[i]) : null;
        var su16 = Stopwatch.StartNew();
        // The archer is initialised after the lots are uploaded and before the characters are
        // placed.
        C_archer.archer_init();
        J.journal("  archer_init : %d ms", (int)su16.ElapsedMilliseconds);

        var su17 = Stopwatch.StartNew();
        placer_sire_keu();
        J.journal("  placer_sire_keu : %d ms", (int)su17.ElapsedMilliseconds);

        var su18 = Stopwatch.StartNew();
        C_donneurs.donneurs_init();
        J.journal("  donneurs_init : %d ms", (int)su18.ElapsedMilliseconds);

        var su19 = Stopwatch.StartNew();
        // The enemies are initialised before monde_repeupler, which fills the world with its first
        // population.
        C_ennemis.ennemis_init();
        J.journal("  ennemis_init : %d ms", (int)su19.ElapsedMilliseconds);

        var su20 = Stopwatch.StartNew();
        monde_repeupler();
        J.journal("  monde_repeupler : %d ms", (int)su20.ElapsedMilliseconds);
        // The timers start at their full delays after the first population. The first regular
        // respawn therefore only comes one full period later; for the moor that is 20 s.
        minuteur_sangliers = DELAI_APPARITION;
        minuteur_gobelins = DELAI_GOBELIN;
        minuteur_lande = 20;

        var su21 = Stopwatch.StartNew();
        construire_carte();
        J.journal("  construire_carte : %d ms", (int)su21.ElapsedMilliseconds);

        var su22 = Stopwatch.StartNew();
        C_instance.instance_construire(); /* les instances — après le monde */
        J.journal("  instance_construire : %d ms", (int)su22.ElapsedMilliseconds);
    }

    /* les rôdeurs de la Terre Gaste : ceux restés loin sont libérés, on en refait apparaître près de l'archer */
    private static void renouveler_rodeurs()
    {
        int n = 0;
        for (int i = 0; i < J.MAX_ENNEMIS; i++)
        {
            Ennemi e = J.ennemis[i];
            // A bear counts as a roamer only if all of these hold: it is alive, it is outside an
            // instance, it is more than 60 m from the bear camp at (-165, -715), it is not elite,
            // it has no special name, and its camp point lies in the Gaste. Camp bears and named
            // bears are never touched here.
            if (!J.ennemi_vivant(e) || e.instance || e.espece != C_ennemis.OURS || J.dist2d(e.camp.x, e.camp.z, -165f, -715f) < 60f || e.elite || !string.IsNullOrEmpty(e.nom_special) || !monde_dans_gaste(e.camp.x, e.camp.z)) continue;
            // A roamer more than 150 m from the archer and not in E_AGGRO is deactivated and its
            // mo is released. A bear chasing the archer is kept and counted even when far away.
            if (J.dist2d(e.pos.x, e.pos.z, J.archer.pos.x, J.archer.pos.z) > 150f && e.etat != C_ennemis.E_AGGRO) { e.actif = false; J.mo_liberer(e.mo); }
            else n++;
        }
        // The refill stops when at least 5 roaming bears are still counted, or when the archer is
        // outside the Gaste. Bears far away have already been released above. So leaving the zone
        // empties it, and nothing is created there until the archer returns.
        if (n >= 5 || !monde_dans_gaste(J.archer.pos.x, J.archer.pos.z)) return;
        // The spawn makes up to 40 random tries and creates at most one bear per call. Because the
        // function runs every 8 s, the roaming group grows by at most one bear every 8 s. Example:
        // with 3 bears nearby, one is added now and another 8 s later.
        for (int t = 0; t < 40; t++)
        {
            // Each try picks a point on a ring 30 to 60 m around the archer, so a bear never
            // appears right on top of him.
            float ang = hasard() * J.TAU, r = hasard_entre(30f, 60f);
            float x = J.archer.pos.x + J.cosf_(ang) * r, z = J.archer.pos.z + J.sinf_(ang) * r;
            // A point is rejected if it falls outside the box z in [-1140, -470], |x| ≤ 740.
            if (z > -470 || z < -1140 || J.absf(x) > 740) continue;
            // A point is also rejected within 60 m of the knight camp (170, -835), within 45 m of
            // (-20, -995), within 60 m of the bear camp, or when gene(x, z, 2) is true.
            if (J.dist2d(x, z, 170, -835) < 60 || J.dist2d(x, z, -20, -995) < 45 || J.dist2d(x, z, -165f, -715f) < 60 || gene(x, z, 2f)) continue;
            v3 p = J.V3(x, hauteur(x, z), z);
            // The bear's position and camp point are both set to the spawn point.
            C_ennemis.ennemi_creer(C_ennemis.OURS, p, p);
            break;
        }
    }


    /* ==================================================================================== */
    /* monde_maj */
    /* ==================================================================================== */

    public static void monde_maj(float dt)
    {
        /* les feux brûlent tout le temps — y compris dans l'instance */
        float t = (float)J.temps_jeu;
        // The two sine waves give energie_feu a range of 2.6 ± 0.7, so from 1.9 to 3.3.
        // monde_dessiner multiplies the fire light colours by this value.
        energie_feu = 2.6f + J.sinf_(t * 13) * .4f + J.sinf_(t * 7.3f) * .3f;

        // This return comes before every timer decrement, so all respawn countdowns are frozen
        // while inside an instance.
        if (C_instance.en_instance) return; /* les apparitions, en bas, ne concernent que le monde ouvert */

        /* les camps de la lande et les camps secondaires se repeuplent toutes les 20 s */
        minuteur_lande -= dt;
        // The moor timer is reset to 20 instead of having 20 added, so any lag beyond zero is
        // dropped.
        if (minuteur_lande <= 0)
        {
            minuteur_lande = 20;
            // Each camp gets at most one new enemy per 20 s tick, and only while its count within
            // 60 m of its centre is below its cap.
            if (compter_pres(C_ennemis.LOUP_GRIS, 208, -156, 60) < MAX_LOUPS) apparaitre_lande(C_ennemis.LOUP_GRIS);
            if (compter_pres(C_ennemis.BRIGAND, -224, -104, 60) < MAX_BRIGANDS) apparaitre_lande(C_ennemis.BRIGAND);
            // Secondary camp k is only refilled while the archer is within 700 m of it and its
            // count is below CAMPS[k].max.
            for (int k = 0; k < NB_CAMPS; k++) /* les camps secondaires, quand l'archer est à moins de 700 m */
                if (compter_camp(k) < CAMPS[k].max && J.dist2d(J.archer.pos.x, J.archer.pos.z, CAMPS[k].x, CAMPS[k].z) < 700)
                    apparaitre_camp(k);
            if (compter_pres(C_ennemis.OURS, -165f, -715f, 60) < MAX_OURS) apparaitre_lande(C_ennemis.OURS);
            if (compter_pres(C_ennemis.CHEVALIER, 170, -835, 60) < MAX_FELONS) apparaitre_lande(C_ennemis.CHEVALIER);
        }
        /* les sangliers reviennent */
        minuteur_sangliers -= dt;
        // The boar and goblin timers add their delay instead of resetting. This keeps a steady
        // average rhythm, though a very long frame can leave the timer still at or below zero and
        // fire again on the next frame.
        if (minuteur_sangliers <= 0) { minuteur_sangliers += DELAI_APPARITION; renouveler_sangliers(); }
        /* les gobelins reviennent */
        minuteur_gobelins -= dt;
        if (minuteur_gobelins <= 0) { minuteur_gobelins += DELAI_GOBELIN; renouveler_gobelins(); }
        maj_chefs(dt);
        /* les rôdeurs, toutes les 8 s */
        if ((minuteur_rodeurs -= dt) <= 0) { minuteur_rodeurs = 8; renouveler_rodeurs(); }
        /* le nom de la zone — une fois par passage d'une zone à l'autre */
        int nz = monde_zone(J.archer.pos.x, J.archer.pos.z);
        // No announcement is made when the previous zone is negative, or when the zone has not
        // changed. Since monde_maj_zone is overwritten every frame, a banner is shown only once
        // per border crossing.
        if (monde_maj_zone >= 0 && nz != monde_maj_zone)
            C_hud.hud_annoncer(nz == 6 ? "La côte de Douvres\nniveaux 61 à 70" :
                        nz == 5 ? "La Terre Gaste\nniveaux 51 à 60" :
                        nz == 4 ? "Le pays de Norgales\nniveaux 41 à 50" :
                        nz == 3 ? "Le Royaume de Gorre\nniveaux 31 à 40" :
                        nz == 2 ? "Les Marais d'Avalon\nniveaux 21 à 30" :
                        nz != 0 ? "La Gaste Forêt\nniveaux 11 à 20" :
                        "Forêt de Brocéliande\nniveaux 1 à 10", 3f);
        monde_maj_zone = nz;
        /* la garde : tant qu'elle compte moins de 5 hommes, un de plus toutes les 30 secondes */
        if ((minuteur_garde -= dt) <= 0)
        {
            minuteur_garde = 30f;
            // A single guard is added each time, so reaching GARDE_CAVERNE from zero takes several
            // 30 s periods.
            if (compter_garde() < GARDE_CAVERNE) apparaitre_garde();
        }
    }


    /* ==================================================================================== */
    /* monde_dessiner */
    /* ==================================================================================== */

    public static void monde_dessiner()
    {
        /* l'ambiance de base : ciel bleu, horizon chaud, brume légère ; chaque région vient
           ensuite peindre la sienne par-dessus. */
        J.scene.ciel_haut = J.RVB(.16f, .4f, .86f);
        // Every field is set back to the base values each frame. This is why the regional blends
        // below never pile up from one frame to the next.
        J.scene.ciel_horizon = J.RVB(.98f, .8f, .56f);
        J.scene.sol_ambiant = J.RVB(.42f, .48f, .3f);
        J.scene.soleil_dir = J.norm3(J.V3(-.452f, .616f, .645f));
        J.scene.soleil_col = J.RVB(1f, .91f, .76f);
        J.scene.brume_col = J.RVB(.64f, .71f, .8f);
        J.scene.brume_densite = .0018f;
        J.scene.saturation = 1.03f;
        J.scene.contraste = 1.04f;
        J.scene.exposition = 1;
        // qualite 2 turns occlusion on at 0.85; 0 and 1 turn it off. photos is enabled at any
        // quality above 0.
        J.scene.occlusion = (C_options.reglages.qualite == 2) ? .85f : 0; /* l'occlusion, en qualité haute seulement */
        J.scene.photos = C_options.reglages.qualite > 0;

        /* La Gaste Forêt : air gris, soleil terne, couleurs éteintes. */
        float gaste = monde_gaste(J.scene.cam_pos.x, J.scene.cam_pos.z);
        if (gaste > 0)
        {
            // Each blend uses the region weight gaste. At weight 0 nothing changes; at weight 1
            // the field takes the region's value. Some fields use a reduced weight: the horizon
            // uses gaste * 0.8, so it only moves 80 % of the way.
            J.scene.brume_col = J.lerp3(J.scene.brume_col, J.RVB(.42f, .5f, .46f), gaste);
            J.scene.brume_densite = J.lerpf(J.scene.brume_densite, .011f, gaste);
            J.scene.ciel_horizon = J.lerp3(J.scene.ciel_horizon, J.RVB(.62f, .66f, .6f), gaste * .8f);
            J.scene.ciel_haut = J.lerp3(J.scene.ciel_haut, J.RVB(.3f, .4f, .5f), gaste * .6f);
            J.scene.soleil_col = J.lerp3(J.scene.soleil_col, J.RVB(.78f, .8f, .74f), gaste * .7f);
            J.scene.sol_ambiant = J.lerp3(J.scene.sol_ambiant, J.RVB(.26f, .32f, .24f), gaste * .7f);
            J.scene.saturation = J.lerpf(J.scene.saturation, .88f, gaste);
        }
        /* Gorre (hors Norgales), puis les Marais d'Avalon (hors Gorre) */
        float sud_gorre = monde_gorre(J.scene.cam_pos.x, J.scene.cam_pos.z) * (1 - monde_norgales(J.scene.cam_pos.x, J.scene.cam_pos.z));
        // Avalon is then cut down where Gorre is. With sud_gorre 0.75, Avalon keeps only a quarter
        // of its own weight.
        float avalon = monde_avalon(J.scene.cam_pos.x, J.scene.cam_pos.z) * (1 - sud_gorre);
        if (avalon > 0)
        {
            J.scene.brume_col = J.lerp3(J.scene.brume_col, J.RVB(.56f, .62f, .62f), avalon);
            J.scene.brume_densite = J.lerpf(J.scene.brume_densite, .0085f, avalon);
            J.scene.ciel_horizon = J.lerp3(J.scene.ciel_horizon, J.RVB(.7f, .74f, .74f), avalon);
            J.scene.ciel_haut = J.lerp3(J.scene.ciel_haut, J.RVB(.45f, .52f, .62f), avalon);
            J.scene.soleil_col = J.lerp3(J.scene.soleil_col, J.RVB(.8f, .8f, .82f), avalon);
            J.scene.sol_ambiant = J.lerp3(J.scene.sol_ambiant, J.RVB(.36f, .4f, .4f), avalon);
            J.scene.saturation = J.lerpf(J.scene.saturation, .8f, avalon);
        }
        // Gorre is applied after Avalon, so where both overlap Gorre paints over Avalon's values.
        if (sud_gorre > 0)
        {
            /* Gorre : brume bleutée, soleil bas et chaud */
            J.scene.brume_col = J.lerp3(J.scene.brume_col, J.RVB(.6f, .66f, .74f), sud_gorre);
            J.scene.brume_densite = J.lerpf(J.scene.brume_densite, .0032f, sud_gorre);
            J.scene.ciel_horizon = J.lerp3(J.scene.ciel_horizon, J.RVB(.9f, .8f, .66f), sud_gorre);
            J.scene.ciel_haut = J.lerp3(J.scene.ciel_haut, J.RVB(.2f, .36f, .68f), sud_gorre);
            J.scene.soleil_col = J.lerp3(J.scene.soleil_col, J.RVB(1f, .86f, .68f), sud_gorre);
            // Blending two directions shortens the result, so soleil_dir is normalised again after
            // each lerp3. Without this the sun direction would lose length in every region it
            // crosses.
            J.scene.soleil_dir = J.norm3(J.lerp3(J.scene.soleil_dir, J.V3(-.6f, .42f, .68f), sud_gorre));
            J.scene.sol_ambiant = J.lerp3(J.scene.sol_ambiant, J.RVB(.36f, .37f, .32f), sud_gorre);
            J.scene.saturation = J.lerpf(J.scene.saturation, .94f, sud_gorre);
            J.scene.contraste = J.lerpf(J.scene.contraste, 1.06f, sud_gorre);
        }
        /* Norgales (hors Terre Gaste) : ciel clair du nord. */
        float nord = monde_norgales(J.scene.cam_pos.x, J.scene.cam_pos.z) * (1 - monde_terre_gaste(J.scene.cam_pos.x, J.scene.cam_pos.z));
        if (nord > 0)
        {
            J.scene.brume_col = J.lerp3(J.scene.brume_col, J.RVB(.62f, .7f, .78f), nord);
            J.scene.brume_densite = J.lerpf(J.scene.brume_densite, .0026f, nord);
            J.scene.ciel_horizon = J.lerp3(J.scene.ciel_horizon, J.RVB(.88f, .86f, .8f), nord);
            J.scene.ciel_haut = J.lerp3(J.scene.ciel_haut, J.RVB(.16f, .38f, .8f), nord);
            J.scene.soleil_col = J.lerp3(J.scene.soleil_col, J.RVB(1f, .94f, .82f), nord);
            J.scene.soleil_dir = J.norm3(J.lerp3(J.scene.soleil_dir, J.V3(-.4f, .65f, .6f), nord));
            J.scene.sol_ambiant = J.lerp3(J.scene.sol_ambiant, J.RVB(.4f, .46f, .34f), nord);
            J.scene.saturation = J.lerpf(J.scene.saturation, 1.02f, nord);
        }
        // The Terre Gaste comes late in the order, so its faded colours (saturation 0.62) win over
        // the earlier regions.
        float terre_gaste = monde_terre_gaste(J.scene.cam_pos.x, J.scene.cam_pos.z);
        if (terre_gaste > 0)
        {
            /* la Terre Gaste : air sec et poussiéreux, couleurs délavées */
            J.scene.brume_col = J.lerp3(J.scene.brume_col, J.RVB(.62f, .58f, .5f), terre_gaste);
            J.scene.brume_densite = J.lerpf(J.scene.brume_densite, .0055f, terre_gaste);
            J.scene.ciel_horizon = J.lerp3(J.scene.ciel_horizon, J.RVB(.78f, .72f, .6f), terre_gaste);
            J.scene.ciel_haut = J.lerp3(J.scene.ciel_haut, J.RVB(.42f, .44f, .48f), terre_gaste);
            J.scene.soleil_col = J.lerp3(J.scene.soleil_col, J.RVB(.9f, .82f, .66f), terre_gaste);
            J.scene.soleil_dir = J.norm3(J.lerp3(J.scene.soleil_dir, J.V3(-.5f, .5f, .7f), terre_gaste));
            J.scene.sol_ambiant = J.lerp3(J.scene.sol_ambiant, J.RVB(.38f, .36f, .32f), terre_gaste);
            J.scene.saturation = J.lerpf(J.scene.saturation, .62f, terre_gaste);
            J.scene.contraste = J.lerpf(J.scene.contraste, 1.08f, terre_gaste);
        }

        /* la côte de Douvres : air de mer, lumière basse */
        float douvres = monde_douvres(J.scene.cam_pos.x, J.scene.cam_pos.z);
        if (douvres > 0)
        {
            J.scene.brume_col = J.lerp3(J.scene.brume_col, J.RVB(.66f, .7f, .74f), douvres);
            J.scene.brume_densite = J.lerpf(J.scene.brume_densite, .003f, douvres);
            J.scene.ciel_horizon = J.lerp3(J.scene.ciel_horizon, J.RVB(.92f, .82f, .68f), douvres);
            J.scene.ciel_haut = J.lerp3(J.scene.ciel_haut, J.RVB(.26f, .34f, .52f), douvres);
            J.scene.soleil_col = J.lerp3(J.scene.soleil_col, J.RVB(1f, .84f, .62f), douvres);
            J.scene.soleil_dir = J.norm3(J.lerp3(J.scene.soleil_dir, J.V3(-.65f, .38f, .66f), douvres));
            J.scene.sol_ambiant = J.lerp3(J.scene.sol_ambiant, J.RVB(.38f, .42f, .34f), douvres);
            J.scene.saturation = J.lerpf(J.scene.saturation, .95f, douvres);
            J.scene.contraste = J.lerpf(J.scene.contraste, 1.05f, douvres);
        }
        J.scene.temps = (float)J.temps_jeu;

        // The terrain and the lots are drawn with the identity matrix and a white tint, so their
        // vertices are already in world coordinates.
        Matrix4x4 id = J.m4_id();
        v3 w = J.RVB(1, 1, 1);
        J.dessiner(m_terrain, mt_terrain, id, w);
        int i;
        for (i = 0; i < 15; i++) /* les lots du décor */
            if (m_lots[i] != null)
                J.dessiner(m_lots[i], mt_lots[i], id, w);

        /* les forêts : 7 paires bois/feuillage */
        for (i = 0; i < NB_FEUILLUS + NB_SAPINS; i++)
        {
            if (g_bois[i] != null) J.dessiner_groupe(g_bois[i]);
            if (g_feuillage[i] != null) J.dessiner_groupe(g_feuillage[i]);
        }

        /* l'herbe : sautée en qualité minimale */
        if (C_options.reglages.qualite > 0)
        {
            J.dessiner_groupe(g_herbe); /* les deux tapis du sol (construire_herbe) */
            J.dessiner_groupe(g_fleurs);
            J.dessiner_groupe(g_herbe_lande);
            J.dessiner_groupe(g_herbe_gaste); /* la Terre Gaste (construire_gaste) */
        }
        /* la fougère et la bruyère : dessinées à toutes les qualités */
        J.dessiner_groupe(g_fougeres);
        J.dessiner_groupe(g_bruyere);
        /* le Royaume de Gorre (construire_gorre) : taillis de bruyère ras, herbe clairsemée */
        if (J.scene.cam_pos.z < -1760 && J.scene.cam_pos.z > -3130)
        {
            J.dessiner_groupe(g_bruyere_gorre);
            if (C_options.reglages.qualite > 0)
                J.dessiner_groupe(g_herbe_gorre);
        }
        /* au-delà de z=-2570 : bruyère, herbe */
        if (J.scene.cam_pos.z < -2570)
        {
            J.dessiner_groupe(g_bruyere_n5);
            if (C_options.reglages.qualite > 0)
            {
                J.dessiner_groupe(g_herbe_n5);
                J.dessiner_groupe(g_herbe_t6);
            }
        }
        /* au-delà de z=-4190 : ajonc et herbe */
        if (J.scene.cam_pos.z < -4190)
        {
            J.dessiner_groupe(g_ajonc_d7);
            if (C_options.reglages.qualite > 0)
                J.dessiner_groupe(g_herbe_d7);
        }
        /* les Marais d'Avalon : roseaux, nénuphars, herbe et leur eau */
        if (J.scene.cam_pos.z < -950 && J.scene.cam_pos.z > -2420)
        {
            J.dessiner_groupe(g_roseaux);
            J.dessiner_groupe(g_nenuphars);
            if (C_options.reglages.qualite > 0)
                J.dessiner_groupe(g_herbe_marais);
            J.dessiner(m_eau_marais, mt_eau_marais,
                J.m4_translation(J.V3(0, -.35f, -1670)), w);
        }
        /* la mare, à la hauteur -0,6 */
        J.dessiner(m_eau, mt_eau, J.m4_translation(J.V3(-96, -.6f, -76)), w);

        /* les flammes des feux de camp, qui dansent */
        float t = (float)J.temps_jeu;
        int i3;
        // Each flame's height scale swings between 0.8 and 1.15. Each flame has its own frequency
        // (6 + 1.7·i) and phase i, so the four fires do not flicker in step.
        for (i3 = 0; i3 < 4; i3++)
            J.dessiner(m_flamme, mt_flamme,
                J.m4_trs(pos_flammes[i3], J.V3(0, 0, 0), J.V3(1, .8f + .35f * J.absf(J.sinf_(t * (6 + i3 * 1.7f) + i3)), 1)), w);
        /* les flammes de la lande — les quatre premières pleines, les deux dernières plus petites */
        int i4;
        for (i4 = 0; i4 < 6; i4++)
        {
            // Flames 4 and 5 are scaled by 0.55 on every axis, so their height swings between 0.44
            // and about 0.63.
            float ech = (i4 < 4) ? 1f : .55f;
            J.dessiner(m_flamme, mt_flamme,
                J.m4_trs(pos_flammes_lande[i4], J.V3(0, 0, 0), J.V3(ech, ech * (.8f + .35f * J.absf(J.sinf_(t * (6 + i4 * 1.7f) + i4))), ech)), w);
        }
        int i5;
        // The knight camp flames use different frequencies (6.5 + 1.3·i) from the other fires.
        for (i5 = 0; i5 < 4; i5++)
            J.dessiner(m_flamme, mt_flamme,
                J.m4_trs(pos_flammes_felons[i5], J.V3(0, 0, 0), J.V3(1, .8f + .35f * J.absf(J.sinf_(t * (6.5f + i5 * 1.3f) + i5)), 1)), w);

        /* lumières ponctuelles : les feux proches de la caméra, 12 au plus */
        if (J.dist2d(J.scene.cam_pos.x, J.scene.cam_pos.z, 170, -835) < 60 && J.scene.nb_feux < 12)
            { ref Lumiere f = ref J.scene.feux[J.scene.nb_feux++]; f.pos = pos_feu_felons; f.col = J.mul3(J.RVB(1, .3f, .06f), energie_feu * 1.1f); f.portee = 13; }
        // The chapel glow is green and pulses on its own slow sine wave, not on energie_feu.
        if (J.dist2d(J.scene.cam_pos.x, J.scene.cam_pos.z, -20, -995) < 70 && J.scene.nb_feux < 12)
            { ref Lumiere f = ref J.scene.feux[J.scene.nb_feux++]; f.pos = pos_lueur_chapelle; f.col = J.mul3(J.RVB(.25f, 1, .4f), 1.6f + .25f * J.sinf_(t * 1.7f)); f.portee = 11; }
        if (J.dist2d(J.scene.cam_pos.x, J.scene.cam_pos.z, -224, -104) < 60 && J.scene.nb_feux < 12)
            { ref Lumiere f = ref J.scene.feux[J.scene.nb_feux++]; f.pos = pos_feu_brigands; f.col = J.mul3(J.RVB(1, .3f, .06f), energie_feu * 1.1f); f.portee = 13; }
        int k0;
        // Both torches use the same distance test around (48, 328). Each one is raised 0.3 and
        // flickers with its own phase k0.
        for (k0 = 0; k0 < 2; k0++)
            if (J.dist2d(J.scene.cam_pos.x, J.scene.cam_pos.z, 48, 328) < 60 && J.scene.nb_feux < 12)
                { ref Lumiere f = ref J.scene.feux[J.scene.nb_feux++]; f.pos = J.add3(pos_torches_caverne[k0], J.V3(0, .3f, 0)); f.col = J.mul3(J.RVB(1f, .4f, .1f), 1.3f + .2f * J.sinf_(t * 9 + k0)); f.portee = 7; }
        // The town and the places are drawn after the camp lights and before the main fire.
        C_ville.ville_dessiner();
        C_lieux.lieux_dessiner();

        /* le feu de camp principal et son halo */
        if (J.scene.nb_feux < 12)
            { ref Lumiere f = ref J.scene.feux[J.scene.nb_feux++]; f.pos = pos_feu; f.col = J.mul3(J.RVB(1, .3f, .06f), energie_feu * 1.2f); f.portee = 14; }
        if (J.scene.nb_feux < 12)
            { ref Lumiere f = ref J.scene.feux[J.scene.nb_feux++]; f.pos = pos_halo; f.col = J.mul3(J.RVB(1, .65f, .2f), 1.3f); f.portee = 8; }
    }
}
