using System.Collections.Generic;
using UnityEngine;
using static J;

// pose un sol et des objets : murs, tours, salles, colonnes, rochers, arbres
public static partial class C_monde
{
    const int MAX_SANGLIERS = 14;                  // combien rodent sur la parcelle
    const float DELAI_APPARITION = 10f;            // un cochon discret tous les 10 s
    const float DISTANCE_OUBLI = 120f;             // passé ça, un sanglier disparaît (il retournera plus tard)
    const int MAX_GOBELINS = 20;
    const float DELAI_GOBELIN = 15f;               // un gobelin tous les 15 s
    const int NB_CHEMINS_AVALON = 9;
    const float RIV_DEMI = 10f;
    static Maillage m_terrain, m_eau, m_flamme;
    static Materiau mt_terrain, mt_eau, mt_flamme;
    static Groupe g_herbe, g_fleurs;               // touffes d'herbe et fleurs des prés
    static v3 pos_feu_brigands;                    // feu de camp des brigands, position
    static v3 pos_feu_felons;                      // et des chevaliers noirs, plus à l'ouest
    static v3 pos_lueur_chapelle;                  // la petite lueur à l'abbaye
    static Groupe g_fougeres, g_herbe_gaste, g_bruyere;  // végétation de la forêt, pour chaque zone
    static Groupe g_herbe_lande, g_roseaux, g_herbe_marais;  // lande, marais
    static Groupe g_nenuphars;                     // les nénuphars sur les mares et mouillères
    static Maillage m_eau_marais;                  // l'eau fade des mouillères
    static Materiau mt_eau_marais;
    static Groupe g_herbe_gorre, g_bruyere_gorre;  // gorre
    static v3 pos_feu, pos_halo;                   // l'épée, le halo bleu
    const float GRILLE_PAS = 16f, GRILLE_X0 = -960f, GRILLE_Z0 = -5390f;
    static int[] grille_debut, grille_liste;       // les obstacles proches, par case
    static int grille_nx, grille_nz;
    const float RIV_BARRE = 12f;                   // le joueur ne nage pas
    const int NB_CHEMINS = 95;
    static v3[] pnj_pos;                           // les donneurs, pour qu'on ne pose rien dessus
    [System.ThreadStaticAttribute] static float[] couches_sol_t;
    static byte[] carte_monde;
    static uint rng_veg;                           // génération des plantes
    const int NB_FEUILLUS = 4, NB_SAPINS = 3;      // deux sortes d'arbres de forêt
    static Groupe g_herbe_n5, g_bruyere_n5;        // nord du Nord : forêt jaune puis brunie
    static Groupe g_herbe_t6, g_herbe_d7, g_ajonc_d7;  // terre gaste, désert d'Avant
    static float minuteur_sangliers, minuteur_gobelins;
    const int MAX_LOUPS = 12, MAX_BRIGANDS = 12, MAX_OURS = 12, MAX_FELONS = 14;
    static float minuteur_lande;                   // un brigand / un chevalier de temps en temps, sur la lande
    static float minuteur_garde;                   // le garde de la caverne refait sa ronde
    const int GARDE_CAVERNE = 5; const float RETOUR_CHEF = 30f;
    const int MAX_RODEURS = 5;                     // les chevaliers noirs sur la route de l'Erèbe
    /// <summary>
    /// Keeps 24 random bits. Every value fits a float exactly, and the largest is
    /// 16777215/16777216, so the result is in [0, 1).
    /// </summary>
    static float hasard() { return (J.hasard_u32(ref graine_globale) & 0xFFFFFF) / (float)0x1000000; }
    static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }
    /// <summary>
    /// Same draw as hasard, but from its own state (rng), so its sequence does not disturb
    /// graine_globale.
    /// </summary>
    static float rnd() { return (J.hasard_u32(ref rng) & 0xFFFFFF) / (float)0x1000000; }
    static float rnd_entre(float a, float b) { return a + (b - a) * rnd(); }

    static float dist_chateau(float x, float z)
    {
        // Distance to the square of half-side CHATEAU_DEMI centred at (540, 180); zero anywhere
        // inside it.
        float dx = J.maxf(J.absf(x - 540f) - CHATEAU_DEMI, 0f);
        float dz = J.maxf(J.absf(z - 180f) - CHATEAU_DEMI, 0f);
        return J.sqrtf_(dx * dx + dz * dz);
    }
    /// <summary>Le sol du château (aplani) : la nature s'efface sous lui.</summary>
    public static bool monde_dans_chateau(float x, float z, float marge)
    {
        return J.absf(x - 540f) < CHATEAU_DEMI + marge && J.absf(z - 180f) < CHATEAU_DEMI + marge;
    }
    static float sol_chateau()
    {
        // Computed once; the value below -999 marks "not yet set". It reads hauteur_nature, not
        // hauteur, because hauteur itself calls this.
        if (sol_chateau_y < -999f) sol_chateau_y = hauteur_nature(540f, 180f) + 1.2f;
        return sol_chateau_y;
    }

    public static float hauteur(float x, float z)
    {
        float h = hauteur_nature(x, z);   // v. plus bas : le relief d'un seul tenant
        float dc = dist_chateau(x, z);
        // Within 34 m of the footprint the ground is pulled toward the castle floor, fully by 8 m.
        if (dc < 34f) h = lerpf(h, sol_chateau(), lisser(34f, 8f, dc));   // la nature s'efface sous le sol du château
        return h;
    }

    /// <summary>La hauteur du Marais : plat, quelques buttes sèches, les chemins, les ruisseaux
    ///  et l'eau dormante d'Astolat.</summary>
    static float hauteur_marais(float x, float z)
    {
        float h = 0.95f * J.sinf_(x * 0.021f + 0.3f) * J.cosf_(z * 0.018f)
                + 0.60f * J.sinf_(x * 0.047f + 1.1f) * J.sinf_(z * 0.050f + 0.6f)
                + 0.28f * J.sinf_(x * 0.13f) * J.cosf_(z * 0.11f + 0.4f)
                + 0.12f * J.sinf_(x * 0.37f + 2.0f) * J.cosf_(z * 0.33f) - 0.10f;
        for (int k = 0; k < hauteur_marais_SEC.GetLength(0); k++)
        {
            float d = J.dist2d(x, z, hauteur_marais_SEC[k, 0], hauteur_marais_SEC[k, 1]);
            // Table columns: x, z, radius. The mound is full inside the radius and fades out over
            // 22 m more.
            float f = J.lisser(hauteur_marais_SEC[k, 2] + 22f, hauteur_marais_SEC[k, 2], d);
            // Uses maxf, so a dry mound only raises the marsh and never digs it.
            if (f > 0f) h = J.lerpf(h, J.maxf(h, 0.35f + 0.12f * J.sinf_(x * 0.2f) * J.cosf_(z * 0.17f)), f);
        }
        for (int k = 0; k < NB_CHEMINS_AVALON; k++)
        {
            float d = dist_segment(x, z, CHEMINS_AVALON[k, 0], CHEMINS_AVALON[k, 1], CHEMINS_AVALON[k, 2], CHEMINS_AVALON[k, 3]);
            // Paths are raised to at least 0.18 within 3 m of their axis, fading out at 6 m.
            if (d < 6f) h = lerpf(h, J.maxf(h, 0.18f), J.lisser(6f, 3f, d));
        }
        float dr = J.dist2d(x, z, -304f, -1502f);
        h = J.lerpf(h, -0.9f, J.lisser(22f, 12f, dr));     // une mare
        float dr7 = J.dist2d(x, z, 400f, -1538f);
        h = J.lerpf(h, -0.9f, J.lisser(30f, 16f, dr7));      // le ruisseau d'Astolat
        float dr7c = J.dist2d(x, z, 40f, -1720f);
        // r7 is 1 at the centre and 0 beyond 62 m. The cubic that follows gives +15 m at r7 = 1
        // and +7.5 m at r7 = 0.5.
        float r7 = 1f - J.lisser(6f, 62f, dr7c);
        h += 15f * r7 * r7 * (3f - 2f * r7);                    // la crête du Bois des Trolls
        float dr7m = J.dist2d(x, z, 0f, -1930f);
        // The two ramps multiply into a ring: open water from about 30 m to 50 m out, nothing
        // inside 22 m or beyond 70 m.
        h = J.lerpf(h, -1.4f, J.lisser(70f, 50f, dr7m) * (1f - J.lisser(30f, 22f, dr7m)));  // l'eau dormante d'Astolat
        // Inside 18 m the ground is set to 0.5, fading out by 26 m. This is the dry middle of the
        // ring.
        h = J.lerpf(h, 0.5f, 1f - J.lisser(18f, 26f, dr7m));            // sa petite chaussée
        // A strip 2 to 3.5 m wide along x = 0, from z = -1930 to -1850. It crosses the ring and is
        // only ever raised.
        float dr7g = J.lisser(3.5f, 2f, J.absf(x - 0f)) * ((z > -1930f && z < -1850f) ? 1f : 0f);
        h = J.lerpf(h, J.maxf(h, 0.15f), dr7g);                         // la traversée d'Astolat
        return h;
    }

    /// <summary>La Drège : en lacets, au milieu de la Gorre.</summary>
    public static float riviere_z(float x)
    {
        return -2475f + 18f * J.sinf_(0.006f * x) + 8f * J.sinf_(0.017f * x + 1f);
    }

    /// <summary>La Gorre, au nord du Marais : elle se fond de -1950 à -2170.</summary>
    public static float monde_gorre(float x, float z) { return J.lisser(-1950f, -2170f, z); }
    public static bool monde_dans_gorre(float x, float z) { return z < -2020f && z >= -2830f; }
    static float gorre_base(float x, float z)
    {
        return 4.0f + 3.5f * J.sinf_(x * 0.011f + 0.4f) * J.cosf_(z * 0.009f)
            + 2.2f * J.sinf_(x * 0.027f + 1.7f) * J.sinf_(z * 0.031f + 0.3f)
            + 0.8f * J.sinf_(x * 0.09f) * J.cosf_(z * 0.08f + 0.5f)
            + 0.3f * J.sinf_(x * 0.31f + 1.0f) * J.cosf_(z * 0.29f);                  // les lands et les roches
    }
    /// <summary>La gorge de la Drège : 1 autour de x=-400, nulle à plus de 170 m.</summary>
    public static float riviere_gorge(float x) { return 1f - J.lisser(60f, 170f, J.absf(x - -400f)); }
    static float hauteur_gorre(float x, float z)
    {
        float h = gorre_base(x, z);
        // Only where the product exceeds 0.35, so a col adds at most 3 x 0.65 = 1.95 m.
        h += 3.0f * J.maxf(0f, J.sinf_(x * 0.019f + 2.1f) * J.cosf_(z * 0.023f + 0.7f) - 0.35f);   // un col ou deux
        for (int k = 0; k < GORRE_PLATS.GetLength(0); k++)
        {
            // Table columns: x, z, radius, height above the base at the plat's centre. Flat inside
            // the radius, blending out over 26 m.
            float px = GORRE_PLATS[k, 0], pz = GORRE_PLATS[k, 1], pr = GORRE_PLATS[k, 2];
            float f = lisser(pr + 26f, pr, dist2d(x, z, px, pz));
            if (f > 0f) h = lerpf(h, gorre_base(px, pz) + GORRE_PLATS[k, 3], f);
        }
        // une butte au sud-ouest de la Gorre
        float dm = dist2d(x, z, -594f, -2205f);
        // +16 m within 18 m of the point, fading to nothing at 80 m.
        h += 16f * (1f - lisser(18f, 80f, dm));
        // la vallée de la Drège, sur cinquante mètres de part et d'autre
        float dz = riviere_z(x), dc = J.absf(z - dz), rg = riviere_gorge(x);
        if (dc < 50f)
        {
            // Worked numbers: outside the gorge (rg = 0) the bed is at -3.5 and the banks at least
            // 0.3. At the gorge centre (rg = 1) they are -9.5 and 6.8.
            float fond = -3.5f - 6.0f * rg;                              // vallée plus creusée dans la gorge
            float versant = J.maxf(h, 0.29999995f + 6.5f * rg);          // le lit est au fond, jamais moins
            h = lerpf(h, versant, 1f - lisser(16f, 46f, dc));            // les versants
            // The flat bed spans dc < 10. The slope up to the banks ends at 16 m, or at 11.5 m in
            // the gorge, so the channel is narrower and steeper there.
            h = lerpf(fond, h, lisser(10f, 16f - 4.5f * rg, dc));        // le thalweg, plus ou moins large
            float dnx = J.absf(x - 500f);                               // le gué de l'est
            // East ford: the bed is lifted to at least -1.28 over a strip 3.4 m wide.
            // riviere_barrer lets the player through only within 2.6 m of x = 500.
            if (dnx < 3.4f) h = lerpf(h, J.maxf(h, -1.28f), lisser(3.4f, 2.4f, dnx));
            float dxx = J.absf(x - -400f);
            // West ford: within 1.6 m of x = -400 the bed is raised to bank height, a causeway.
            // riviere_barrer's opening there is 0.75 m.
            if (dxx < 1.6f && dc < 18f) h = lerpf(h, J.maxf(h, 0.29999995f + 6.5f * rg), lisser(1.6f, 0.9f, dxx));
        }
        return h;
    }

    /// <summary>Le Nordgales, au nord de la Gorre.</summary>
    public static float monde_norgales(float x, float z) { return J.lisser(-2760f, -2980f, z); }
    /// <summary>La terre gaste, au nord du Nordgales.</summary>
    public static float monde_terre_gaste(float x, float z) { return J.lisser(-3570f, -3790f, z); }
    public static bool monde_dans_norgales(float x, float z) { return z < -2830f && z >= -3640f; }
    public static bool monde_dans_terre_gaste(float x, float z) { return z < -3640f && z >= -4450f; }
    /// <summary>Douvres, au bout de la carte, avec sa côte à l'est.</summary>
    public static float monde_douvres(float x, float z) { return J.lisser(-4380f, -4600f, z); }
    public static bool monde_dans_douvres(float x, float z) { return z < -4450f; }
    public static float cote7_x(float z) { return 560f + 30f * J.sinf_(z * 0.006f + 2f) + 10f * J.sinf_(z * 0.021f); }
    static float douvres_base(float x, float z)
    {
        return 2.5f + 2.2f * J.sinf_(x * 0.011f + 0.4f) * J.cosf_(z * 0.013f + 1.1f)
             + 1.2f * J.sinf_(x * 0.029f + 0.7f) * J.sinf_(z * 0.025f)
             + 0.5f * J.sinf_(x * 0.09f) * J.cosf_(z * 0.08f + 0.3f)
             + 0.2f * J.sinf_(x * 0.33f + 1.0f) * J.cosf_(z * 0.30f);                  // sable doux, lands rares
    }
    /// <summary>Douvres : des méplats, puis la côte à l'est, avec ses plages.</summary>
    static float hauteur_douvres(float x, float z)
    {
        float h = douvres_base(x, z);
        for (int k = 0; k < DOUVRES_PLATS.GetLength(0); k++)
        {
            float px = DOUVRES_PLATS[k, 0], pz = DOUVRES_PLATS[k, 1], pr = DOUVRES_PLATS[k, 2];
            float f = lisser(pr + 28f, pr, dist2d(x, z, px, pz));
            if (f > 0f) h = lerpf(h, douvres_base(px, pz) + DOUVRES_PLATS[k, 3], f);
        }
        float c = cote7_x(z);
        if (x > c - 90f)
        {
            // Two beach bands, the larger one winning: full within 50 m of z = -4840 and 60 m of z
            // = -4600.
            float plage = J.maxf(1f - J.lisser(50f, 110f, J.absf(z - -4840f)), 1f - J.lisser(60f, 130f, J.absf(z - -4600f)));  // l'ourlet sur la côte de Saint-Samson et Saint-Brice
            float haut = lerpf(10f + 6f * (1f - J.lisser(80f, 200f, J.absf(z - -5080f))), 1f, plage);
            h = lerpf(h, J.maxf(h, haut), J.lisser(c - 90f, c - 50f, x) * (1f - plage * 0.7f));
            // Seabed ramp to -7. Off a beach it starts 30 m further inland and ends 25 m further
            // out, so its width grows from 16 m to 71 m.
            h = lerpf(h, -7f, J.lisser(c - 4f - plage * 30f, c + 12f + plage * 25f, x));
        }
        return h;
    }

    /// <summary>La côte du Nordgales : falaises et criques.</summary>
    public static float cote_x(float z) { return 450f + 35f * J.sinf_(z * 0.007f + 1f) + 12f * J.sinf_(z * 0.023f); }
    static float norgales_base(float x, float z)
    {
        return 3.0f + 2.6f * J.sinf_(x * 0.013f + 0.9f) * J.cosf_(z * 0.011f)
             + 1.6f * J.sinf_(x * 0.033f) * J.sinf_(z * 0.029f + 1.3f)
             + 0.6f * J.sinf_(x * 0.10f + 2.0f) * J.cosf_(z * 0.09f)
             + 0.25f * J.sinf_(x * 0.30f) * J.cosf_(z * 0.27f + 0.6f);                  // landes et blocs
    }
    /// <summary>Le Nordgales : des collines larges, la mer au-delà de la côte est.</summary>
    static float hauteur_norgales(float x, float z)
    {
        float h = norgales_base(x, z);
        for (int k = 0; k < NORGALES_PLATS.GetLength(0); k++)
        {
            float px = NORGALES_PLATS[k, 0], pz = NORGALES_PLATS[k, 1], pr = NORGALES_PLATS[k, 2];
            float f = lisser(pr + 28f, pr, dist2d(x, z, px, pz));
            if (f > 0f) h = lerpf(h, norgales_base(px, pz) + NORGALES_PLATS[k, 3], f);
        }
        float c = cote_x(z);
        if (x > c - 60f)          // la côte brutale, mais une plage où la terre descend à la mer
        {
            // One beach around z = -3060: full within 50 m, gone beyond 110 m.
            float plage = 1f - J.lisser(50f, 110f, J.absf(z - -3060f));
            float haut = lerpf(5f + 7f * (1f - J.lisser(90f, 220f, J.absf(z - -3330f))), 1f, plage);  // les roches plus bas devant la plage
            h = lerpf(h, J.maxf(h, haut), J.lisser(c - 60f, c - 30f, x) * (1f - plage * 0.7f));
            // Same widening as at Douvres: a 16 m drop on bare cliff, 71 m on the full beach.
            h = lerpf(h, -7f, J.lisser(c - 4f - plage * 30f, c + 12f + plage * 25f, x));  // sous la mer, en pente douce sur la plage
        }
        return h;
    }

    static float gaste6_base(float x, float z)
    {
        return 1.5f + 1.8f * J.sinf_(x * 0.009f + 0.2f) * J.cosf_(z * 0.012f + 0.8f)
             + 1.0f * J.sinf_(x * 0.027f + 1.1f) * J.sinf_(z * 0.022f)
             + 0.4f * J.sinf_(x * 0.08f) * J.cosf_(z * 0.07f)
             + 0.15f * J.sinf_(x * 0.40f + 1.0f) * J.cosf_(z * 0.37f);                  // la lande brune
    }
    /// <summary>Le lit sec de la terre gaste : une ondulation d'ouest en est, autour de z=-4150.</summary>
    public static float lit_sec_z(float x) { return -4150f + 40f * J.sinf_(x * 0.005f + 2f); }
    static float hauteur_gaste6(float x, float z)
    {
        float h = gaste6_base(x, z);
        float dl = J.absf(z - lit_sec_z(x));
        // The slot is 2.2 m deep within 4 m of the line and fades out at 14 m.
        h -= 2.2f * (1f - J.lisser(4f, 14f, dl));              // la fente du lit
        for (int k = 0; k < GASTE6_PLATS.GetLength(0); k++)
        {
            float px = GASTE6_PLATS[k, 0], pz = GASTE6_PLATS[k, 1], pr = GASTE6_PLATS[k, 2];
            float f = lisser(pr + 28f, pr, dist2d(x, z, px, pz));
            if (f > 0f) h = lerpf(h, gaste6_base(px, pz) + GASTE6_PLATS[k, 3], f);
        }
        float dm = dist2d(x, z, 600f, -4040f);                // la mare au cœur de la terre morte
        // Full depth within 110 m, gone at 152 m. libre keeps 150 m clear around the same point.
        h = lerpf(h, -4.2f, 1f - lisser(110f, 152f, dm));
        return h;
    }

    static float hauteur_nature(float x, float z)
    {
        // Past x = 950 everything is flat sea at 0.
        if (x > 950f) return 0f;                         // la mer
        float a = x / 2f, b = z / 2f;                  // relief doux et lisse
        float v = 2.4f * J.sinf_(a * 0.045f) * J.cosf_(b * 0.040f)
                + 1.3f * J.sinf_(a * 0.100f + 1.3f) * J.sinf_(b * 0.085f + 0.4f)
                + 0.6f * J.sinf_(x * 0.09f + 0.7f) * J.cosf_(z * 0.08f)
                + 0.35f * J.sinf_(x * 0.31f) * J.cosf_(z * 0.27f);

        // chaque zone fond son propre relief dans celui des prairies
        float d0 = dist2d(x, z, 0f, 0f) * 0.5f;
        float ma = monde_avalon(x, z), mg = monde_gorre(x, z), mn = monde_norgales(x, z), mt = monde_terre_gaste(x, z);
        // Each zone is blended over the one before, so the order matters. A blend is skipped when
        // the next zone fully replaces it (factor 1), since its result would be discarded.
        float mm = ma * (1f - mg);
        if (mm > 0f) v = lerpf(v, hauteur_marais(x, z), mm);
        if (mg > 0f && mn < 1f) v = lerpf(v, hauteur_gorre(x, z), mg);
        if (mn > 0f && mt < 1f) v = lerpf(v, hauteur_norgales(x, z), mn);
        // la terre gaste, puis Douvres
        float mdo = monde_douvres(x, z);
        if (mt > 0f && mdo < 1f) v = lerpf(v, hauteur_gaste6(x, z), mt);
        if (mdo > 0f) v = lerpf(v, hauteur_douvres(x, z), mdo);
        // la distance au bord de chaque bande : le relief monte contre les bords
        float dz1 = J.minf(J.minf(810f - J.absf(x), 410f - z), z - (-400f));          // l'ouest
        float dz2 = J.minf(J.minf(810f - J.absf(x), -400f - z), z - (-1210f));        // le centre
        float dz3 = J.minf(J.minf(810f - J.absf(x), -1210f - z), z - (-2020f));       // l'Avalon
        float dz4 = J.minf(J.minf(810f - J.absf(x), -2020f - z), z - (-2830f));       // la Gorre
        // The Nordgales and Douvres bands have no east edge term; the coast bounds them instead.
        float dz5 = J.minf(J.minf(810f + x, -2830f - z), z - (-3640f));               // le Nordgales
        float dz6 = J.minf(J.minf(810f - J.absf(x), -3640f - z), z - (-4450f));       // la Gaste
        // Each g rises from 0 at 100 m inside its band to 1 at the edge and beyond. The minimum
        // over all bands is therefore set by the band the point lies in.
        float g1 = J.lisser(100f, 0f, dz1), g2 = J.lisser(100f, 0f, dz2), g3 = J.lisser(100f, 0f, dz3), g4 = J.lisser(100f, 0f, dz4), g5 = J.lisser(100f, 0f, dz5);
        float dz7 = J.minf(J.minf(810f + x, -4450f - z), z - (-5260f));               // le littoral de Douvres et Saint-Samson
        float g6 = J.lisser(100f, 0f, dz6), g7 = J.minf(g6, J.lisser(100f, 0f, dz7));  // la Gaste et Douvres ensemble
        // les routes d'une bande à l'autre percent le bourrelet des bords
        float gt = z < -200f && z > -600f ? J.lisser(10f, 34f, J.absf(x - (0f + 6f * J.sinf_(z * 0.02f)))) : 1f;
        float gl = z < -1010f && z > -1410f ? J.lisser(10f, 34f, J.absf(x - (-300f + 6f * J.sinf_(z * 0.02f)))) : 1f;
        float ges = z < -1830f && z > -2230f ? J.lisser(10f, 34f, J.absf(x - (330f + 6f * J.sinf_(z * 0.02f)))) : 1f;
        float gsc = z < -2640f && z > -3040f ? J.lisser(10f, 34f, J.absf(x - (-200f + 6f * J.sinf_(z * 0.02f)))) : 1f;
        float gn = z < -3450f && z > -3850f ? J.lisser(10f, 34f, J.absf(x - (250f + 6f * J.sinf_(z * 0.02f)))) : 1f;
        float gd = z < -4260f && z > -4660f ? J.lisser(10f, 34f, J.absf(x - (-100f + 6f * J.sinf_(z * 0.02f)))) : 1f;
        // The ridge is at most 20 m high, reached right at a band edge away from the roads.
        v += J.minf(J.minf(J.minf(J.minf(g1, g2), J.minf(g3, g4)), J.minf(g5, g7)),
            J.minf(J.minf(J.minf(gt, gl), ges), J.minf(J.minf(gsc, gn), gd))) * 20f;
        // la Gaste : plat, à peine ondulé
        float gsd = monde_gaste(x, z) * (1f - ma);
        v += gsd * 1.6f * J.sinf_(x * 0.035f + 0.6f) * J.cosf_(z * 0.030f);                     // les ondulations de la brousse
        v += 2.2f * (1f - J.lisser(4f, 14f, J.dist2d(x, z, -20f, -1001f)));                      // le méplat du bois
        // aplani près du centre et de la route du sud
        v *= 0.25f + 0.75f * J.lisser(6f, 26f, J.minf(d0, J.dist2d(x, z, 0f, -200f) / 2f + 26f));
        v *= 0.3f + 0.7f * J.lisser(5f, 18f, J.dist2d(x, z, 64f, 52f));  // aplani autour de (64, 52)
        // A basin 3.2 m deep within 17.6 m of the lake centre, gone at 44 m. monde_eau calls it
        // water below -0.7.
        v -= (1f - J.lisser(17.6f, 44f, J.dist2d(x, z, -96f, -76f))) * 3.2f;                       // bassin du lac, à demi plein
        return v;
    }

    static void poser(int lot, Construction piece, Matrix4x4 t, v3 c)
    {
        // The piece goes to J.c_liberer right after being added; callers do not use it again.
        J.c_ajouter(lots[lot], piece, t, c);
        J.c_liberer(piece);
    }
    // pour les autres classes : même geste que poser, mais accessible
    public static void decor_poser(int lot, Construction piece, Matrix4x4 t, v3 c) { poser(lot, piece, t, c); }
    static void poser_trs(int lot, Construction piece, v3 p, v3 r, v3 e, v3 c)
    {
        poser(lot, piece, J.m4_trs(p, r, e), c);
    }

    /// <summary>Peut-on poser quelque chose ici ? Ni dans l'eau, ni sur les routes, ni près des donneurs.</summary>
    static bool libre(float x, float z)
    {
        // A clear disc of 28 m around the origin.
        if (J.sqrtf_(x * x + z * z) <= 28f) return false;
        // les lacs et les étangs d'eau douce
        if (J.dist2d(x, z, -96f, -76f) <= 50f) return false;
        if (J.dist2d(x, z, 64f, 52f) <= 16f) return false;
        if (J.dist2d(x, z, -80f, 96f) <= 16f) return false;
        if (J.dist2d(x, z, 160f, 124f) <= 44f) return false;
        if (J.dist2d(x, z, 36f, 272f) <= 60f) return false;    // la lande
        if (J.dist2d(x, z, 48f, 328f) <= 16f) return false;   // le Gué des Eaux, la petite bourbière du nord-est
        if (J.dist2d(x, z, -224f, -104f) <= 36f) return false;  // la Mare oubliée, au bout du bois
        if (J.dist2d(x, z, 208f, -156f) <= 24f) return false;   // l'Étang de Merlin, à l'est de la Table Ronde
        if (J.dist2d(x, z, -165f, -715f) <= 22f) return false;   // la Mare du Chemin aux Fées
        if (J.dist2d(x, z, 170f, -835f) <= 32f) return false;   // un étang
        if (J.dist2d(x, z, -20f, -995f) <= 28f) return false;   // le méplat du bois
        if (pres_pnj(x, z)) return false;
        // rien sur les routes
        if (z < -180f && z > -620f && J.absf(x - 0f) < 30f) return false;
        if (z < -990f && z > -1430f && J.absf(x - (-300f)) < 30f) return false;
        if (z < -1810f && z > -2250f && J.absf(x - 330f) < 30f) return false;
        if (z < -2020f && z > -2830f && J.absf(z - riviere_z(x)) < 22f) return false;   // la Drège
        if (z < -2620f && z > -3060f && J.absf(x - (-200f)) < 30f) return false;   // la route du Nordgales
        if (z < -3430f && z > -3870f && J.absf(x - 250f) < 30f) return false;      // la route de la terre gaste
        if (z < -2830f && z > -3640f && x > cote_x(z) - 12f) return false;         // la côte du Nordgales
        if (z < -3640f && J.dist2d(x, z, 600f, -4040f) < 150f) return false;   // la mare de la Gaste
        if (z < -4240f && z > -4680f && J.absf(x - (-100f)) < 30f) return false;   // la route de Douvres
        if (z < -4450f && x > cote7_x(z) - 12f) return false;      // la côte de Douvres
        if (monde_dans_chateau(x, z, 40f)) return false;   // le sol du château est à son niveau — on ne pose ni roche ni chemin dessus
        // Last of all, after the cheaper local tests.
        return C_lieux.lieux_libre(x, z, 0);                 // les lieux
    }

    /// <summary>La grille des obstacles, par cases de 16 m : chaque case garde la liste
    ///  de ceux qui la touchent. On la reconstruit dès que le nombre d'obstacles change.</summary>
    static void grille_construire()
    {
        grille_nx = 121; grille_nz = 372;      // (-960..976) x (-5390..562), cases de 16 m
        int n = grille_nx * grille_nz;
        grille_debut = new int[n + 1];
        // Two passes over the same obstacles. The first counts, in grille_debut[c + 1], how many
        // touch each cell; the second writes their indices. Both passes compute the same cell
        // ranges, so each cell's slots fill exactly.
        for (int passe = 0; passe < 2; passe++)
        {
            int[] rempli = passe == 1 ? new int[n] : null;
            for (int i = 0; i < J.obstacles.n; i++)
            {
                ref Obstacle o = ref J.obstacles.d[i];
                // Each obstacle is padded by 1.5 m, so a cell also lists obstacles just across its
                // border. Ranges are clamped, so an obstacle beyond the grid lands in the edge
                // cells instead of being dropped.
                float r = o.r + 1.5f;
                int ix = J.MAX(0, (int)((o.x - r - GRILLE_X0) / GRILLE_PAS));
                int ix2 = J.MIN(grille_nx - 1, (int)((o.x + r - GRILLE_X0) / GRILLE_PAS));
                int iz = J.MAX(0, (int)((o.z - r - GRILLE_Z0) / GRILLE_PAS));
                int iz2 = J.MIN(grille_nz - 1, (int)((o.z + r - GRILLE_Z0) / GRILLE_PAS));
                for (int z = iz; z <= iz2; z++)
                    for (int x = ix; x <= ix2; x++)
                    {
                        int c = z * grille_nx + x;
                        if (passe == 0) grille_debut[c + 1]++;
                        else grille_liste[grille_debut[c] + rempli[c]++] = i;
                    }
            }
            if (passe == 0)
            {
                // Prefix sum: grille_debut[c] becomes the first slot of cell c and grille_debut[n]
                // the total. Counts 2, 0, 3 give starts 0, 2, 2 and a total of 5.
                for (int i = 0; i < n; i++) grille_debut[i + 1] += grille_debut[i];
                // At least one slot, so the array exists even when there are no obstacles.
                grille_liste = new int[J.MAX(grille_debut[n], 1)];
            }
        }
        // Set last. obstacles_proches rebuilds only when J.obstacles.n differs from this, so the
        // grid follows the count, not the obstacles' positions.
        grille_n = J.obstacles.n;
    }

    /// <summary>L'eau du lac : là où le fond descend sous -0.7.</summary>
    public static bool monde_eau(float x, float z)
    {
        return J.dist2d(x, z, -96f, -76f) < 48f && hauteur(x, z) < -0.70000005f;
    }

    /// <summary>Les obstacles de la case où tombe (x, z) : leur liste et leur nombre.</summary>
    public static int obstacles_proches(float x, float z, out Liste liste)
    {
        if (grille_n != J.obstacles.n) grille_construire();
        // The cast truncates toward zero, so a point less than one cell below GRILLE_X0 or
        // GRILLE_Z0 still maps to column or row 0.
        int ix = (int)((x - GRILLE_X0) / GRILLE_PAS), iz = (int)((z - GRILLE_Z0) / GRILLE_PAS);
        if (ix < 0 || iz < 0 || ix >= grille_nx || iz >= grille_nz) { liste = default; return 0; }
        int c = iz * grille_nx + ix;
        // The Liste starts at the cell's first slot. Only the returned count of entries from there
        // belongs to this cell.
        liste = new Liste(grille_liste, grille_debut[c]);
        return grille_debut[c + 1] - grille_debut[c];
    }

    /// <summary>La Gaste : la zone entre la route blanche (z&lt;-400)
    ///  et l'Avalon (z≥-1210).</summary>
    public static bool monde_dans_gaste(float x, float z) { return z < -400f && z >= -1210f; }

    /// <summary>L'Avalon : de -1210 à -2020.</summary>
    public static bool monde_dans_avalon(float x, float z) { return z < -1210f && z >= -2020f; }

    /// <summary>Le fondu des prairies vers le marais, de -1130 à -1350.</summary>
    public static float monde_avalon(float x, float z) { return J.lisser(-1130f, -1350f, z); }

    public static int monde_zone(float x, float z)
    {
        if (monde_dans_douvres(x, z)) return 6;
        if (monde_dans_terre_gaste(x, z)) return 5;
        if (monde_dans_norgales(x, z)) return 4;
        if (monde_dans_gorre(x, z)) return 3;
        if (monde_dans_avalon(x, z)) return 2;
        if (monde_dans_gaste(x, z)) return 1;
        return 0;
    }

    /// <summary>Le fondu vers la Gaste, de -320 à -540.</summary>
    public static float monde_gaste(float x, float z) { return J.lisser(-320f, -540f, z); }

    /// <summary>Empêche d'aller se perdre dans la nature hors du monde.</summary>
    public static v3 monde_limiter(v3 p, float marge)
    {
        float mx = 810f - marge;
        // les bandes qui font la carte, et les routes qui les relient
        bool ouest = J.absf(p.x) <= mx && p.z <= 410f - marge && p.z >= -390f + marge;
        bool centre = J.absf(p.x) <= mx && p.z >= -1200f + marge && p.z <= -410f - marge;
        bool est = J.absf(p.x) <= mx && p.z >= -2020f + marge && p.z <= -1220f - marge;
        // The Gorre band returns at once, through riviere_barrer, before the other bands and roads
        // are tried.
        if (J.absf(p.x) <= mx && p.z >= -2830f + marge && p.z <= -2030f - marge) return riviere_barrer(p);
        bool nord = p.x >= -mx && p.x <= J.minf(mx, cote_x(p.z) + 4f) && p.z >= -3640f + marge && p.z <= -2840f - marge;   // le Nordgales, jusqu'à la côte
        bool gaste = J.absf(p.x) <= mx && p.z >= -4450f + marge && p.z <= -3650f - marge;   // la terre gaste
        bool douv = p.x >= -mx && p.x <= J.minf(mx, cote7_x(p.z) + 4f) && p.z >= -5260f + marge && p.z <= -4460f - marge;  // Douvres, jusqu'à la côte
        if (nord || gaste || douv) return p;
        // Road corridors are 40 m either side here. libre keeps only 30 m of each road clear.
        if (p.z < -4260f && p.z > -4660f && J.absf(p.x - (-100f)) <= 40f) return p;
        if (p.z < -2640f && p.z > -3040f && J.absf(p.x - (-200f)) <= 40f) return p;
        if (p.z < -3450f && p.z > -3850f && J.absf(p.x - 250f) <= 40f) return p;
        if (ouest || centre || est) return p;                          // dans une bande du monde
        if (p.z < -200f && p.z > -600f && J.absf(p.x - 0f) <= 40f) return p;        // sur une route entre deux bandes
        if (p.z < -1010f && p.z > -1410f && J.absf(p.x - (-300f)) <= 40f) return p;
        if (p.z < -1830f && p.z > -2230f && J.absf(p.x - 330f) <= 40f) return p;
        // The order of this array is fixed. Index 5 is the Gorre band, which the return below bars
        // against the river.
        v3[] opts = {
            J.V3(J.clampf(p.x, -mx, mx), p.y, J.clampf(p.z, -390f + marge, 410f - marge)),
            J.V3(J.clampf(p.x, -mx, mx), p.y, J.clampf(p.z, -1200f + marge, -410f - marge)),
            J.V3(J.clampf(p.x, -mx, mx), p.y, J.clampf(p.z, -2020f + marge, -1220f - marge)),
            J.V3(J.clampf(p.x, -40f, 40f), p.y, J.clampf(p.z, -600f, -200f)),
            J.V3(J.clampf(p.x, -340f, -260f), p.y, J.clampf(p.z, -1410f, -1010f)),
            J.V3(J.clampf(p.x, -mx, mx), p.y, J.clampf(p.z, -2830f + marge, -2030f - marge)),
            J.V3(J.clampf(p.x, 290f, 370f), p.y, J.clampf(p.z, -2230f, -1830f)),
            J.V3(J.clampf(p.x, -mx, J.minf(mx, cote_x(p.z) + 4f)), p.y, J.clampf(p.z, -3640f + marge, -2840f - marge)),
            J.V3(J.clampf(p.x, -mx, mx), p.y, J.clampf(p.z, -4450f + marge, -3650f - marge)),
            J.V3(J.clampf(p.x, -240f, -160f), p.y, J.clampf(p.z, -3040f, -2640f)),
            J.V3(J.clampf(p.x, 210f, 290f), p.y, J.clampf(p.z, -3850f, -3450f)),
            J.V3(J.clampf(p.x, -mx, J.minf(mx, cote7_x(p.z) + 4f)), p.y, J.clampf(p.z, -5260f + marge, -4460f - marge)),
            J.V3(J.clampf(p.x, -140f, -60f), p.y, J.clampf(p.z, -4660f, -4260f)),
        };
        int best = 0;
        float bd = 1e18f;
        for (int k = 0; k < opts.Length; k++)
        {
            float d = J.dist2d(p.x, p.z, opts[k].x, opts[k].z);
            // A strict comparison, so on a tie the earlier entry wins.
            if (d < bd) { bd = d; best = k; }
        }
        return best == 5 ? riviere_barrer(opts[best]) : opts[best];
    }

    /// <summary>La Drège barre la Gorre : on ne la traverse qu'aux deux gués (x=500 et x=-400).</summary>
    static v3 riviere_barrer(v3 p)
    {
        float dz = riviere_z(p.x);
        float dev = p.z - dz;
        // Only points within 12 m of the river's centre line are moved.
        if (J.absf(dev) >= RIV_BARRE) return p;
        // aux deux gués, on passe
        if (J.absf(p.x - 500f) < 2.6f || J.absf(p.x - (-400f)) < 0.75f) return p;
        // Pushed back to 12 m on the side the point is on; a point exactly on the line goes to the
        // +z side.
        p.z = dz + (dev >= 0f ? RIV_BARRE : -RIV_BARRE);
        return p;
    }

    /// <summary>Près d'un donneur : on ne pose rien entre lui et vous.</summary>
    static bool pres_pnj(float x, float z)
    {
        // The cache is refilled only when the donor count changes. With the same count, earlier
        // positions are kept.
        if (pnj_pos == null || pnj_pos.Length != C_donneurs.donneurs_nombre())
        {
            pnj_pos = new v3[C_donneurs.donneurs_nombre()];
            for (int k = 0; k < pnj_pos.Length; k++) pnj_pos[k] = C_donneurs.donneur_position(k);
        }
        for (int k = 0; k < pnj_pos.Length; k++)
            if (J.dist2d(x, z, pnj_pos[k].x, pnj_pos[k].z) < 7f) return true;
        return false;
    }
    /// <summary>
    /// i goes in the high 32 bits. j is cast to uint first, so a negative j stays in the low half:
    /// j = -1 becomes 0xFFFFFFFF and cannot flip the bits of i.
    /// </summary>
    static long fg_cle(int i, int j) { return ((long)i << 32) ^ (uint)j; }
    static void fg_raz() { fg.Clear(); }
    static void fg_ajout(float x, float z)
    {
        long cle = fg_cle((int)J.floorf_(x / 8f), (int)J.floorf_(z / 8f));
        List<v3> l;
        if (!fg.TryGetValue(cle, out l)) fg[cle] = l = new List<v3>();
        l.Add(J.V3(x, 0f, z));
    }
    static bool fg_pres(float x, float z, float e)
    {
        // Searches r cells on each side of the 8 m cell: e = 10 gives r = 2, a 5 x 5 block.
        int i = (int)J.floorf_(x / 8f), j = (int)J.floorf_(z / 8f), r = (int)(e / 8f) + 1;
        for (int jj = j - r; jj <= j + r; jj++)
            for (int ii = i - r; ii <= i + r; ii++)
            {
                List<v3> l;
                if (!fg.TryGetValue(fg_cle(ii, jj), out l)) continue;
                foreach (v3 a in l) if (J.dist2d(x, z, a.x, a.z) < e) return true;
            }
        return false;
    }

    /// <summary>La lande, au nord-est.</summary>
    public static bool monde_dans_lande(float x, float z)
    {
        return J.dist2d(x, z, 36f, 272f) < 68f;
    }

    // distance d'un point à un segment du plan (en 2D), pour la hauteur des murs et des chemins
    static float dist_segment(float px, float pz, float ax, float az, float bx, float bz)
    {
        float vx = bx - ax, vz = bz - az;
        // The projection divides by the squared length, so the two ends of the segment must
        // differ.
        float t = J.clampf(((px - ax) * vx + (pz - az) * vz) / (vx * vx + vz * vz), 0f, 1f);
        return J.dist2d(px, pz, ax + vx * t, az + vz * t);
    }

    // tampon réutilisé, un par fil
    static float[] couches_sol
    {
        // The field is ThreadStatic, so each thread of a Parallel.For gets its own 8-slot buffer,
        // created on first use.
        get { return couches_sol_t ?? (couches_sol_t = new float[8]); }
    }

    /// <summary>Mêle la couche de sol `couche` (0..7) au point en cours : elle gagne `poids`, les autres cèdent d'autant.</summary>
    public static void sol_couche(int couche, float poids)
    {
        float[] w = couches_sol;
        poids = J.clampf(poids, 0f, 1f);
        // If the weights summed to 1, they still do. Starting from w0 = 1, a call with (3, 0.4)
        // gives w0 = 0.6 and w3 = 0.4.
        for (int i = 0; i < 8; i++) w[i] *= 1f - poids;
        w[couche] += poids;
    }

    // l'index des routes : par case de 32 m, les segments de CHEMINS qui passent à moins de 10 m
    const float CHEMIN_CASE = 32f, CHEMIN_MARGE = 10f;
    const int CHEMIN_NX = 61, CHEMIN_NZ = 187;
    static int[][] chemins_cases;
    static void chemins_indexer()
    {
        var l = new List<int>[CHEMIN_NX * CHEMIN_NZ];
        for (int k = 0; k < NB_CHEMINS; k++)
        {
            // The segment's bounding box grows by CHEMIN_MARGE, so every cell within 10 m of the
            // segment lists it.
            int i0 = J.MAX(0, (int)((J.minf(CHEMINS[k, 0], CHEMINS[k, 2]) - CHEMIN_MARGE - GRILLE_X0) / CHEMIN_CASE));
            int i1 = J.MIN(CHEMIN_NX - 1, (int)((J.maxf(CHEMINS[k, 0], CHEMINS[k, 2]) + CHEMIN_MARGE - GRILLE_X0) / CHEMIN_CASE));
            int j0 = J.MAX(0, (int)((J.minf(CHEMINS[k, 1], CHEMINS[k, 3]) - CHEMIN_MARGE - GRILLE_Z0) / CHEMIN_CASE));
            int j1 = J.MIN(CHEMIN_NZ - 1, (int)((J.maxf(CHEMINS[k, 1], CHEMINS[k, 3]) + CHEMIN_MARGE - GRILLE_Z0) / CHEMIN_CASE));
            for (int j = j0; j <= j1; j++)
                for (int i = i0; i <= i1; i++) (l[j * CHEMIN_NX + i] ??= new List<int>()).Add(k);
        }
        var t = new int[l.Length][];
        for (int c = 0; c < l.Length; c++) t[c] = l[c] == null ? System.Array.Empty<int>() : l[c].ToArray();
        // Assigned only once complete, so a reader never sees a half-built index.
        chemins_cases = t;
    }
    // distance à la route la plus proche : exacte sous CHEMIN_MARGE, au moins autant au-delà
    static float dist_chemin(float x, float z)
    {
        if (chemins_cases == null) chemins_indexer();
        float fx = (x - GRILLE_X0) / CHEMIN_CASE, fz = (z - GRILLE_Z0) / CHEMIN_CASE;
        // 1e9 means "no road": the point is outside the index, or its cell lists no segment.
        if (fx < 0f || fz < 0f || fx >= CHEMIN_NX || fz >= CHEMIN_NZ) return 1e9f;
        float d = 1e9f;
        foreach (int k in chemins_cases[(int)fz * CHEMIN_NX + (int)fx])
            d = J.minf(d, dist_segment(x, z, CHEMINS[k, 0], CHEMINS[k, 1], CHEMINS[k, 2], CHEMINS[k, 3]));
        return d;
    }
    /// <summary>Sur une route (3 m de part et d'autre de l'axe).</summary>
    static bool sur_chemin(float x, float z) { return dist_chemin(x, z) < 3f; }
    /// <summary>Sur une route ou son bas-côté (7 m) : ni arbre ni rocher.</summary>
    static bool sur_chemin_large(float x, float z) { return dist_chemin(x, z) < 7f; }

    // le niveau de l'eau dessinée en (x, z) (lac, marais, Drège, mers, mer morte), -99 s'il n'y en a pas
    static float niveau_eau(float x, float z)
    {
        // The first match wins, so overlapping areas take the level of the earlier test.
        if (J.dist2d(x, z, -96f, -76f) < 48f) return NIVEAU_EAU;                             // le lac de la Dame
        if (J.absf(x) < 910f && J.absf(z + 1670f) < 465f) return NIVEAU_MARAIS;                // les marais d'Avalon
        if (z < -2020f && z > -2830f && J.absf(z - riviere_z(x)) < 18f) return -1f;      // la Drège
        if ((x > 280f && z < -2800f && z > -3670f) || (x > 380f && z < -4410f && z > -5300f)) return NIVEAU_MER;   // les mers
        if (J.dist2d(x, z, 600f, -4040f) < LAC_MORT_R) return -1.2f;                          // la mer morte
        // With -99 the depth niveau_eau - h is far negative, so callers draw neither mud nor
        // water.
        return -99f;
    }

    // la teinte du sol en (x, z) : la zone, la lande, les plages, la vase, la roche des pentes, les routes,
    // puis la ville et les lieux ; ses huit couches vont dans couches_sol
    static v3 sol_teinte(float x, float z, float h, float pente)
    {
        float[] w = couches_sol;
        // Every point starts as pure layer 0. Each sol_couche call below then takes its share from
        // all layers.
        System.Array.Clear(w, 0, 8); w[0] = 1f;
        float n = J.fbm2(x * 0.02f, z * 0.02f, 11, 3), f = J.fbm2(x * 0.17f, z * 0.17f, 12, 2);
        v3 c = J.lerp3(J.RVB(0.29f, 0.41f, 0.15f), J.RVB(0.43f, 0.49f, 0.21f), J.clampf(n * 2f + 0.5f, 0f, 1f));   // la prairie
        float k = J.lisser(0.05f, 0.25f, n) * (1f - monde_gaste(x, z)) * 0.6f;          // le sous-bois de Brocéliande
        c = J.lerp3(c, J.RVB(0.30f, 0.29f, 0.17f), k); sol_couche(3, k);
        k = monde_gaste(x, z) * (1f - monde_avalon(x, z)) * 0.75f;                      // la Gaste Forêt
        c = J.lerp3(c, J.RVB(0.31f, 0.29f, 0.18f), k); sol_couche(3, k);
        k = monde_avalon(x, z) * (1f - monde_gorre(x, z));                              // les marais
        c = J.lerp3(c, J.RVB(0.26f, 0.33f, 0.19f), k); sol_couche(4, k * 0.8f);
        k = monde_gorre(x, z) * (1f - monde_norgales(x, z));                            // Gorre : herbe sèche
        c = J.lerp3(c, J.RVB(0.44f, 0.43f, 0.27f), k * 0.8f); sol_couche(0, k);
        k = monde_norgales(x, z) * (1f - monde_terre_gaste(x, z));                      // Norgales
        c = J.lerp3(c, J.RVB(0.36f, 0.45f, 0.22f), k * 0.8f); sol_couche(0, k);
        k = monde_terre_gaste(x, z) * (1f - monde_douvres(x, z));                       // la terre gaste, brune
        c = J.lerp3(c, J.RVB(0.46f, 0.40f, 0.26f), k); sol_couche(1, k * 0.45f);
        k = monde_douvres(x, z);                                                        // Douvres
        c = J.lerp3(c, J.RVB(0.45f, 0.47f, 0.29f), k * 0.8f); sol_couche(0, k);
        k = J.lisser(68f, 50f, J.dist2d(x, z, 36f, 272f)) * (0.7f + f * 0.5f);          // la lande du Val
        c = J.lerp3(c, J.RVB(0.40f, 0.33f, 0.27f), k); sol_couche(6, k * 0.6f);
        k = x > 300f && z < -2830f ? J.lisser(1.4f, 0.5f, h) : 0f;                     // les plages
        c = J.lerp3(c, J.RVB(0.62f, 0.57f, 0.42f), k); sol_couche(1, k);
        // Mud appears from 0.1 m above the water level and is full 0.5 m below it.
        k = J.lisser(-0.1f, 0.5f, niveau_eau(x, z) - h);                                // la vase sous l'eau
        c = J.lerp3(c, J.RVB(0.24f, 0.22f, 0.15f), k); sol_couche(6, k);
        k = J.lisser(0.45f, 0.9f, pente);                                               // la roche des pentes
        c = J.lerp3(c, J.RVB(0.46f, 0.44f, 0.40f), k); sol_couche(5, k);
        // Roads are the last layer, so they override the zones, beaches, mud and rock beneath.
        k = J.lisser(3.4f, 1.8f, dist_chemin(x, z)) * 0.9f;                             // les routes
        c = J.lerp3(c, J.RVB(0.47f, 0.40f, 0.28f), k); sol_couche(1, k);
        c = J.mul3(c, 0.92f + f * 0.25f);
        // The town and the places change only the colour, not the eight layer weights.
        C_ville.ville_sol(x, z, ref c);
        C_lieux.lieux_sol(x, z, ref c);
        return c;
    }

    // le terrain : une grille de 4 m sur tout le monde, bords compris
    const float SOL_PAS = 4f, SOL_X0 = -944f, SOL_Z0 = -5384f;
    const int SOL_NX = 473, SOL_NZ = 1485;
    static float[] sol_h;                          // hauteurs et teintes de la grille, reprises par la carte
    static v3[] sol_c;

    /// <summary>Le terrain : la grille des hauteurs, sa teinte par sommet, ses huit couches de sol
    ///  (envoyées au rendu) ; le seul matériau « sol ». Calculé par rangées, en parallèle.</summary>
    static void construire_terrain()
    {
        int n = SOL_NX * SOL_NZ;
        sol_h = new float[n]; sol_c = new v3[n];
        var poids = new byte[n * 8];
        var c = new Construction();
        c.s.d = new Sommet[n]; c.s.n = n;
        // ce qui s'initialise au premier appel (plan de la ville, index des routes, bruit) se fait avant les fils
        v3 c0 = J.RVB(1f, 1f, 1f);
        C_ville.ville_sol(540f, 180f, ref c0); dist_chemin(0f, 0f); J.fbm2(0f, 0f, 11, 1); J.bruit2(0f, 0f, 3);
        // All heights must exist before the second loop, because its gradients read neighbouring
        // rows filled by other threads.
        System.Threading.Tasks.Parallel.For(0, SOL_NZ, j =>
        {
            for (int i = 0; i < SOL_NX; i++) sol_h[j * SOL_NX + i] = hauteur(SOL_X0 + i * SOL_PAS, SOL_Z0 + j * SOL_PAS);
        });
        System.Threading.Tasks.Parallel.For(0, SOL_NZ, j =>
        {
            // This thread's buffer. sol_teinte fills it on the same thread just before it is read
            // below.
            float[] w = couches_sol;
            for (int i = 0; i < SOL_NX; i++)
            {
                int k = j * SOL_NX + i;
                float x = SOL_X0 + i * SOL_PAS, z = SOL_Z0 + j * SOL_PAS;
                // Central differences over two steps; at the grid border the index is clamped to
                // the edge sample.
                float gx = (sol_h[j * SOL_NX + J.MIN(i + 1, SOL_NX - 1)] - sol_h[j * SOL_NX + J.MAX(i - 1, 0)]) / (2f * SOL_PAS);
                float gz = (sol_h[J.MIN(j + 1, SOL_NZ - 1) * SOL_NX + i] - sol_h[J.MAX(j - 1, 0) * SOL_NX + i]) / (2f * SOL_PAS);
                sol_c[k] = sol_teinte(x, z, sol_h[k], J.sqrtf_(gx * gx + gz * gz));
                // Each weight is stored as a rounded byte: 0.5 gives 128.
                for (int q = 0; q < 8; q++) poids[k * 8 + q] = (byte)(J.clampf(w[q], 0f, 1f) * 255f + 0.5f);
                c.s.d[k] = new Sommet(J.V3(x, sol_h[k], z), J.norm3(J.V3(-gx, 1f, -gz)), sol_c[k]);
            }
        });
        c.i.d = new uint[(SOL_NX - 1) * (SOL_NZ - 1) * 6];
        for (int j = 0; j < SOL_NZ - 1; j++)
            for (int i = 0; i < SOL_NX - 1; i++)
            {
                // Two triangles per 4 m cell from corners a (i, j), b (i+1, j), d (i, j+1) and d +
                // 1: six indices per cell.
                uint a = (uint)(j * SOL_NX + i), b = a + 1, d = a + SOL_NX;
                J.c_tri(c, a, d, b);
                J.c_tri(c, b, d, d + 1);
            }
        m_terrain = J.envoyer(c);
        Materiau m = J.mat_simple(J.RVB(1f, 1f, 1f));
        m.sol = true; m.rugosite = 0.95f;
        mt_terrain = J.nouveau_mat(m);
        J.rendu_sol_couches(poids, SOL_NX, SOL_NZ, SOL_X0, SOL_Z0, SOL_X0 + (SOL_NX - 1) * SOL_PAS, SOL_Z0 + (SOL_NZ - 1) * SOL_PAS);
    }

    /// <summary>Le lac de la Dame : un disque d'eau de 48 m, posé à -0,6 en (-96, -76) par monde_dessiner.</summary>
    static void construire_lac()
    {
        // A disc 48 m in radius and 0.02 m thick, with 48 sides.
        m_eau = J.envoyer(J.c_cylindre(48f, 48f, 0.02f, 48, true));
        Materiau m = J.mat_simple(J.RVB(0.07f, 0.12f, 0.11f));
        m.alpha = 0.88f; m.eau = true; m.sans_ombre_portee = true;
        mt_eau = J.nouveau_mat(m);
    }

    // la carte du monde : CARTE_COTE² pixels RGBA ; le pixel (i, j) couvre u = (x + 2950) / 5900, v = (z + 5380) / 5900
    const int CARTE_COTE = 1024;

    /// <summary>La carte du monde (minicarte, grande carte, journal) : le sol du terrain ombré par le relief,
    ///  l'eau, les routes, la ville, un point sombre par arbre ; remise au rendu (J.rendu_carte).</summary>
    static void construire_carte()
    {
        const int N = CARTE_COTE;
        carte_monde = new byte[N * N * 4];
        System.Threading.Tasks.Parallel.For(0, N, j =>
        {
            for (int i = 0; i < N; i++)
            {
                // Samples are taken at pixel centres. One pixel covers 5900 / 1024 ≈ 5.76 m.
                v3 c = carte_teinte(-2950f + (i + 0.5f) * 5900f / N, -5380f + (j + 0.5f) * 5900f / N);
                int o = (j * N + i) * 4;
                carte_monde[o] = (byte)(J.clampf(c.x, 0f, 1f) * 255f);
                carte_monde[o + 1] = (byte)(J.clampf(c.y, 0f, 1f) * 255f);
                carte_monde[o + 2] = (byte)(J.clampf(c.z, 0f, 1f) * 255f);
                carte_monde[o + 3] = 255;
            }
        });
        for (int k = 0; k < J.obstacles.n; k++)      // les arbres
        {
            Obstacle ob = J.obstacles.d[k];
            // Only tall, thin obstacles count as trees: at least 5.5 m high and at most 1 m in
            // radius.
            if (ob.h < 5.5f || ob.r > 1f) continue;
            int i = (int)((ob.x + 2950f) / 5900f * N), j = (int)((ob.z + 5380f) / 5900f * N);
            if (i < 0 || j < 0 || i >= N || j >= N) continue;
            // Each tree darkens its pixel by 20 %, and trees in the same pixel compound: two give
            // 0.64.
            for (int q = 0; q < 3; q++) carte_monde[(j * N + i) * 4 + q] = (byte)(carte_monde[(j * N + i) * 4 + q] * 0.8f);
        }
        J.rendu_carte(carte_monde, N);
    }

    // la couleur d'un point de la carte, d'après la grille du terrain
    static v3 carte_teinte(float x, float z)
    {
        // The nearest grid sample, rounded rather than truncated.
        int i = (int)J.floorf_((x - SOL_X0) / SOL_PAS + 0.5f), j = (int)J.floorf_((z - SOL_Z0) / SOL_PAS + 0.5f);
        // The outer row and column are excluded, so k ± 1 and k ± SOL_NX below always exist.
        if (i < 1 || j < 1 || i >= SOL_NX - 1 || j >= SOL_NZ - 1) return J.RVB(0.30f, 0.28f, 0.23f);   // hors du monde
        int k = j * SOL_NX + i;
        float h = sol_h[k];
        float ombre = 1f + (sol_h[k + 1] - sol_h[k - 1] + sol_h[k + SOL_NX] - sol_h[k - SOL_NX]) * 0.06f;   // le jour vient du nord-ouest
        v3 c = J.mul3(sol_c[k], J.clampf(ombre, 0.6f, 1.35f));
        float fond = niveau_eau(x, z) - h;
        // The water colour deepens with depth and is fully dark from 4 m.
        if (fond > 0f) c = J.lerp3(J.RVB(0.25f, 0.40f, 0.48f), J.RVB(0.12f, 0.24f, 0.34f), J.clampf(fond * 0.25f, 0f, 1f));   // l'eau
        else c = J.lerp3(c, J.RVB(0.66f, 0.56f, 0.38f), J.lisser(4f, 2f, dist_chemin(x, z)));
        if (J.absf(x) > 810f || z > 410f || z < -5260f) c = J.mul3(c, 0.7f);             // au-delà des bords
        if (monde_dans_chateau(x, z, 4f)) C_ville.ville_carte(x, z, ref c);
        return c;
    }
}
