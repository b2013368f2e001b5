using UnityEngine;

/* C_instance — les expéditions sous terre : 0 les catacombes du Val sans Retour (Bréhus),
   1 le Sanctuaire englouti (Accolon). Chacune est une grille de NC×NC cases de CASE mètres,
   posée au-delà de x = 950 (J.dans_instance), sol à y = 0 ; les murs sont sur les bords des
   cases. Au sud l'entrée, puis le labyrinthe, l'ossuaire au milieu, la crypte du boss au nord. */
public static class C_instance
{
    const int NB = 2, NC = 16;
    const float CASE = 6f, DEMI_MUR = 0.3f, PLAFOND = 4.5f, COTE = NC * CASE;
    /// <summary>
    /// Origins are 200 m apart and each grid is 96 m wide, so the two never overlap.
    /// </summary>
    static readonly float[] ORIGINE_X = { 1000f, 1200f };            // z d'origine : 0
    static readonly string[] TITRE = { "Les catacombes du Val sans Retour", "Le Sanctuaire englouti" };
    static readonly string[,] LIEUX = {
        { "L'entrée des catacombes", "Le labyrinthe", "L'ossuaire", "La crypte de Bréhus" },
        { "L'escalier du Sanctuaire", "Les galeries noyées", "La salle des noyés", "Le chœur d'Accolon" } };
    static readonly int[] NIVEAU_CONSEILLE = { 10, 27 }, BOSS = { C_ennemis.BREHUS, C_ennemis.ACCOLON };
    // les entrées dans le monde : x, z, portée de l'invite (la bouche de la caverne, l'escalier de l'île)
    static readonly float[,] ENTREE = { { 48f, 328f, 4.5f }, { 0f, -1930f, 2.5f } };
    // les salles, en cases (x0, z0, x1, z1 inclus) : l'entrée, l'ossuaire, la crypte
    static readonly int[,] SALLES = { { 6, 0, 9, 1 }, { 5, 5, 10, 7 }, { 6, 12, 9, 15 } };
    // le chemin de la crypte, ouvert d'avance (paires de cases voisines), et le passage de (18, 13)
    static readonly int[,] OUVERTS = { { 7, 1, 7, 2 }, { 7, 2, 7, 3 }, { 7, 3, 8, 3 }, { 8, 3, 8, 4 }, { 8, 4, 8, 5 },
        { 8, 7, 8, 8 }, { 8, 8, 8, 9 }, { 7, 9, 8, 9 }, { 7, 9, 7, 10 }, { 7, 10, 7, 11 }, { 7, 11, 8, 11 },
        { 7, 11, 7, 12 }, { 8, 11, 8, 12 }, { 2, 2, 3, 2 } };
    // les blocs pleins (repère local x0, z0, x1, z1) : les quatre piliers de l'ossuaire, le trône
    static readonly float[,] BLOCS = { { 35.55f, 35.55f, 36.45f, 36.45f }, { 59.55f, 35.55f, 60.45f, 36.45f },
        { 35.55f, 41.55f, 36.45f, 42.45f }, { 59.55f, 41.55f, 60.45f, 42.45f }, { 46.8f, 94.1f, 49.2f, 95.7f } };
    // repère local : l'arrivée, l'escalier de sortie, la dalle du passage, le boss devant son trône
    static readonly v3 ARRIVEE = J.V3(48f, 0f, 6f), ESCALIER = J.V3(48f, 0f, 1.5f), PASSAGE = J.V3(48f, 0f, 82f), TRONE = J.V3(48f, 0f, 90.5f);
    // la garnison : case x, case z, espèce (4 guerrier, 5 archer, 6 gardien d'os)
    static readonly int[,] GARDES = { { 2, 3, 4 }, { 5, 2, 5 }, { 10, 3, 4 }, { 13, 2, 4 }, { 14, 5, 5 }, { 1, 6, 4 },
        { 3, 8, 6 }, { 12, 8, 4 }, { 14, 10, 5 }, { 1, 11, 5 }, { 4, 13, 4 }, { 2, 15, 6 }, { 11, 13, 4 }, { 13, 15, 5 },
        { 8, 9, 4 }, { 7, 10, 5 }, { 6, 5, 6 }, { 9, 5, 6 }, { 7, 7, 4 }, { 8, 6, 5 }, { 7, 11, 6 }, { 8, 11, 6 } };
    const int MAX_TORCHES = 96;

    public static bool en_instance;
    public static int instance_courante;
    static bool boss_vaincu;
    static float ouverture;                                    // la dalle du passage : 0 fermée, 1 ouverte
    /// <summary>
    /// Each cell owns only its east and north edges. A west or south edge is read from the
    /// neighbouring cell.
    /// </summary>
    static byte[,,] murs = new byte[NB, NC, NC];               // bit 1 : bord est fermé, bit 2 : bord nord fermé
    static bool[,] vue = new bool[NC, NC];                     // le brouillard de la carte
    static int[,] dist = new int[NC, NC];                      // distances en cases jusqu'à dist_cible
    static int dist_cible = -1, dist_n = -1;
    static int[] file = new int[NC * NC];
    static v3[,] torches = new v3[NB, MAX_TORCHES];
    static int[] nb_torches = new int[NB];
    static bool[] allumee = new bool[MAX_TORCHES];
    static Maillage[] m_salle = new Maillage[NB];
    static Maillage m_boite, m_flamme;
    static Materiau[] mt_pierre = new Materiau[NB], mt_flamme = new Materiau[NB];
    static Materiau mt_vide;
    static uint graine_globale = 12345u;
    static float hasard() { return (J.hasard_u32(ref graine_globale) & 0xFFFFFFu) / 16777216f; }

    /* ---- la grille ---- */
    // bord vertical x = k·CASE à la rangée m ; bord horizontal z = k·CASE à la colonne m ; hors grille : fermé
    static bool ferme_v(int n, int k, int m) { return m < 0 || m >= NC || k <= 0 || k >= NC || (murs[n, k - 1, m] & 1) != 0; }
    /// <summary>
    /// Line k (x = k·CASE for ferme_v, z = k·CASE for ferme_h) is the east or north edge of cell k
    /// - 1. k &lt;= 0, k &gt;= NC, and m outside the grid are the outer border and always count as
    /// closed.
    /// </summary>
    static bool ferme_h(int n, int k, int m) { return m < 0 || m >= NC || k <= 0 || k >= NC || (murs[n, m, k - 1] & 2) != 0; }
    static bool ferme(int n, bool vertical, int k, int m) { return vertical ? ferme_v(n, k, m) : ferme_h(n, k, m); }

    // un mur de la ligne k couvre-t-il le point t de la ligne (élargi de e) ? les bouts des murs dépassent de DEMI_MUR
    static bool mur_ligne(int n, bool vertical, int k, float t, float e)
    {
        int m = (int)J.floorf_(t / CASE); float f = t - m * CASE;
        // Wall boxes extend DEMI_MUR past their ends (see construire_salle). A point on an open
        // edge within DEMI_MUR + e of a closed neighbour on the same line therefore still hits the
        // wall. Neighbours beyond the grid count as closed.
        return ferme(n, vertical, k, m) || (f < DEMI_MUR + e && ferme(n, vertical, k, m - 1))
            || (f > CASE - DEMI_MUR - e && ferme(n, vertical, k, m + 1));
    }

    // le point local (x, z) est-il à moins de e d'un mur, d'un bloc, ou hors de la grille ?
    static bool dans_mur(int n, float x, float z, float e)
    {
        float b = DEMI_MUR + e;
        if (x < b || z < b || x > COTE - b || z > COTE - b) return true;
        int cx = (int)(x / CASE), cz = (int)(z / CASE);
        float fx = x - cx * CASE, fz = z - cz * CASE;
        // Only the line within b on each side of the cell is tested. The outer-border test above
        // has already handled x and z near the grid edge.
        if ((fx < b && mur_ligne(n, true, cx, z, e)) || (fx > CASE - b && mur_ligne(n, true, cx + 1, z, e))
            || (fz < b && mur_ligne(n, false, cz, x, e)) || (fz > CASE - b && mur_ligne(n, false, cz + 1, x, e))) return true;
        // The blocks get only the margin e, with no DEMI_MUR.
        for (int k = 0; k < BLOCS.GetLength(0); k++)
            if (x > BLOCS[k, 0] - e && x < BLOCS[k, 2] + e && z > BLOCS[k, 1] - e && z < BLOCS[k, 3] + e) return true;
        return false;
    }

    // le segment local a → b passe-t-il d'un côté à l'autre d'un bord fermé ?
    static bool traverse(int n, float ax, float az, float bx, float bz)
    {
        for (int axe = 0; axe < 2; axe++)
        {
            float a = axe == 0 ? ax : az, b = axe == 0 ? bx : bz, ua = axe == 0 ? az : ax, ub = axe == 0 ? bz : bx;
            float lo = J.minf(a, b), hi = J.maxf(a, b);
            // Lines from the first one strictly above lo up to hi are tested, at the other
            // coordinate interpolated to the crossing. When a equals b, no line qualifies, so b -
            // a is never a divisor of zero.
            for (int k = (int)J.floorf_(lo / CASE) + 1; k * CASE <= hi; k++)
                if (mur_ligne(n, axe == 0, k, ua + (ub - ua) * (k * CASE - a) / (b - a), 0f)) return true;
        }
        return false;
    }
    static bool traverse_monde(v3 a, v3 b)
    {
        float o = ORIGINE_X[instance_courante];
        return traverse(instance_courante, a.x - o, a.z, b.x - o, b.z);
    }

    // vue « large » : pas de mur traversé, et le segment garde e de marge partout (pas de 0,25 m)
    static bool libre(int n, float ax, float az, float bx, float bz, float e)
    {
        if (traverse(n, ax, az, bx, bz)) return false;
        // Samples every 0.25 m from the first step through b. A is not tested: 3 m gives 13
        // samples.
        int ns = (int)(J.dist2d(ax, az, bx, bz) / 0.25f) + 1;
        for (int i = 1; i <= ns; i++)
        {
            float t = (float)i / ns;
            if (dans_mur(n, ax + (bx - ax) * t, az + (bz - az) * t, e)) return false;
        }
        return true;
    }

    static int case_de(float x, float z)
    {
        // Points outside the grid are clamped to the nearest edge cell. For example, (50, 20)
        // gives cx 8, cz 3, c = 56.
        int cx = J.MIN(J.MAX((int)J.floorf_(x / CASE), 0), NC - 1), cz = J.MIN(J.MAX((int)J.floorf_(z / CASE), 0), NC - 1);
        return cz * NC + cx;
    }
    static v3 centre(int n, int c) { return J.V3(ORIGINE_X[n] + (c % NC) * CASE + CASE / 2, 0f, (c / NC) * CASE + CASE / 2); }
    static bool dans_salle(int s, int cx, int cz) { return cx >= SALLES[s, 0] && cx <= SALLES[s, 2] && cz >= SALLES[s, 1] && cz <= SALLES[s, 3]; }

    // la case voisine ouverte la plus proche de la cible, ou -1
    static int suivante(int n, int c)
    {
        int cx = c % NC, cz = c / NC, d = dist[cx, cz];
        // Closed tests come first, and the border is always closed, so the dist reads never leave
        // the grid. Ties favour east, west, north, then south.
        if (!ferme_v(n, cx + 1, cz) && dist[cx + 1, cz] == d - 1) return c + 1;
        if (!ferme_v(n, cx, cz) && dist[cx - 1, cz] == d - 1) return c - 1;
        if (!ferme_h(n, cz + 1, cx) && dist[cx, cz + 1] == d - 1) return c + NC;
        if (!ferme_h(n, cz, cx) && dist[cx, cz - 1] == d - 1) return c - NC;
        return -1;
    }

    // le champ des distances (parcours en largeur) jusqu'à la case c, gardé tant que la cible ne change pas
    static void champ(int n, int c)
    {
        // Only tailler writes murs, so a field stays valid for as long as the target cell and
        // instance are unchanged.
        if (c == dist_cible && n == dist_n) return;
        dist_cible = c; dist_n = n;
        for (int x = 0; x < NC; x++) for (int z = 0; z < NC; z++) dist[x, z] = -1;
        int lu = 0, nf = 0;
        // Each cell is queued at most once, so NC*NC slots are enough. -1 marks a cell that cannot
        // be reached.
        file[nf++] = c; dist[c % NC, c / NC] = 0;
        while (lu < nf)
        {
            int q = file[lu++], cx = q % NC, cz = q / NC, d = dist[cx, cz] + 1;
            if (!ferme_v(n, cx + 1, cz) && dist[cx + 1, cz] < 0) { dist[cx + 1, cz] = d; file[nf++] = q + 1; }
            if (!ferme_v(n, cx, cz) && dist[cx - 1, cz] < 0) { dist[cx - 1, cz] = d; file[nf++] = q - 1; }
            if (!ferme_h(n, cz + 1, cx) && dist[cx, cz + 1] < 0) { dist[cx, cz + 1] = d; file[nf++] = q + NC; }
            if (!ferme_h(n, cz, cx) && dist[cx, cz - 1] < 0) { dist[cx, cz - 1] = d; file[nf++] = q - NC; }
        }
    }

    /* ---- le creusement : salles, chemin de la crypte, puis labyrinthe (Kruskal) ---- */
    static int racine(int[] chef, int c) { while (chef[c] != c) c = chef[c] = chef[chef[c]]; return c; }
    static void ouvrir(int n, int[] chef, int ax, int az, int bx, int bz)
    {
        // The swap puts the west or south cell first, so the edge cleared is that cell's east bit
        // or north bit. The two cells must be neighbours.
        if (bx < ax || bz < az) { int t = ax; ax = bx; bx = t; t = az; az = bz; bz = t; }
        murs[n, ax, az] &= (byte)(bx > ax ? ~1 : ~2);
        chef[racine(chef, az * NC + ax)] = racine(chef, bz * NC + bx);
    }
    static void torche(int n, float x, float z)
    {
        if (nb_torches[n] < MAX_TORCHES) torches[n, nb_torches[n]++] = J.V3(ORIGINE_X[n] + x, 2.4f, z);
    }

    static void tailler(int n)
    {
        // The fixed seed per instance makes the maze the same on every build. The same stream then
        // tints the walls in construire_salle, which is called right after, so changing the number
        // of draws here changes the wall colours.
        graine_globale = 0xCA7Au + (uint)n * 7919u;
        int[] chef = new int[NC * NC];
        // Every cell starts with both its east and north edges closed (3). Rooms, then the forced
        // path, then the shuffled edges open them. Kruskal only opens an edge between two
        // still-separate sets, so every cell outside the crypt ends up reachable.
        for (int c = 0; c < NC * NC; c++) { chef[c] = c; murs[n, c % NC, c / NC] = 3; }
        for (int s = 0; s < SALLES.GetLength(0); s++)
            for (int cz = SALLES[s, 1]; cz <= SALLES[s, 3]; cz++)
                for (int cx = SALLES[s, 0]; cx <= SALLES[s, 2]; cx++)
                {
                    if (cx < SALLES[s, 2]) ouvrir(n, chef, cx, cz, cx + 1, cz);
                    if (cz < SALLES[s, 3]) ouvrir(n, chef, cx, cz, cx, cz + 1);
                }
        for (int k = 0; k < OUVERTS.GetLength(0); k++) ouvrir(n, chef, OUVERTS[k, 0], OUVERTS[k, 1], OUVERTS[k, 2], OUVERTS[k, 3]);
        // les bords restants, dans le désordre : chacun s'ouvre s'il relie deux parties encore séparées
        int[] bords = new int[2 * NC * NC]; int nb = 0;
        // Edge code 2c is the east edge of cell c, and 2c + 1 its north edge. Edges on the outer
        // east and north sides are left out.
        for (int c = 0; c < NC * NC; c++) { if (c % NC < NC - 1) bords[nb++] = 2 * c; if (c / NC < NC - 1) bords[nb++] = 2 * c + 1; }
        // This is a Fisher–Yates shuffle. The % (i + 1) guards against hasard() * (i + 1) rounding
        // up to i + 1 in float.
        for (int i = nb - 1; i > 0; i--) { int j = (int)(hasard() * (i + 1)) % (i + 1), t = bords[i]; bords[i] = bords[j]; bords[j] = t; }
        for (int i = 0; i < nb; i++)
        {
            // Decoding example: code 113 gives c = 56, the cell (8, 3), with a north neighbour at
            // (8, 4).
            int c = bords[i] / 2, cx = c % NC, cz = c / NC, vx = cx + 1 - bords[i] % 2, vz = cz + bords[i] % 2;
            // Edges crossing the crypt border are never opened. The crypt is therefore reached
            // only through the OUVERTS pairs (7,11)-(7,12) and (8,11)-(8,12).
            if (dans_salle(2, cx, cz) != dans_salle(2, vx, vz)) continue;   // la crypte ne s'ouvre que par son portail
            if (racine(chef, c) != racine(chef, vz * NC + vx)) ouvrir(n, chef, cx, cz, vx, vz);
        }
        // les torches : une case sur six, sur son premier mur fermé ; l'escalier et la crypte ont les leurs
        nb_torches[n] = 0;
        for (int cz = 0; cz < NC; cz++)
            for (int cx = 0; cx < NC; cx++)
            {
                // Picks cells where 5·cx + 3·cz + n is a multiple of 6, a pattern that shifts with
                // each instance.
                if ((cx * 5 + cz * 3 + n) % 6 != 0) continue;
                // The torch sits 0.12 m off the wall face, 6/2 - 0.3 - 0.12 = 2.58 m from the cell
                // centre, on the first closed side in north, east, south, west order.
                float x = cx * CASE + CASE / 2, z = cz * CASE + CASE / 2, d = CASE / 2 - DEMI_MUR - 0.12f;
                if (ferme_h(n, cz + 1, cx)) torche(n, x, z + d);
                else if (ferme_v(n, cx + 1, cz)) torche(n, x + d, z);
                else if (ferme_h(n, cz, cx)) torche(n, x, z - d);
                else if (ferme_v(n, cx, cz)) torche(n, x - d, z);
            }
        // These fixed torches still count toward MAX_TORCHES. torche drops any past 96.
        torche(n, 44.6f, 0.42f); torche(n, 51.4f, 0.42f);
        torche(n, 36.42f, 78f); torche(n, 36.42f, 88f); torche(n, 59.58f, 78f); torche(n, 59.58f, 88f);
    }

    /* ---- le maillage : sol, voûte, murs, piliers, trône, ossements, portail, supports des torches ---- */
    static void boite(Construction c, float x0, float y0, float z0, float x1, float y1, float z1, v3 col)
    {
        J.c_ajouter(c, J.c_boite(J.V3(x1 - x0, y1 - y0, z1 - z0)), J.m4_translation(J.V3((x0 + x1) / 2, (y0 + y1) / 2, (z0 + z1) / 2)), col);
    }

    static void construire_salle(int n)
    {
        float o = ORIGINE_X[n], h = DEMI_MUR;
        v3 mur = n == 0 ? J.RVB(.46f, .41f, .35f) : J.RVB(.33f, .43f, .42f), sol = n == 0 ? J.RVB(.33f, .3f, .26f) : J.RVB(.22f, .3f, .3f);
        v3 os = n == 0 ? J.RVB(.78f, .73f, .62f) : J.RVB(.52f, .64f, .6f), fer = J.RVB(.18f, .17f, .16f);
        Construction c = new Construction();
        boite(c, o - h, -0.2f, -h, o + COTE + h, 0f, COTE + h, sol);
        boite(c, o - h, PLAFOND, -h, o + COTE + h, PLAFOND + 0.2f, COTE + h, J.mul3(sol, 0.7f));
        // k runs to NC inclusive so the outer east and north walls are built too.
        for (int k = 0; k <= NC; k++)
            for (int m = 0; m < NC; m++)
            {
                // Each wall box overruns both ends by h so that corners close. mur_ligne mirrors
                // this overrun for collisions.
                if (ferme_v(n, k, m)) boite(c, o + k * CASE - h, 0f, m * CASE - h, o + k * CASE + h, PLAFOND, (m + 1) * CASE + h, J.mul3(mur, 0.88f + 0.24f * hasard()));
                if (ferme_h(n, k, m)) boite(c, o + m * CASE - h, 0f, k * CASE - h, o + (m + 1) * CASE + h, PLAFOND, k * CASE + h, J.mul3(mur, 0.88f + 0.24f * hasard()));
            }
        for (int b = 0; b < 4; b++)   // les piliers et leurs chapiteaux
        {
            boite(c, o + BLOCS[b, 0], 0f, BLOCS[b, 1], o + BLOCS[b, 2], PLAFOND, BLOCS[b, 3], J.mul3(mur, 0.9f));
            boite(c, o + BLOCS[b, 0] - 0.15f, PLAFOND - 0.4f, BLOCS[b, 1] - 0.15f, o + BLOCS[b, 2] + 0.15f, PLAFOND, BLOCS[b, 3] + 0.15f, J.mul3(mur, 0.8f));
        }
        v3 tr = J.mul3(mur, 0.6f);    // le trône : assise, dossier, accoudoirs
        boite(c, o + BLOCS[4, 0], 0f, BLOCS[4, 1], o + BLOCS[4, 2], 0.55f, BLOCS[4, 3], tr);
        boite(c, o + 47.1f, 0.55f, 95.2f, o + 48.9f, 3.2f, 95.7f, tr);
        boite(c, o + 46.8f, 0.55f, 94.2f, o + 47.2f, 1.0f, 95.5f, tr);
        boite(c, o + 48.8f, 0.55f, 94.2f, o + 49.2f, 1.0f, 95.5f, tr);
        // les ossements de l'ossuaire, le long de ses murs fermés
        for (float z = 31.3f; z < 47.5f; z += 2.6f)
        {
            int m = (int)(z / CASE);
            if (ferme_v(n, 5, m)) J.c_ajouter(c, J.c_ellipsoide(0.7f, 0.35f, 0.95f, 8), J.m4_translation(J.V3(o + 31f, 0f, z)), J.mul3(os, 0.85f + 0.3f * hasard()));
            if (ferme_v(n, 11, m)) J.c_ajouter(c, J.c_ellipsoide(0.7f, 0.35f, 0.95f, 8), J.m4_translation(J.V3(o + 65f, 0f, z)), J.mul3(os, 0.85f + 0.3f * hasard()));
        }
        // le portail de l'escalier, au mur sud de l'entrée
        boite(c, o + 45.6f, 0f, h, o + 46.2f, 3f, 0.7f, J.mul3(mur, 0.75f));
        boite(c, o + 49.8f, 0f, h, o + 50.4f, 3f, 0.7f, J.mul3(mur, 0.75f));
        boite(c, o + 45.6f, 3f, h, o + 50.4f, 3.5f, 0.7f, J.mul3(mur, 0.75f));
        for (int k = 0; k < nb_torches[n]; k++)   // les supports
        {
            v3 f = torches[n, k];
            boite(c, f.x - 0.07f, f.y - 0.5f, f.z - 0.07f, f.x + 0.07f, f.y - 0.05f, f.z + 0.07f, fer);
        }
        m_salle[n] = J.envoyer(c);
        Materiau p = J.mat_simple(J.RVB(1, 1, 1));
        p.surface = 1; p.rugosite = .9f; p.enveloppe = .2f; p.tex = 11; p.tex_echelle = .33f; p.mousse = n == 0 ? 0f : .7f;
        mt_pierre[n] = J.nouveau_mat(p);
        Materiau fl = J.mat_simple(n == 0 ? J.RVB(1f, .55f, .1f) : J.RVB(.4f, .9f, 1f));
        fl.alpha = .85f; fl.sans_eclairage = true; fl.sans_ombre_portee = true;
        fl.emission = n == 0 ? J.RVB(2.4f, .55f, .02f) : J.RVB(.3f, 1.6f, 2.2f);
        mt_flamme[n] = J.nouveau_mat(fl);
    }

    /* ---- la garnison ---- */
    static void peupler(int n)
    {
        float o = ORIGINE_X[n];
        v3 pb = J.V3(o + TRONE.x, 0f, TRONE.z);
        // When the boss cannot be created, D stays null and the guards keep their own level.
        Ennemi b = C_ennemis.ennemi_creer(BOSS[n], pb, pb);
        C_ennemis.DefBoss D = null;
        if (b != null) { b.instance = true; C_ennemis.ennemi_fixer_niveau(b, b.niveau); b.cap = J.PI; D = C_ennemis.boss_de(b); }
        for (int k = 0; k < GARDES.GetLength(0); k++)
        {
            int cx = GARDES[k, 0], cz = GARDES[k, 1];
            v3 p = centre(n, cz * NC + cx);
            Ennemi e = C_ennemis.ennemi_creer(GARDES[k, 2], p, p);
            // Creation stops at the first failure, so the remaining guards are not placed.
            if (e == null) break;
            e.instance = true;
            // au Sanctuaire, les noyés d'Accolon ; aux catacombes, les morts à leur niveau
            if (n == 1 && D != null) { C_ennemis.ennemi_fixer_niveau(e, D.niveau_morts - 1 + k % 2); C_ennemis.ennemi_teinter(e, D.teinte_morts); e.nom_special = D.nom_morts; }
            else C_ennemis.ennemi_fixer_niveau(e, e.niveau);
            // The patrol target is the first open neighbour, in east, north, west, south order. A
            // cell closed on all sides leaves ronde unset.
            if (k % 3 == 0) continue;   // un sur trois garde sa place ; les autres font la ronde vers une case voisine
            if (!ferme_v(n, cx + 1, cz)) e.ronde = J.V3(p.x + CASE, 0f, p.z);
            else if (!ferme_h(n, cz + 1, cx)) e.ronde = J.V3(p.x, 0f, p.z + CASE);
            else if (!ferme_v(n, cx, cz)) e.ronde = J.V3(p.x - CASE, 0f, p.z);
            else if (!ferme_h(n, cz, cx)) e.ronde = J.V3(p.x, 0f, p.z - CASE);
        }
    }

    /* ---- entrer, sortir ---- */
    public static void instance_construire()
    {
        Materiau v = J.mat_simple(J.RVB(.01f, .008f, .008f));
        v.sans_eclairage = true; v.sans_ombre_portee = true;   // un vide qui boit la lumière
        mt_vide = J.nouveau_mat(v);
        m_boite = J.envoyer(J.c_boite(J.V3(1f, 1f, 1f)));
        m_flamme = J.envoyer(J.PROFIL(10, 4, J.K(0f, .22f, .22f, .22f), J.K(.25f, .18f, .18f, .18f), J.K(.7f, .01f, .01f, .01f)));
        // tailler must run before construire_salle, because the mesh and torch supports read murs
        // and the torch list.
        for (int n = 0; n < NB; n++) { tailler(n); construire_salle(n); }
    }

    public static void instance_entrer() { instance_entrer_n(0); }

    public static void instance_entrer_n(int n)
    {
        // n is clamped to 0..1.
        instance_courante = J.MIN(J.MAX(n, 0), NB - 1);
        en_instance = true;
        // World enemies are cleared before the garrison is created, and the fog is reset on every
        // entry.
        C_ennemis.ennemis_vider(true);
        System.Array.Clear(vue, 0, vue.Length);
        boss_vaincu = false; ouverture = 0f;
        peupler(instance_courante);
        float cap = 0f;
        C_archer.archer_teleporter(instance_reapparition(ref cap), cap);
        C_hud.hud_annoncer(TITRE[instance_courante], 3f);
    }

    public static void instance_sortir()
    {
        float cap = 0f;
        // The exit is computed while instance_courante still names the instance being left.
        v3 p = instance_sortie_monde(ref cap);
        en_instance = false; boss_vaincu = false;
        C_ennemis.ennemis_vider(true);
        C_archer.archer_teleporter(p, cap);
    }

    // l'invite près d'une entrée (dans le monde), de l'escalier ou du passage ouvert (dessous) ; agir : entrer ou sortir
    public static bool instance_invite(bool agir)
    {
        if (J.archer.mort) return false;
        string touche = J.plat_nom_touche(J.TJ(6));
        v3 a = J.archer.pos;
        if (!en_instance)
        {
            for (int k = 0; k < NB; k++)
            {
                if (J.dist2d(a.x, a.z, ENTREE[k, 0], ENTREE[k, 1]) > ENTREE[k, 2]) continue;
                C_hud.hud_invite(true, J.fmt("%s  ·  Descendre : %s (niveau %d)", touche, TITRE[k], NIVEAU_CONSEILLE[k]));
                if (!agir) return true;
                // q is a fresh local in each iteration, so the lambda keeps this entrance's index.
                int q = k;
                if (J.archer.niveau >= NIVEAU_CONSEILLE[q]) instance_entrer_n(q);
                else C_hud.hud_dialogue(TITRE[q], J.fmt("Ces lieux sont redoutables : on n'y descend pas avant le niveau %d.\nVous êtes niveau %d. Descendre quand même ?", NIVEAU_CONSEILLE[q], J.archer.niveau),
                    new Bouton[] { new Bouton("Descendre", () => instance_entrer_n(q)), new Bouton("Renoncer", null) }, 2);
                return true;
            }
            return false;
        }
        float o = ORIGINE_X[instance_courante];
        bool escalier = J.dist2d(a.x, a.z, o + ESCALIER.x, ESCALIER.z) < 2.6f;
        if (!escalier && !(boss_vaincu && J.dist2d(a.x, a.z, o + PASSAGE.x, PASSAGE.z) < 2.2f)) return false;
        C_hud.hud_invite(true, J.fmt("%s  ·  %s", touche, escalier ? "Remonter à la surface" : "Emprunter le passage vers la surface"));
        if (agir) instance_sortir();
        return true;
    }

    public static v3 instance_reapparition(ref float cap)
    {
        cap = 0f;   // face au labyrinthe
        return J.V3(ORIGINE_X[instance_courante] + ARRIVEE.x, 0f, ARRIVEE.z);
    }

    // dans le monde, devant l'entrée de l'instance courante, dos à elle
    public static v3 instance_sortie_monde(ref float cap)
    {
        cap = 0f;
        if (instance_courante == 0)
        {
            cap = J.atan2f_(-12f, -56f);
            return C_monde.devant_caverne(6f, 0f);
        }
        // The exit is 7 m north of the entrance at z = -1930, which is outside that entrance's 2.5
        // m prompt radius.
        return J.V3(0f, C_monde.hauteur(0f, -1923f), -1923f);
    }

    public static void instance_boss_vaincu()
    {
        if (!en_instance) return;
        boss_vaincu = true;
        // Once boss_vaincu is set, instance_maj opens the slab at 0.4 per second, fully open after
        // 2.5 s.
        C_ennemis.brehus_reinitialiser();   // les morts invoqués et les dalles disparaissent
        C_hud.hud_annoncer(J.fmt("%s est vaincu !\nUne dalle glisse devant le trône : un passage remonte vers la surface.",
            instance_courante == 0 ? "Bréhus sans Pitié" : "Accolon de Gaule"), 4f);
        C_son.son_jouer(25, J.V3(ORIGINE_X[instance_courante] + PASSAGE.x, 0f, PASSAGE.z), 1f);
    }

    /* ---- les questions des autres modules ---- */
    public static bool instance_solide(v3 p)
    {
        // Anything above the ceiling counts as solid.
        return p.y > PLAFOND || dans_mur(instance_courante, p.x - ORIGINE_X[instance_courante], p.z, 0f);
    }
    public static bool instance_vue_libre(v3 a, v3 b) { return !traverse_monde(a, b); }
    public static bool instance_passage_interdit(v3 a, v3 b) { return traverse_monde(a, b); }
    public static bool instance_test_traversee(v3 a, v3 b) { return traverse_monde(a, b); }

    // pousse un cercle hors des murs et des blocs (comme C_ville.ville_collision), et le garde dans la grille
    static void pousser(ref float x, ref float z, float r, float x0, float z0, float x1, float z1)
    {
        float qx = J.clampf(x, x0, x1), qz = J.clampf(z, z0, z1), dx = x - qx, dz = z - qz, d = J.sqrtf_(dx * dx + dz * dz);
        if (d >= r) return;
        // When the centre is inside the box (d near 0), it is pushed out through the nearest side.
        // Ties take the first side in the order tested.
        if (d > 0.0001f) { x = qx + dx / d * r; z = qz + dz / d * r; return; }
        float a = x - x0, b = x1 - x, c = z - z0, e = z1 - z, mini = J.minf(J.minf(a, b), J.minf(c, e));
        if (mini == a) x = x0 - r; else if (mini == b) x = x1 + r; else if (mini == c) z = z0 - r; else z = z1 + r;
    }
    public static v3 instance_collision(v3 p, float rayon)
    {
        int n = instance_courante;
        float o = ORIGINE_X[n], x = p.x - o, z = p.z, h = DEMI_MUR;
        // Two passes, because being pushed out of one wall can push into another.
        for (int passe = 0; passe < 2; passe++)
        {
            // The clamp keeps the circle inside the outer walls. With x bounded this way, k
            // reaches at most NC, which ferme_v treats as closed.
            x = J.clampf(x, h + rayon, COTE - h - rayon); z = J.clampf(z, h + rayon, COTE - h - rayon);
            int cx = (int)(x / CASE), cz = (int)(z / CASE);
            for (int k = cx; k <= cx + 1; k++)
                for (int m = J.MAX(cz - 1, 0); m <= J.MIN(cz + 1, NC - 1); m++)
                    if (ferme_v(n, k, m)) pousser(ref x, ref z, rayon, k * CASE - h, m * CASE - h, k * CASE + h, (m + 1) * CASE + h);
            for (int k = cz; k <= cz + 1; k++)
                for (int m = J.MAX(cx - 1, 0); m <= J.MIN(cx + 1, NC - 1); m++)
                    if (ferme_h(n, k, m)) pousser(ref x, ref z, rayon, m * CASE - h, k * CASE - h, (m + 1) * CASE + h, k * CASE + h);
            for (int b = 0; b < BLOCS.GetLength(0); b++) pousser(ref x, ref z, rayon, BLOCS[b, 0], BLOCS[b, 1], BLOCS[b, 2], BLOCS[b, 3]);
        }
        p.x = x + o; p.z = z;
        return p;
    }

    public static v3 instance_chemin(v3 de, v3 vers) { return instance_chemin_r(de, vers, 0.45f); }

    // le prochain point vers « vers » : lui-même s'il est en vue large, sinon le centre de la case la plus
    // avancée du plus court chemin que l'on voit encore (ou le centre de sa propre case pour se dégager d'un coin)
    public static v3 instance_chemin_r(v3 de, v3 vers, float rayon)
    {
        int n = instance_courante;
        float o = ORIGINE_X[n], ax = de.x - o, az = de.z;
        // Goes straight for the target when the corridor of width rayon is clear.
        if (libre(n, ax, az, vers.x - o, vers.z, rayon)) return vers;
        int c = case_de(vers.x - o, vers.z), d = case_de(ax, az);
        champ(n, c);
        // In the same cell, or with the target unreachable, the point returned is the target
        // itself.
        if (d == c || dist[d % NC, d / NC] < 0) return vers;
        int s = suivante(n, d);
        if (s < 0) return vers;
        v3 but = centre(n, s);
        // When even the next cell is not clear and the mover is more than 0.5 m from its own
        // cell's centre, it returns to that centre first to clear a corner.
        if (!libre(n, ax, az, but.x - o, but.z, rayon) && J.dist2d(ax, az, (d % NC) * CASE + CASE / 2, (d / NC) * CASE + CASE / 2) > 0.5f)
            return centre(n, d);
        // Looks up to eight cells further along the path and keeps the furthest centre still in
        // clear view.
        for (int pas = 0; pas < 8 && s != c; pas++)
        {
            s = suivante(n, s);
            if (s < 0) break;
            v3 q = centre(n, s);
            if (!libre(n, ax, az, q.x - o, q.z, rayon)) break;
            but = q;
        }
        return but;
    }

    // la crypte du boss : un mètre passé le seuil du portail (z = 72)
    public static bool instance_dans_crypte(v3 p)
    {
        float x = p.x - ORIGINE_X[instance_courante], z = p.z;
        // x 36 to 60 covers crypt columns 6 to 9.
        return x > 36f && x < 60f && z > 73f && z < COTE;
    }

    public static bool instance_case_vue(v3 p)
    {
        float x = p.x - ORIGINE_X[instance_courante], z = p.z;
        if (!en_instance || x < 0f || z < 0f || x >= COTE || z >= COTE) return false;
        return vue[(int)(x / CASE), (int)(z / CASE)];
    }

    public static string instance_lieu(v3 p)
    {
        int n = instance_courante;
        float x = p.x - ORIGINE_X[n], z = p.z;
        if (x < 0f || z < 0f || x > COTE || z > COTE) return TITRE[n];
        if (instance_dans_crypte(p)) return LIEUX[n, 3];
        int c = case_de(x, z);
        // Room 0 maps to LIEUX 0, room 1 (the ossuary) to 2, and room 2 (the crypt) to 3. Any
        // other cell is the labyrinth, 1.
        for (int s = 0; s < SALLES.GetLength(0); s++) if (dans_salle(s, c % NC, c / NC)) return LIEUX[n, s == 0 ? 0 : s + 1];
        return LIEUX[n, 1];
    }

    // le cadre de la carte : la grille et une marge de 4 m
    public static void instance_carte(ref float OX, ref float OZ, ref float ETENDUE)
    {
        // Extent 96 + 8 = 104 m.
        OX = ORIGINE_X[instance_courante] - 4f; OZ = -4f; ETENDUE = COTE + 8f;
    }

    public static int instance_test_nb_cases() { return NC; }
    public static v3 instance_test_centre(int cx, int cz) { return centre(instance_courante, cz * NC + cx); }

    /* ---- chaque image ---- */
    public static void instance_maj(float dt)
    {
        if (!en_instance) return;
        if (boss_vaincu) ouverture = J.minf(1f, ouverture + dt * 0.4f);
        // The slab keeps opening while the archer is away, but the fog only lifts while the archer
        // is inside.
        if (!J.dans_instance(J.archer.pos)) return;
        // le brouillard se lève sur les cases vues de l'archer
        int n = instance_courante;
        float ax = J.archer.pos.x - ORIGINE_X[n], az = J.archer.pos.z;
        int c = case_de(ax, az), cx = c % NC, cz = c / NC;
        vue[cx, cz] = true;
        // Reveals the cells within 3 of the archer whose centre can be reached by a segment that
        // crosses no closed edge.
        for (int x = J.MAX(cx - 3, 0); x <= J.MIN(cx + 3, NC - 1); x++)
            for (int z = J.MAX(cz - 3, 0); z <= J.MIN(cz + 3, NC - 1); z++)
                if (!vue[x, z] && !traverse(n, ax, az, x * CASE + CASE / 2, z * CASE + CASE / 2)) vue[x, z] = true;
    }

    public static void instance_dessiner()
    {
        int n = instance_courante;
        float t = (float)J.temps_jeu, o = ORIGINE_X[n];
        // sous terre : ni ciel ni soleil, une brume sombre
        J.scene.ciel_haut = J.scene.ciel_horizon = n == 0 ? J.RVB(.02f, .018f, .016f) : J.RVB(.01f, .03f, .035f);
        J.scene.sol_ambiant = n == 0 ? J.RVB(.1f, .09f, .08f) : J.RVB(.06f, .1f, .11f);
        J.scene.soleil_dir = J.V3(0f, 1f, 0f);
        J.scene.soleil_col = J.RVB(.04f, .04f, .05f);
        J.scene.brume_col = n == 0 ? J.RVB(.03f, .025f, .02f) : J.RVB(.02f, .05f, .06f);
        J.scene.brume_densite = .035f;
        J.scene.saturation = .9f; J.scene.contraste = 1.06f; J.scene.exposition = 1.15f;
        J.scene.occlusion = C_options.reglages.qualite == 2 ? .85f : 0f;
        J.scene.photos = C_options.reglages.qualite > 0;
        J.scene.temps = t;
        v3 w = J.RVB(1, 1, 1);
        J.dessiner(m_salle[n], mt_pierre[n], J.m4_id(), w);
        // le vide derrière le portail de l'escalier ; la dalle du passage glisse de côté sur le vide
        J.dessiner(m_boite, mt_vide, J.m4_trs(J.V3(o + 48f, 1.5f, 0.33f), J.V3(0f, 0f, 0f), J.V3(3.6f, 3f, 0.04f)), w);
        if (ouverture > 0f) J.dessiner(m_boite, mt_vide, J.m4_trs(J.V3(o + PASSAGE.x, 0.01f, PASSAGE.z), J.V3(0f, 0f, 0f), J.V3(2.3f, 0.1f, 2.3f)), w);
        // The slab slides 2.4 m along +x as ouverture goes from 0 to 1, which exactly clears its
        // own 2.4 m width over the void.
        J.dessiner(m_boite, mt_pierre[n], J.m4_trs(J.V3(o + PASSAGE.x + 2.4f * ouverture, 0.05f, PASSAGE.z), J.V3(0f, 0f, 0f), J.V3(2.4f, 0.1f, 2.4f)), J.RVB(.75f, .7f, .65f));
        // Twelve lights at most, shared with the torch lights below.
        if (ouverture > 0f && J.scene.nb_feux < 12)
        {
            ref Lumiere f = ref J.scene.feux[J.scene.nb_feux++];
            f.pos = J.V3(o + PASSAGE.x, 1f, PASSAGE.z); f.col = J.mul3(J.RVB(.55f, .65f, .85f), 1.6f * ouverture); f.portee = 7f;
        }
        // les flammes proches, puis les lumières des torches les plus proches de la caméra, 12 au plus
        v3 cam = J.scene.cam_pos, col = n == 0 ? J.RVB(1f, .42f, .12f) : J.RVB(.3f, .75f, 1f);
        for (int k = 0; k < nb_torches[n]; k++)
        {
            v3 f = torches[n, k];
            // Every torch is marked unlit each frame before lights are picked again.
            allumee[k] = false;
            if (J.dist2d(cam.x, cam.z, f.x, f.z) > 45f) continue;
            J.dessiner(m_flamme, mt_flamme[n], J.m4_trs(f, J.V3(0f, 0f, 0f), J.V3(.5f, .5f * (.8f + .35f * J.absf(J.sinf_(t * (7f + k * 1.3f) + k))), .5f)), w);
        }
        // Greedy: each loop takes the nearest unlit torch within 30 m, until there are twelve
        // lights or no torch is left.
        while (J.scene.nb_feux < 12)
        {
            int pres = -1; float dmin = 30f;
            for (int k = 0; k < nb_torches[n]; k++)
            {
                float d = J.dist2d(cam.x, cam.z, torches[n, k].x, torches[n, k].z);
                if (!allumee[k] && d < dmin) { dmin = d; pres = k; }
            }
            if (pres < 0) break;
            allumee[pres] = true;
            ref Lumiere f = ref J.scene.feux[J.scene.nb_feux++];
            f.pos = J.add3(torches[n, pres], J.V3(0f, 0.3f, 0f)); f.col = J.mul3(col, 1.4f + 0.2f * J.sinf_(t * 9f + pres)); f.portee = 9f;
        }
    }

    public static void instance_etiquettes()
    {
        float o = ORIGINE_X[instance_courante];
        v3 a = J.archer.pos;
        if (J.dist2d(a.x, a.z, o + ESCALIER.x, ESCALIER.z) < 20f)
            C_hud.etiquette_monde(J.V3(o + ESCALIER.x, 3.9f, 0.8f), "Vers la surface", 0.16f, J.C4(0.95f, 0.75f, 0.45f, 1f), 1);
        if (boss_vaincu && J.dist2d(a.x, a.z, o + PASSAGE.x, PASSAGE.z) < 25f)
            C_hud.etiquette_monde(J.V3(o + PASSAGE.x, 1.6f, PASSAGE.z), "Passage vers la surface", 0.16f, J.C4(0.7f, 0.85f, 1f, 1f), 1);
    }
}
