public static class C_ville {
    // Hauteur du sol sous la ville.
    static float ch_y0;

    // Torches posees sur les murs : leurs flammes sont dessinees a chaque image.
    const int MAX_TORCHES = 24;
    /// <summary>
    /// Filled by ch_torche during construction. Once MAX_TORCHES flames are stored, later torches
    /// still get their bracket and stick, but no flame is recorded for ville_dessiner to draw.
    /// </summary>
    static v3[] torches = new v3[MAX_TORCHES];
    static int nb_torches;
    /// <summary>
    /// World positions set by atelier for the forge (metier 5) and the alchemy cauldron (metier 3).
    /// ville_dessiner draws the forge flames and places two lights from them, so they stay at the
    /// default vector until atelier has run.
    /// </summary>
    static v3 pos_forge, pos_chaudron;

    // Les flammes sont emissives et sans eclairage.
    static Maillage m_flamme;
    /// <summary>
    /// m_flamme and mt_flamme are created at the end of ville_construire. ville_dessiner returns at
    /// once while m_flamme is still null, so nothing is drawn before construction.
    /// </summary>
    static Materiau mt_flamme;

    // L'eau des fontaines et du bassin de la place.
    static Maillage m_eau_bassin, m_eau_vasque, m_filet, m_rond, m_goutte;
    /// <summary>
    /// Uploaded at the end of ville_construire. The fountain water is drawn only when m_eau_bassin
    /// is non-null and the camera is within 110 of the square.
    /// </summary>
    static Materiau mt_eau_f, mt_filet, mt_rond;

    // -------------------------------------------------------------------
    // Le plan de la ville.
    // -------------------------------------------------------------------
    static readonly Rue[] RUES = new Rue[] {
        new Rue(-134f, 0f, 27f, 0f, 5f),     // Grand-rue : portail -> place
        new Rue(-40f, 0f, -40f, 113f, 3.5f),
        new Rue(-40f, 0f, -40f, -113f, 3.5f),
        new Rue(-113f, -70f, -40f, -70f, 4f),// vers le quartier des artisans
        new Rue(-113f, 62f, 113f, 62f, 3.5f),
        new Rue(-40f, -62f, 113f, -62f, 3.5f),
    };
    /// <summary>
    /// Rect stores a centre and half-extents, so the square spans u -60..-20 and w -20..20 around
    /// the fountain at (-40, 0).
    /// </summary>
    static Rect PLACE = new Rect(-40f, 0f, 20f, 20f);
    /// <summary>
    /// The centre u = 68 equals the ch_ou offset used while construire_citadelle runs, so the
    /// citadel's local origin is this rectangle's centre, inside its 38 half-size walls.
    /// </summary>
    static Rect CITADELLE = new Rect(68f, 0f, 45f, 45f);
    /// <summary>
    /// Spans u -113..-40 and w -112..-28, the quarter along the street at w = -70 where the six
    /// workshops stand.
    /// </summary>
    static Rect ARTISANS = new Rect(-76.5f, -70f, 36.5f, 42f);
    static Rect AUBERGE = new Rect(-63f, 31f, 8f, 6f);
    static Rect CHAPELLE = new Rect(-92f, 79f, 17f, 8f);

    /// <summary>
    /// Centre u of the three workshop plots along the artisans' street, indexed by a workshop's
    /// bande.
    /// </summary>
    static readonly float[] ATELIER_U = new float[] { -100f, -78f, -56f };

    /// <summary>
    /// Six workshops. metier is the trade id the public queries look up, cote (+1 or -1) picks the
    /// side of the w = -70 street, bande picks the ATELIER_U column, and enseigne is the sign
    /// colour.
    /// </summary>
    static readonly (int metier, int cote, int bande, string nom, v3 enseigne)[] ATELIERS = new[] {
        (5, +1, 0, "Forge",        J.RVB(0.25f, 0.25f, 0.28f)),
        (4, +1, 1, "Travail du cuir", J.RVB(0.50f, 0.30f, 0.16f)),
        (2, +1, 2, "Tannerie",     J.RVB(0.55f, 0.42f, 0.30f)),
        (3, -1, 0, "Alchimie",     J.RVB(0.30f, 0.18f, 0.45f)),
        (0, -1, 1, "Herboristerie", J.RVB(0.20f, 0.40f, 0.18f)),
        (1, -1, 2, "Mine",         J.RVB(0.40f, 0.38f, 0.36f)),
    };

    const int MAX_MAISONS = 220;
    /// <summary>
    /// Filled with MAX_MAISONS objects up front. ville_plan reuses them in order, so only the first
    /// nb_maisons entries describe real houses.
    /// </summary>
    static Maison[] maisons = J.nouveaux<Maison>(MAX_MAISONS);
    static int nb_maisons;
    /// <summary>
    /// Set on the first ville_plan call, whichever caller makes it (construction, map, ground or
    /// grass query), so the plan is laid out only once.
    /// </summary>
    static bool plan_fait;

    /// <summary>
    /// Added to OX and OZ by CH. They are non-zero only while the citadel (ch_ou = 68) or a
    /// standalone ville_maison is being built, and they are reset afterwards.
    /// </summary>
    static float ch_ou, ch_ow; // decalage applique aux coordonnees locales

    const float MUR_T = 0.30f;   // epaisseur des murs
    const float PORTE_L = 0.6f;  // demi-largeur de la porte
    const float PORTE_H = 2.2f;  // hauteur du linteau
    /// <summary>
    /// Also the height above an interior's floor below which ville_collision and ville_interieur
    /// apply, and the ceiling height used for the camera cap and the fill light.
    /// </summary>
    const float H_REZ = 3.10f;   // hauteur du rez-de-chaussee

    // -------------------------------------------------------------------
    // L'interieur des maisons ouvertes.
    // -------------------------------------------------------------------
    const int MAX_INTERIEURS = 222;
    /// <summary>
    /// Pool of MAX_INTERIEURS objects reused in order by interieur. Only the first nb_interieurs
    /// entries are recorded interiors.
    /// </summary>
    static Interieur[] interieurs = J.nouveaux<Interieur>(MAX_INTERIEURS);
    static int nb_interieurs;

    // les foyers des interieurs
    const int MAX_FOYERS = 222;
    /// <summary>
    /// World positions of hearth fires recorded by atre, capped at MAX_FOYERS. ville_dessiner draws
    /// each nearby one and gives lights to the three closest.
    /// </summary>
    static v3[] foyers = new v3[MAX_FOYERS];
    static int nb_foyers;

    // 0 : maison fermee, 1 : logis meuble, 2 : auberge
    static int style_interieur;
    /// <summary>
    /// Counts the planned houses that ville_construire builds closed (style 0).
    /// </summary>
    static int nb_fermees; // maisons fermees

    static uint graine_globale = 12345;
    /// <summary>
    /// Keeps the low 24 bits of the next hash value and divides by 2^24, which gives a float in [0,
    /// 1).
    /// </summary>
    static float hasard() { return (J.hasard_u32(ref graine_globale) & 0xFFFFFFu) / 16777216f; }
    /// <summary>
    /// Linear map of hasard onto [a, b).
    /// </summary>
    static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }

    // Generateur des decors.
    static uint rng_v = 2024;
    /// <summary>
    /// Same 24-bit mapping as hasard, but drawing from its own state rng_v.
    /// </summary>
    static float vr() { return (J.hasard_u32(ref rng_v) & 0xFFFFFFu) / 16777216f; }
    static float vre(float a, float b) { return a + (b - a) * vr(); }
    /// <summary>
    /// GetLength(0) of a one-dimensional array is its element count, six here.
    /// </summary>
    static int NB_RUES { get { return RUES.GetLength(0); } }
    /// <summary>
    /// Strict test: a point whose distance from the centre equals a half-extent plus marge on
    /// either axis counts as outside.
    /// </summary>
    static bool dans_rect(Rect r, float u, float w, float marge) {
        return J.absf(u - r.u) < r.hu + marge && J.absf(w - r.w) < r.hw + marge;
    }
    /// <summary>
    /// Axis-aligned overlap test: on both axes the centre gap must be below the summed half-extents
    /// plus marge. Example: a.u = 0, a.hu = 3, b.u = 7, b.hu = 3, marge 0.4 gives 7 &lt; 6.4, which
    /// is false, so they do not touch.
    /// </summary>
    static bool rects_touchent(Rect a, Rect b, float marge) {
        return J.absf(a.u - b.u) < a.hu + b.hu + marge && J.absf(a.w - b.w) < a.hw + b.hw + marge;
    }

    /// <summary>
    /// Linear search of ATELIERS by trade. An unknown metier falls back to index 0, the forge, so
    /// callers always get a valid workshop.
    /// </summary>
    static int atelier_de(int metier) {
        for (int k = 0; k < 6; k++) if (ATELIERS[k].metier == metier) return k;
        return 0;
    }

    // Coordonnees locales d'une boutique, selon sa bande et son cote de rue.
    static float at_u(int k, float x) { return ATELIER_U[ATELIERS[k].bande] + x; }
    /// <summary>
    /// Depth d runs away from the street centre line w = -70 on the workshop's side, starting 4 in;
    /// at_u just offsets x from the band's column centre. Example: cote = -1 and d = 27 give w =
    /// -70 - 31 = -101.
    /// </summary>
    static float at_w(int k, float d) { return -70f + ATELIERS[k].cote * (4f + d); }

    static v3 PIERRE_CAMELOT = J.RVB(0.78f, 0.75f, 0.69f);
    static v3 PIERRE_SOMBRE = J.RVB(0.62f, 0.60f, 0.56f);
    /// <summary>
    /// Also one of the TUILES entries. maison puts a tile colour whose blue exceeds its red, like
    /// this one, in roof lot 14 instead of 10.
    /// </summary>
    static v3 ARDOISE = J.RVB(0.27f, 0.33f, 0.46f);
    static v3 GUEULES = J.RVB(0.66f, 0.10f, 0.08f);
    static v3 BOIS_CHATEAU = J.RVB(0.40f, 0.27f, 0.16f);

    /// <summary>
    /// maison picks from this array with hash % 5, so every entry is reachable and the count must
    /// stay five or the modulus must change.
    /// </summary>
    static readonly v3[] ENDUITS = new v3[] {
        J.RVB(0.90f, 0.85f, 0.72f), J.RVB(0.86f, 0.80f, 0.66f),
        J.RVB(0.92f, 0.88f, 0.80f), J.RVB(0.88f, 0.78f, 0.60f),
        J.RVB(0.82f, 0.80f, 0.74f),
    };
    /// <summary>
    /// maison picks with hash % 4, and the forge lean-to uses entry 1 directly.
    /// </summary>
    static readonly v3[] TUILES = new v3[] {
        J.RVB(0.55f, 0.27f, 0.18f), J.RVB(0.47f, 0.24f, 0.17f),
        J.RVB(0.27f, 0.33f, 0.46f), J.RVB(0.52f, 0.42f, 0.26f),
    };

    /// <summary>
    /// Indexed with % 5 by maison and by the cloth goods on market stalls (f % 5).
    /// </summary>
    static readonly v3[] VOLETS = new v3[] {
        J.RVB(0.24f, 0.36f, 0.22f), J.RVB(0.22f, 0.30f, 0.45f),
        J.RVB(0.52f, 0.16f, 0.12f), J.RVB(0.40f, 0.27f, 0.16f),
        J.RVB(0.55f, 0.45f, 0.20f),
    };
    static v3 POUTRES = J.RVB(0.24f, 0.16f, 0.10f);

    /// <summary>
    /// The furnished interior picks a bedspread from this array with hash % 4.
    /// </summary>
    static readonly v3[] interieur_COUVERTURES = new v3[] {
        J.RVB(0.55f, 0.15f, 0.12f), J.RVB(0.20f, 0.32f, 0.55f),
        J.RVB(0.30f, 0.42f, 0.22f), J.RVB(0.60f, 0.48f, 0.25f),
    };
    static readonly v3[] interieur_TAPIS = new v3[] {
        J.RVB(0.50f, 0.12f, 0.10f), J.RVB(0.18f, 0.25f, 0.45f),
        J.RVB(0.45f, 0.35f, 0.15f), J.RVB(0.25f, 0.35f, 0.20f),
    };
    static v3 CUIR_C = J.RVB(0.45f, 0.27f, 0.14f);
    static v3 FER = J.RVB(0.24f, 0.24f, 0.26f);
    static v3 CUIVRE = J.RVB(0.78f, 0.45f, 0.25f);
    /// <summary>
    /// The row is a stall's sorte % 4 and the column alternates with k &amp; 1, striping the awning
    /// in two colours.
    /// </summary>
    static readonly v3[,] etal_RAYURES = new v3[,] {
        { J.RVB(0.70f, 0.12f, 0.10f), J.RVB(0.92f, 0.88f, 0.78f) },
        { J.RVB(0.20f, 0.30f, 0.55f), J.RVB(0.90f, 0.85f, 0.70f) },
        { J.RVB(0.25f, 0.45f, 0.22f), J.RVB(0.90f, 0.80f, 0.40f) },
        { J.RVB(0.55f, 0.35f, 0.15f), J.RVB(0.88f, 0.82f, 0.66f) },
    };

    // Les etals de la place : [u, w, zu, zw].
    static readonly float[,] place_E = new float[,] {
        { -54f, 12f, 0f, 1f }, { -54f, -12f, 0f, -1f },
        { -26f, 12f, 0f, 1f }, { -26f, -12f, 0f, -1f },
        { -50f, 17f, 0f, 1f }, { -30f, -17f, 0f, -1f },
        { -57f, -16f, 0f, -1f }, { -23f, 16f, 0f, 1f },
    };

    // La place de l'artisan dans chaque boutique : x, d.
    static readonly float[,] ville_atelier_POS = new float[,] {
        { 1.5f, 9.7f }, { 0f, 10.8f }, { 0f, 11.6f }, { 1f, 10.7f }, { 2f, 6.5f }, { 2f, 7.4f },
    };

    /// <summary>
    /// Projects (u, w) onto each street segment, clamps t to [0, 1] so the ends act as round caps,
    /// and compares the distance to the half-width l plus marge. Example: street (-40,0)-(-40,113)
    /// and point (-37, 50) give t = 50/113, closest point (-40, 50), and distance 3 &lt; 3.5, so
    /// the point is on the street.
    /// </summary>
    static bool sur_rue(float u, float w, float marge) {
        for (int k = 0; k < NB_RUES; k++) {
            Rue rue = RUES[k];
            float du = rue.u1 - rue.u0;
            float dw = rue.w1 - rue.w0;
            // The denominator is the squared street length. Every RUES entry has two distinct
            // ends, so it is non-zero.
            float t = J.clampf(((u - rue.u0) * du + (w - rue.w0) * dw) / (du * du + dw * dw), 0f, 1f);
            if (J.dist2d(u, w, rue.u0 + du * t, rue.w0 + dw * t) < rue.l + marge) return true;
        }
        return false;
    }

    /// <summary>
    /// Approximates each street by its bounding rectangle, widening only the cross axis by the
    /// half-width l. All streets are axis-aligned, so u0 == u1 marks one running along w and w0 ==
    /// w1 one running along u.
    /// </summary>
    static bool rect_sur_rue(Rect a) {
        for (int k = 0; k < NB_RUES; k++) {
            Rue rue = RUES[k];
            Rect emprise = new Rect((rue.u0 + rue.u1) / 2f, (rue.w0 + rue.w1) / 2f,
                J.absf(rue.u1 - rue.u0) / 2f + (rue.u0 == rue.u1 ? rue.l : 0f),
                J.absf(rue.w1 - rue.w0) / 2f + (rue.w0 == rue.w1 ? rue.l : 0f));
            if (rects_touchent(a, emprise, 0.4f)) return true;
        }
        return false;
    }

    /// <summary>
    /// Rejects a candidate footprint that passes the 112 town limit or lies within 16 plus its
    /// larger half-extent of a wall corner. It also rejects one in the west gate approach, one
    /// overlapping a named district or building or any street, and one within 0.3 of an already
    /// placed house.
    /// </summary>
    static bool terrain_libre(Rect a) {
        float limite = 112f;
        if (J.absf(a.u) + a.hu > limite || J.absf(a.w) + a.hw > limite) return false;
        for (int k = 0; k < 4; k++) {
            // The two bits of k choose the sign of each coordinate, so the loop visits all four
            // corners (±CHATEAU_DEMI, ±CHATEAU_DEMI).
            if (J.dist2d(a.u, a.w, (k & 1) != 0 ? J.CHATEAU_DEMI : -J.CHATEAU_DEMI, (k & 2) != 0 ? J.CHATEAU_DEMI : -J.CHATEAU_DEMI) < 16f + J.maxf(a.hu, a.hw)) return false;
        }
        // Keeps the strip in front of the west gate (u < -94, |w| < 16) free of houses.
        if (a.u - a.hu < -94f && J.absf(a.w) - a.hw < 16f) return false;
        if (rects_touchent(a, PLACE, 1f) || rects_touchent(a, CITADELLE, 0f) || rects_touchent(a, ARTISANS, 1f)
            || rects_touchent(a, AUBERGE, 1f) || rects_touchent(a, CHAPELLE, 1f)) return false;
        if (rect_sur_rue(a)) return false;
        // The result depends on order, because houses placed earlier in ville_plan block later
        // candidates.
        for (int k = 0; k < nb_maisons; k++) {
            if (rects_touchent(a, maisons[k].r, 0.3f)) return false;
        }
        return true;
    }

    // Les maisons s'alignent de part et d'autre des rues.
    static void ville_plan() {
        // Both construction and the map, ground and grass queries call this, and the flag keeps
        // the houses from being added twice.
        if (plan_fait) return;
        plan_fait = true;
        // The fixed seed gives the same layout on every run, so ville_carte and ville_herbe agree
        // with what ville_construire builds.
        uint g = 77u;
        for (int k = 0; k < NB_RUES; k++) {
            // Street 3, toward the artisans' quarter, gets no houses; the workshop plots occupy
            // its sides.
            if (k == 3) continue;
            Rue rue = RUES[k];
            float du = rue.u1 - rue.u0;
            float dw = rue.w1 - rue.w0;
            float lg = J.sqrtf_(du * du + dw * dw);
            float fu = du / lg;
            float fw = dw / lg;
            for (int cote = -1; cote <= 1; cote += 2) {
                // (fu, fw) is the unit direction of the street, and (nu, nw) is the normal turned
                // toward the current side. It is stored in the house as its back direction, so the
                // door faces the street.
                float nu = -fw * cote;
                float nw = fu * cote;
                // s walks along the street in street units, starting 2 in and stopping once fewer
                // than 2 units remain before the end.
                float s = 2f;
                while (s < lg - 2f) {
                    // Width is 6 to about 10.5 and depth 7 to about 10.5. Each comes from a hash
                    // value mod 100 turned into a fraction.
                    float larg = 6f + (J.hasard_u32(ref g) % 100u) / 100f * 4.5f;
                    float prof = 7f + (J.hasard_u32(ref g) % 100u) / 100f * 3.5f;
                    // The centre is set back by the street's half-width, a 0.9 gap and half the
                    // depth, so the front wall stands 0.9 past the paving.
                    float recul = rue.l + 0.9f + prof / 2f;
                    float cu = rue.u0 + fu * (s + larg / 2f) + nu * recul;
                    float cw = rue.w0 + fw * (s + larg / 2f) + nw * recul;
                    // For a street along u (|fu| > 0.5), the width lies along u. Otherwise the
                    // half-extents swap so the rectangle stays axis-aligned with the width along
                    // w.
                    Rect emprise = new Rect(cu, cw, J.absf(fu) > 0.5f ? larg / 2f : prof / 2f, J.absf(fu) > 0.5f ? prof / 2f : larg / 2f);
                    if (nb_maisons < MAX_MAISONS && terrain_libre(emprise)) {
                        // Takes the next pooled Maison rather than allocating one.
                        Maison m = maisons[nb_maisons++];
                        m.r = emprise;
                        m.zu = nu;
                        m.zw = nw;
                        m.graine = J.hasard_u32(ref g);
                        // 72 of the 100 residues give a two-storey house.
                        m.etages = J.hasard_u32(ref g) % 100u < 72u ? 2 : 1;
                        // After a placed house, advance by its width plus a 0.25 to 1.45 gap. The
                        // number of hash draws per try differs between success and failure, which
                        // shapes the rest of the sequence.
                        s += larg + 0.25f + (J.hasard_u32(ref g) % 100u) / 100f * 1.2f;
                    } else {
                        // After a rejected spot, slide only 1.5 and retry with new random sizes.
                        s += 1.5f;
                    }
                }
            }
        }
    }

    // Un prisme triangulaire (toit a deux pans), long de L suivant x.
    static Construction c_prisme(float L, float D, float H, bool pignons) {
        Construction c = new Construction();
        // p[k, *] are the two end triangles at x = ∓L/2: front eave at z = -D/2, ridge at height H
        // over z = 0, and back eave at z = +D/2.
        v3[,] p = new v3[2, 3];
        for (int k = 0; k < 2; k++) {
            float x = k != 0 ? L / 2f : -L / 2f;
            p[k, 0] = J.V3(x, 0f, -D / 2f);
            p[k, 1] = J.V3(x, H, 0f);
            p[k, 2] = J.V3(x, 0f, D / 2f);
        }
        // The front slope rises along (0, H, D/2). The vector (0, D/2, -H) is perpendicular to it
        // and points up and forward, and the back slope mirrors it in z.
        v3 n_avant = J.norm3(J.V3(0f, D / 2f, -H));
        v3 n_arriere = J.norm3(J.V3(0f, D / 2f, H));
        v3 blanc = J.RVB(1f, 1f, 1f);
        // Each slope is a quad of four vertices carrying its own flat normal, split into two
        // triangles that share the first vertex. The value c_sommet returns is used as that first
        // vertex's index.
        uint s = J.c_sommet(c, p[0, 0], n_avant, blanc);
        J.c_sommet(c, p[1, 0], n_avant, blanc);
        J.c_sommet(c, p[1, 1], n_avant, blanc);
        J.c_sommet(c, p[0, 1], n_avant, blanc);
        J.c_tri(c, s, s + 1u, s + 2u);
        J.c_tri(c, s, s + 2u, s + 3u);
        s = J.c_sommet(c, p[0, 2], n_arriere, blanc);
        J.c_sommet(c, p[1, 2], n_arriere, blanc);
        J.c_sommet(c, p[1, 1], n_arriere, blanc);
        J.c_sommet(c, p[0, 1], n_arriere, blanc);
        J.c_tri(c, s, s + 1u, s + 2u);
        J.c_tri(c, s, s + 2u, s + 3u);
        // Gable triangles are optional. The tiled roof shell of a house leaves them out, while
        // ch_toit and the wall-coloured gable prism under a house roof ask for them.
        if (pignons) {
            for (int k = 0; k < 2; k++) {
                v3 n = J.V3(k != 0 ? 1f : -1f, 0f, 0f);
                s = J.c_sommet(c, p[k, 0], n, blanc);
                J.c_sommet(c, p[k, 1], n, blanc);
                J.c_sommet(c, p[k, 2], n, blanc);
                J.c_tri(c, s, s + 1u, s + 2u);
            }
        }
        J.c_corriger(c);
        return c;
    }

    /// <summary>
    /// World origin of the local frame, shifted by ch_ou while the citadel or a standalone house is
    /// built. OZ works the same way with ch_ow.
    /// </summary>
    static float OX { get { return 540f + ch_ou; } }
    static float OZ { get { return 180f + ch_ow; } }

    /// <summary>
    /// Converts local (u, w) and height y above ch_y0 into world coordinates. Every decor position
    /// in the builders goes through it, so ch_y0 and ch_ou must be set first.
    /// </summary>
    static v3 CH(float u, float y, float w) {
        return J.V3(OX + u, ch_y0 + y, OZ + w);
    }

    /// <summary>
    /// Places construction c into decor lot number lot with a translate-rotate-scale matrix.
    /// </summary>
    static void pt(int lot, Construction c, v3 p, v3 r, v3 e, v3 col) {
        C_monde.decor_poser(lot, c, J.m4_trs(p, r, e), col);
    }

    /// <summary>
    /// Box between two corners given in any order. The size uses absolute differences and the
    /// centre is the midpoint, so u1 &lt; u0 is fine.
    /// </summary>
    static void ch_boite(int lot, float u0, float w0, float u1, float w1, float y0, float y1, v3 c) {
        pt(lot, J.c_boite(J.V3(J.absf(u1 - u0), y1 - y0, J.absf(w1 - w0))), CH((u0 + u1) / 2f, (y0 + y1) / 2f, (w0 + w1) / 2f), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), c);
    }

    /// <summary>
    /// Collision circles of radius r along a segment, about 1.1 r apart, including both ends.
    /// Example: length 10 and r = 1.75 give n = (int)(10/1.925) + 1 = 6, so 7 circles about 1.67
    /// apart. A zero-length segment gives two circles at the same point.
    /// </summary>
    static void ch_obstacles(float u0, float w0, float u1, float w1, float r, float h) {
        int n = (int)(J.dist2d(u0, w0, u1, w1) / (r * 1.1f)) + 1;
        for (int k = 0; k <= n; k++) {
            float t = (float)k / n;
            J.obstacle(OX + J.lerpf(u0, u1, t), OZ + J.lerpf(w0, w1, t), r, h, ch_y0 - 1f);
        }
    }

    /// <summary>
    /// Merlons along a segment at parameters (k + 0.5)/(n + 1), one about every 2.3 of length,
    /// pushed decal along (nu, nw). The blocks are oriented along the longer axis of the segment.
    /// Example: length 76 gives n = 33, so 34 merlons.
    /// </summary>
    static void ch_creneaux(float u0, float w0, float u1, float w1, float y, float nu, float nw, float decal) {
        bool long_u = J.absf(u1 - u0) > J.absf(w1 - w0);
        int n = (int)((long_u ? J.absf(u1 - u0) : J.absf(w1 - w0)) / 2.3f);
        for (int k = 0; k <= n; k++) {
            float t = (k + 0.5f) / (n + 1);
            float u = J.lerpf(u0, u1, t) + nu * decal;
            float w = J.lerpf(w0, w1, t) + nw * decal;
            pt(11, J.c_boite(long_u ? J.V3(1.25f, 1.3f, 0.6f) : J.V3(0.6f, 1.3f, 1.25f)), CH(u, y + 0.65f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), PIERRE_CAMELOT);
        }
    }

    /// <summary>
    /// Curtain wall along one side of an axis-aligned square. The outward normal is taken from the
    /// sign of the wall's midpoint, which points away from the current local origin, so the walls
    /// must surround that origin.
    /// </summary>
    static void ch_courtine(float u0, float w0, float u1, float w1, float h) {
        bool long_u = J.absf(u1 - u0) > J.absf(w1 - w0);
        float ep = 3.2f;
        float cu = (u0 + u1) / 2f;
        float cw = (w0 + w1) / 2f;
        float nu = long_u ? 0f : cu > 0f ? 1f : -1f;
        float nw = long_u ? (cw > 0f ? 1f : -1f) : 0f;
        float lg = long_u ? J.absf(u1 - u0) : J.absf(w1 - w0);
        v3 mur = long_u ? J.V3(lg, h, ep) : J.V3(ep, h, lg);
        v3 socle = long_u ? J.V3(lg, 2.2f, ep + 1.2f) : J.V3(ep + 1.2f, 2.2f, lg);
        // A box of height h centred at h/2 - 1 runs from 1 below ground up to h - 1, which hides
        // the ground seam on slopes.
        pt(11, J.c_boite(mur), CH(cu, h / 2f - 1f, cw), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), PIERRE_CAMELOT);
        pt(11, J.c_boite(socle), CH(cu, 0f, cw), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), PIERRE_SOMBRE);
        v3 cordon = long_u ? J.V3(lg, 0.35f, 0.5f) : J.V3(0.5f, 0.35f, lg);
        // String course on the outer face (ep/2 + 0.1 out along the normal), 1.35 below the top.
        pt(11, J.c_boite(cordon), CH(cu + nu * (ep / 2f + 0.1f), h - 1.35f, cw + nw * (ep / 2f + 0.1f)), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), PIERRE_SOMBRE);
        // Merlons on both faces: an outer row at h - 1 and a lower inner row at h - 1.6 on the
        // opposite side.
        ch_creneaux(u0, w0, u1, w1, h - 1f, nu, nw, ep / 2f - 0.3f);
        ch_creneaux(u0, w0, u1, w1, h - 1.6f, -nu, -nw, ep / 2f - 0.3f);
        // The collision line is pulled 0.2 inward from the wall's centre line.
        ch_obstacles(u0 - nu * 0.2f, w0 - nw * 0.2f, u1 - nu * 0.2f, w1 - nw * 0.2f, 1.75f, h);
    }

    /// <summary>
    /// Flagpole of height 1.5·lg standing at (u, y, w), with a ball on top. The cloth and badge are
    /// built in a frame m turned by dir about y, so they hang to one side of the pole.
    /// </summary>
    static void ch_drapeau(float u, float y, float w, float lg, float dir) {
        pt(2, J.c_cylindre(0.05f, 0.07f, lg * 1.5f, 6, true), CH(u, y + lg * 0.75f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), BOIS_CHATEAU);
        pt(6, J.c_ellipsoide(0.12f, 0.12f, 0.12f, 10), CH(u, y + lg * 1.5f + 0.08f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
        // m sits 0.32·lg below the pole top. Child transforms multiply on its right, so their
        // offsets (lg/2 + 0.06 along local x) are measured in the flag's frame.
        UnityEngine.Matrix4x4 m = J.m4_trs(CH(u, y + lg * 1.5f - lg * 0.32f, w), J.V3(0f, dir, 0f), J.V3(1f, 1f, 1f));
        C_monde.decor_poser(3, J.c_boite(J.V3(lg, lg * 0.6f, 0.04f)), J.m4_mul(m, J.m4_trs(J.V3(lg / 2f + 0.06f, 0f, 0f), J.V3(0f, 0f, -0.06f), J.V3(1f, 1f, 1f))), GUEULES);
        C_monde.decor_poser(6, J.c_boite(J.V3(lg * 0.2f, lg * 0.2f, 0.07f)), J.m4_mul(m, J.m4_trs(J.V3(lg / 2f + 0.06f, 0f, 0f), J.V3(0f, 0f, 0.7253982f), J.V3(1f, 1f, 1f))), J.RVB(1f, 1f, 1f));
    }

    /// <summary>
    /// Banner flat against a wall facing (nu, nw). cap = atan2(nu, nw) turns the box's thin local z
    /// onto the normal. The banner is pushed 0.08 out, with its top edge at y because the centre
    /// sits haut/2 lower.
    /// </summary>
    static void ch_banniere(float u, float y, float w, float nu, float nw, float larg, float haut) {
        float cap = J.atan2f_(nu, nw);
        UnityEngine.Matrix4x4 m = J.m4_trs(CH(u + nu * 0.08f, y - haut / 2f, w + nw * 0.08f), J.V3(0f, cap, 0f), J.V3(1f, 1f, 1f));
        C_monde.decor_poser(3, J.c_boite(J.V3(larg, haut, 0.05f)), m, GUEULES);
        C_monde.decor_poser(6, J.c_boite(J.V3(larg + 0.2f, 0.18f, 0.12f)), J.m4_mul(m, J.m4_translation(J.V3(0f, haut / 2f, 0.02f))), J.RVB(1f, 1f, 1f));
        C_monde.decor_poser(6, J.c_boite(J.V3(larg * 0.42f, larg * 0.42f, 0.03f)), J.m4_mul(m, J.m4_trs(J.V3(0f, haut * 0.12f, 0.04f), J.V3(0f, 0f, 0.7853982f), J.V3(1f, 1f, 1f))), J.RVB(1f, 1f, 1f));
        C_monde.decor_poser(6, J.c_boite(J.V3(larg, 0.08f, 0.03f)), J.m4_mul(m, J.m4_translation(J.V3(0f, -haut / 2f + 0.25f, 0.04f))), J.RVB(1f, 1f, 1f));
        // Two squares turned π/4 at the lower edge, left and right, form the pointed hem.
        for (int s = -1; s <= 1; s += 2) {
            C_monde.decor_poser(3, J.c_boite(J.V3(larg * 0.36f, larg * 0.36f, 0.05f)), J.m4_mul(m, J.m4_trs(J.V3(s * larg * 0.25f, -haut / 2f, 0f), J.V3(0f, 0f, 0.7853982f), J.V3(1f, 1f, 1f))), GUEULES);
        }
    }

    /// <summary>
    /// n arrow slits evenly spaced around a circle of radius r, starting at angle decal. Turning
    /// each box by -ang about y lays its thin 0.12 side along the radius, so it lies flat on the
    /// wall.
    /// </summary>
    static void ch_meurtrieres(float u, float w, float r, float y, int n, float decal) {
        for (int k = 0; k < n; k++) {
            float ang = decal + (float)k / n * J.TAU;
            pt(7, J.c_boite(J.V3(0.12f, 1.5f, 0.32f)), CH(u + J.cosf_(ang) * (r - 0.02f), y, w + J.sinf_(ang) * (r - 0.02f)), J.V3(0f, -ang, 0f), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
        }
    }

    /// <summary>
    /// Round tower. The shaft runs from 1 below ground to h, with a wider plinth, a corbel ring and
    /// a parapet. On top it has either a slate cone with a flag (toit) or a ring of merlons, and it
    /// gets one collision cylinder of radius r + 0.6.
    /// </summary>
    static void ch_tour_ronde(float u, float w, float r, float h, bool toit) {
        pt(11, J.c_cylindre(r, r + 0.5f, h + 1f, 24, false), CH(u, (h - 1f) / 2f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), PIERRE_CAMELOT);
        pt(11, J.c_cylindre(r + 0.55f, r + 1.1f, 2.4f, 24, false), CH(u, 0.1f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), PIERRE_SOMBRE);
        pt(11, J.c_cylindre(r + 0.55f, r, 0.9f, 24, true), CH(u, h - 0.2f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), PIERRE_SOMBRE);
        pt(11, J.c_cylindre(r + 0.55f, r + 0.55f, 0.9f, 24, true), CH(u, h + 0.7f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), PIERRE_CAMELOT);
        ch_meurtrieres(u, w, r + 0.1f, h * 0.35f, 6, 0.3f);
        ch_meurtrieres(u, w, r, h * 0.68f, 6, 0.8f);
        if (toit) {
            float ht = r * 2.3f;
            pt(14, J.c_cylindre(0.06f, r + 1f, ht, 24, true), CH(u, h + 1.15f + ht / 2f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), ARDOISE);
            pt(6, J.c_cylindre(r + 1.02f, r + 1.06f, 0.18f, 24, false), CH(u, h + 1.2f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
            ch_drapeau(u, h + 1.15f + ht - 0.3f, w, 2.2f, 0.4f);
        } else {
            // The merlon count follows the parapet circumference. Example: r = 5 gives
            // (int)(2π·5.3/2.2) = 15.
            int n = (int)(J.TAU * (r + 0.3f) / 2.2f);
            for (int k = 0; k < n; k++) {
                float ang = (float)k / n * J.TAU;
                pt(11, J.c_boite(J.V3(0.6f, 1.3f, 1.2f)), CH(u + J.cosf_(ang) * (r + 0.25f), h + 1.8f, w + J.sinf_(ang) * (r + 0.25f)), J.V3(0f, -ang, 0f), J.V3(1f, 1f, 1f), PIERRE_CAMELOT);
            }
        }
        J.obstacle(OX + u, OZ + w, r + 0.6f, h + 2f, ch_y0 - 1f);
    }

    /// <summary>
    /// Square tower of side s: body, plinth, top band, merlons along the four edges, a slit on each
    /// face and a flag. Collision lines run only along the two faces parallel to u, with circles of
    /// radius 1.9 that also cover most of the interior.
    /// </summary>
    static void ch_tour_carree(float u, float w, float s, float h) {
        ch_boite(11, u - s / 2f, w - s / 2f, u + s / 2f, w + s / 2f, -1f, h, PIERRE_CAMELOT);
        ch_boite(11, u - s / 2f - 0.5f, w - s / 2f - 0.5f, u + s / 2f + 0.5f, w + s / 2f + 0.5f, -1f, 1.4f, PIERRE_SOMBRE);
        ch_boite(11, u - s / 2f - 0.3f, w - s / 2f - 0.3f, u + s / 2f + 0.3f, w + s / 2f + 0.3f, h - 0.5f, h, PIERRE_SOMBRE);
        float a = s / 2f + 0.05f;
        ch_creneaux(u - a, w - a, u + a, w - a, h, 0f, 0f, 0f);
        ch_creneaux(u - a, w + a, u + a, w + a, h, 0f, 0f, 0f);
        ch_creneaux(u - a, w - a, u - a, w + a, h, 0f, 0f, 0f);
        ch_creneaux(u + a, w - a, u + a, w + a, h, 0f, 0f, 0f);
        for (int k = 0; k < 4; k++) {
            // k picks the face: 0 and 1 are +u and -u, 2 and 3 are +w and -w.
            float nu = k == 0 ? 1f : k == 1 ? -1f : 0f;
            float nw = k == 2 ? 1f : k == 3 ? -1f : 0f;
            pt(7, J.c_boite(nu != 0f ? J.V3(0.1f, 1.6f, 0.45f) : J.V3(0.45f, 1.6f, 0.1f)), CH(u + nu * (s / 2f + 0.01f), h * 0.62f, w + nw * (s / 2f + 0.01f)), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
        }
        ch_drapeau(u, h, w, 1.6f, 0.4f);
        ch_obstacles(u - s / 2f + 1.5f, w - s / 2f + 1.5f, u + s / 2f - 1.5f, w - s / 2f + 1.5f, 1.9f, h);
        ch_obstacles(u - s / 2f + 1.5f, w + s / 2f - 1.5f, u + s / 2f - 1.5f, w + s / 2f - 1.5f, 1.9f, h);
    }

    /// <summary>
    /// Gable roof over a rectangle with the ridge along the longer side. The prism is built along
    /// x, so it is turned a quarter turn about y when the w extent is longer. Its base rests at y0
    /// and it rises y1 - y0.
    /// </summary>
    static void ch_toit(float u0, float w0, float u1, float w1, float y0, float y1, v3 c) {
        bool long_u = J.absf(u1 - u0) > J.absf(w1 - w0);
        float lg = long_u ? J.absf(u1 - u0) : J.absf(w1 - w0);
        float prof = long_u ? J.absf(w1 - w0) : J.absf(u1 - u0);
        pt(10, c_prisme(lg, prof, y1 - y0, true), CH((u0 + u1) / 2f, y0, (w0 + w1) / 2f), J.V3(0f, long_u ? 0f : J.HALF_PI, 0f), J.V3(1f, 1f, 1f), c);
    }

    /// <summary>
    /// n windows centred at fractions (k + 0.5)/n of a wall segment. Each has a flat pane, a disc
    /// tipped onto the wall plane to form its round head, and a stone sill 0.1 under it.
    /// </summary>
    static void ch_fenetres(float u0, float w0, float u1, float w1, float y, int n, float larg, float haut) {
        bool long_u = J.absf(u1 - u0) > J.absf(w1 - w0);
        for (int k = 0; k < n; k++) {
            float t = (k + 0.5f) / n;
            float u = J.lerpf(u0, u1, t);
            float w = J.lerpf(w0, w1, t);
            pt(7, J.c_boite(long_u ? J.V3(larg, haut, 0.1f) : J.V3(0.1f, haut, larg)), CH(u, y, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
            pt(7, J.c_cylindre(larg / 2f, larg / 2f, 0.1f, 10, true), CH(u, y + haut / 2f, w), J.V3(long_u ? J.HALF_PI : 0f, 0f, long_u ? 0f : J.HALF_PI), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
            pt(11, J.c_boite(long_u ? J.V3(larg + 0.5f, 0.2f, 0.3f) : J.V3(0.3f, 0.2f, larg + 0.5f)), CH(u, y - haut / 2f - 0.1f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), PIERRE_SOMBRE);
        }
    }

    /// <summary>
    /// Wall torch facing (nu, nw): bracket, stick and cup pushed out from the wall. The flame point
    /// goes into torches so ville_dessiner can draw it and light it.
    /// </summary>
    static void ch_torche(float u, float y, float w, float nu, float nw) {
        // The bracket is 0.48 long along whichever axis the normal uses and 0.08 thick on the
        // other.
        pt(5, J.c_boite(J.V3(0.08f + J.absf(nu) * 0.4f, 0.08f, 0.08f + J.absf(nw) * 0.4f)), CH(u + nu * 0.2f, y - 0.25f, w + nw * 0.2f), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.2f, 0.2f, 0.22f));
        pt(2, J.c_cylindre(0.07f, 0.045f, 0.6f, 6, true), CH(u + nu * 0.42f, y - 0.1f, w + nw * 0.42f), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), BOIS_CHATEAU);
        pt(5, J.c_cylindre(0.11f, 0.07f, 0.2f, 8, false), CH(u + nu * 0.42f, y + 0.22f, w + nw * 0.42f), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.2f, 0.2f, 0.22f));
        if (nb_torches < MAX_TORCHES) {
            torches[nb_torches++] = CH(u + nu * 0.42f, y + 0.3f, w + nw * 0.42f);
        }
    }

    // Le chatelet d'entree : deux tours, la voute, la herse et les vantaux.
    static void ch_chatelet(float GU, float GW, float RT, float HT, float PL, float PH, float HB) {
        // GU is the gate's u and GW the distance from centre to each tower. RT and HT are the
        // tower radius and height, PL is half the passage width, PH is the arch height and HB the
        // top of the gatehouse. The towers are shifted 0.8 toward -u.
        ch_tour_ronde(GU - 0.8f, -GW, RT, HT, true);
        ch_tour_ronde(GU - 0.8f, GW, RT, HT, true);
        float ep = 3.4f;
        // Two side blocks leave the passage |w| < PL open up to PH, and the lintel block closes it
        // from PH to HB.
        ch_boite(11, GU - ep, -GW, GU + ep, -PL, -1f, PH, PIERRE_CAMELOT);
        ch_boite(11, GU - ep, PL, GU + ep, GW, -1f, PH, PIERRE_CAMELOT);
        ch_boite(11, GU - ep, -GW, GU + ep, GW, PH, HB, PIERRE_CAMELOT);
        ch_boite(11, GU - ep - 0.3f, -GW, GU + ep + 0.3f, GW, HB - 0.9f, HB, PIERRE_SOMBRE);
        ch_creneaux(GU - ep - 0.1f, -GW + 1f, GU - ep - 0.1f, GW - 1f, HB, 0f, 0f, 0f);
        ch_creneaux(GU + ep + 0.1f, -GW + 1f, GU + ep + 0.1f, GW - 1f, HB, 0f, 0f, 0f);
        ch_boite(11, GU - ep - 0.2f, -PL - 0.4f, GU - ep + 0.1f, PL + 0.4f, PH - 0.2f, PH + 0.5f, PIERRE_SOMBRE);
        // Portcullis bars every 0.6 across the passage, each with a spike flipped by π. Example:
        // PL = 2.6 gives nb = 4, so 9 bars from w = -2.4 to 2.4.
        int nb = (int)(PL / 0.6f);
        for (int k = -nb; k <= nb; k++) {
            float w = k * 0.6f;
            pt(5, J.c_boite(J.V3(0.1f, 1.4f, 0.1f)), CH(GU - 1.6f, PH - 0.5f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.28f, 0.28f, 0.3f));
            pt(5, J.c_cylindre(0.005f, 0.07f, 0.35f, 6, true), CH(GU - 1.6f, PH - 1.37f, w), J.V3(J.PI, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.28f, 0.28f, 0.3f));
        }
        pt(5, J.c_boite(J.V3(0.12f, 0.12f, PL * 2f)), CH(GU - 1.6f, PH - 0.4f, 0f), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.28f, 0.28f, 0.3f));
        // s = ±1 gives one open door leaf against each side of the passage, each with three iron
        // bands.
        for (int s = -1; s <= 1; s += 2) {
            ch_boite(2, GU + 1.2f, s * (PL - 0.15f), GU + ep + 0.2f, s * (PL - 0.35f), 0f, PH - 0.4f, BOIS_CHATEAU);
            for (int k = 0; k < 3; k++) {
                ch_boite(5, GU + 1.15f, s * (PL - 0.38f), GU + ep + 0.25f, s * (PL - 0.42f), 1f + k * PH / 3f, 1.2f + k * PH / 3f, J.RVB(0.22f, 0.22f, 0.24f));
            }
        }
        // Banner height is capped at 4; otherwise it fits between the arch and the parapet band
        // with 1.6 to spare.
        ch_banniere(GU - ep - 0.05f, HB - 0.9f, -PL * 0.5f, -1f, 0f, PL * 0.46f, J.minf(4f, HB - PH - 1.6f));
        ch_banniere(GU - ep - 0.05f, HB - 0.9f, PL * 0.5f, -1f, 0f, PL * 0.46f, J.minf(4f, HB - PH - 1.6f));
        ch_torche(GU - ep, 4.2f, -PL - 1.1f, -1f, 0f);
        ch_torche(GU - ep, 4.2f, PL + 1.1f, -1f, 0f);
        ch_torche(GU + ep, 4.2f, -PL - 1.1f, 1f, 0f);
        ch_torche(GU + ep, 4.2f, PL + 1.1f, 1f, 0f);
        // Stone threshold reaching 11 out along -u in front of the gate.
        ch_boite(11, GU - 11f, -PL - 0.5f, GU + ep, PL + 0.5f, -0.6f, 0.08f, PIERRE_SOMBRE);
    }

    // Le chateau du roi : courtines, tours, donjon, grande salle, ecuries, puits.
    static void construire_citadelle() {
        // Called with ch_ou = 68, so these coordinates are relative to the citadel's centre. The
        // walls outline a 76-wide square, and the west wall leaves a gap for |w| < 7.5 where the
        // gatehouse stands.
        float cote = 38f;
        float h_mur = 11f;
        ch_courtine(-cote, cote, cote, cote, h_mur);
        ch_courtine(-cote, -cote, cote, -cote, h_mur);
        ch_courtine(cote, -cote, cote, cote, h_mur);
        ch_courtine(-cote, -cote, -cote, -7.5f, h_mur);
        ch_courtine(-cote, 7.5f, -cote, cote, h_mur);
        // The bits of k give the four corners, as in terrain_libre.
        for (int k = 0; k < 4; k++) {
            ch_tour_ronde((k & 1) != 0 ? cote : -cote, (k & 2) != 0 ? cote : -cote, 6f, 17f, true);
        }
        ch_tour_carree(0f, cote, 8f, 14f);
        ch_tour_carree(0f, -cote, 8f, 14f);
        ch_tour_carree(cote, 0f, 8f, 14f);
        // Gatehouse on the west wall: towers at w = ±7.2, passage half-width 2.6, arch 7.2, top
        // 13.5.
        ch_chatelet(-cote, 7.2f, 4.6f, 16f, 2.6f, 7.2f, 13.5f);

        // Le donjon.
        float du0 = 4f, du1 = 24f, dw0 = -10f, dw1 = 10f, dh = 26f;
        // Keep footprint u 4..24 and w -10..10, 26 high, with two horizontal bands at 9.5 and 18
        // from the loop that follows.
        ch_boite(11, du0, dw0, du1, dw1, -1f, dh, PIERRE_CAMELOT);
        ch_boite(11, du0 - 0.6f, dw0 - 0.6f, du1 + 0.6f, dw1 + 0.6f, -1f, 1.8f, PIERRE_SOMBRE);
        for (int k = 0; k < 2; k++) {
            ch_boite(11, du0 - 0.3f, dw0 - 0.3f, du1 + 0.3f, dw1 + 0.3f, 9.5f + k * 8.5f, 9.9f + k * 8.5f, PIERRE_SOMBRE);
        }
        ch_boite(11, du0 - 0.5f, dw0 - 0.5f, du1 + 0.5f, dw1 + 0.5f, dh - 0.8f, dh, PIERRE_SOMBRE);
        ch_creneaux(du0 - 0.2f, dw0 - 0.2f, du1 + 0.2f, dw0 - 0.2f, dh, 0f, 0f, 0f);
        ch_creneaux(du0 - 0.2f, dw1 + 0.2f, du1 + 0.2f, dw1 + 0.2f, dh, 0f, 0f, 0f);
        ch_creneaux(du0 - 0.2f, dw0 - 0.2f, du0 - 0.2f, dw1 + 0.2f, dh, 0f, 0f, 0f);
        ch_creneaux(du1 + 0.2f, dw0 - 0.2f, du1 + 0.2f, dw1 + 0.2f, dh, 0f, 0f, 0f);
        ch_boite(11, du1, -1.2f, du1 + 0.5f, 1.2f, -1f, dh - 1f, PIERRE_CAMELOT);
        ch_boite(11, (du0 + du1) / 2f - 1.2f, dw0 - 0.5f, (du0 + du1) / 2f + 1.2f, dw0, -1f, dh - 1f, PIERRE_CAMELOT);
        ch_boite(11, (du0 + du1) / 2f - 1.2f, dw1, (du0 + du1) / 2f + 1.2f, dw1 + 0.5f, -1f, dh - 1f, PIERRE_CAMELOT);
        // The window pairs avoid the pilasters: on the u faces they stop 1.5 from w = 0, and on
        // the w faces they skip u 12.5..15.5 around the centre pilaster at u = 14.
        for (int k = 0; k < 2; k++) {
            float y = k != 0 ? 21f : 13.5f;
            ch_fenetres(du0 - 0.05f, dw0 + 1f, du0 - 0.05f, -1.5f, y, 2, 1f, 2.6f);
            ch_fenetres(du0 - 0.05f, 1.5f, du0 - 0.05f, dw1 - 1f, y, 2, 1f, 2.6f);
            ch_fenetres(du1 + 0.05f, dw0 + 1f, du1 + 0.05f, -1.5f, y, 2, 1f, 2.6f);
            ch_fenetres(du1 + 0.05f, 1.5f, du1 + 0.05f, dw1 - 1f, y, 2, 1f, 2.6f);
            ch_fenetres(du0 + 1f, dw0 - 0.05f, 12.5f, dw0 - 0.05f, y, 2, 1f, 2.6f);
            ch_fenetres(15.5f, dw0 - 0.05f, du1 - 1f, dw0 - 0.05f, y, 2, 1f, 2.6f);
            ch_fenetres(du0 + 1f, dw1 + 0.05f, 12.5f, dw1 + 0.05f, y, 2, 1f, 2.6f);
            ch_fenetres(15.5f, dw1 + 0.05f, du1 - 1f, dw1 + 0.05f, y, 2, 1f, 2.6f);
        }
        // A cylinder with only four sides, turned π/4 and narrowing to 0.08, forms the keep's
        // pyramid roof.
        pt(14, J.c_cylindre(0.08f, 13.4f, 11f, 4, true), CH((du0 + du1) / 2f, dh + 0.6f + 5.5f, 0f), J.V3(0f, 0.7853982f, 0f), J.V3(1f, 1f, 1f), ARDOISE);
        ch_drapeau((du0 + du1) / 2f, dh + 11.2f, 0f, 3.4f, 0.4f);
        // One round turret with a cone roof at each keep corner. Bit 0 of k picks the u side and
        // bit 1 the w side.
        for (int k = 0; k < 4; k++) {
            float u = (k & 1) != 0 ? du1 : du0;
            float w = (k & 2) != 0 ? dw1 : dw0;
            pt(11, J.c_cylindre(2.4f, 2.6f, dh + 5f, 16, false), CH(u, (dh + 5f) / 2f - 1f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), PIERRE_CAMELOT);
            pt(11, J.c_cylindre(2.85f, 2.4f, 0.8f, 16, true), CH(u, dh + 4.2f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), PIERRE_SOMBRE);
            pt(14, J.c_cylindre(0.05f, 3.1f, 7.5f, 16, true), CH(u, dh + 4.6f + 3.75f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), ARDOISE);
            pt(6, J.c_ellipsoide(0.18f, 0.18f, 0.18f, 10), CH(u, dh + 12.4f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
            // The slits start π/4 in, plus a further quarter turn on the du0 turrets, so the slits
            // on the two sides are offset.
            ch_meurtrieres(u, w, 2.55f, dh - 3f, 4, 0.7853982f + ((k & 1) != 0 ? 0f : J.HALF_PI));
        }
        // La porte du donjon et son perron.
        ch_boite(7, du0 - 0.12f, -1.5f, du0 - 0.02f, 1.5f, 1.8f, 5.6f, J.RVB(1f, 1f, 1f));
        pt(7, J.c_cylindre(1.5f, 1.5f, 0.1f, 14, true), CH(du0 - 0.07f, 5.6f, 0f), J.V3(0f, 0f, J.HALF_PI), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
        ch_boite(2, du0 - 0.2f, -1.3f, du0 - 0.1f, 1.3f, 1.8f, 5.2f, BOIS_CHATEAU);
        ch_boite(11, du0 - 0.35f, -2f, du0, -1.5f, 1.6f, 7.1f, PIERRE_SOMBRE);
        ch_boite(11, du0 - 0.35f, 1.5f, du0, 2f, 1.6f, 7.1f, PIERRE_SOMBRE);
        ch_boite(11, du0 - 0.35f, -2f, du0, 2f, 7.1f, 7.6f, PIERRE_SOMBRE);
        // Four steps. Step k reaches (4 - k)·0.9 out from the keep and rises to 0.45·(k + 1), so
        // the lowest step is the longest and the top one the shortest.
        for (int k = 0; k < 4; k++) {
            ch_boite(11, du0 - 1f - (4 - k) * 0.9f, -2.6f, du0 - 0.5f, 2.6f, -0.5f, 0.45f * (k + 1), PIERRE_SOMBRE);
        }
        ch_banniere(du0 - 0.55f, 16f, -4f, -1f, 0f, 2f, 6.5f);
        ch_banniere(du0 - 0.55f, 16f, 4f, -1f, 0f, 2f, 6.5f);
        ch_torche(du0 - 0.6f, 4.5f, -2.6f, -1f, 0f);
        ch_torche(du0 - 0.6f, 4.5f, 2.6f, -1f, 0f);
        // Collision runs along lines just inside each keep face, plus a cylinder at every turret
        // and a short line across the stairs.
        ch_obstacles(du0 + 1f, dw0 + 1f, du1 - 1f, dw0 + 1f, 1.6f, dh);
        ch_obstacles(du0 + 1f, dw1 - 1f, du1 - 1f, dw1 - 1f, 1.6f, dh);
        ch_obstacles(du0 + 1f, dw0 + 1f, du0 + 1f, dw1 - 1f, 1.6f, dh);
        ch_obstacles(du1 - 1f, dw0 + 1f, du1 - 1f, dw1 - 1f, 1.6f, dh);
        for (int k = 0; k < 4; k++) {
            J.obstacle(OX + ((k & 1) != 0 ? du1 : du0), OZ + ((k & 2) != 0 ? dw1 : dw0), 2.7f, dh + 5f, ch_y0 - 1f);
        }
        ch_obstacles(du0 - 2.4f, -2f, du0 - 2.4f, 2f, 1f, 3f);

        // La grande salle.
        float su0 = -22f, su1 = 8f, sw0 = 22f, sw1 = 33.5f, sh = 9f;
        ch_boite(11, su0, sw0, su1, sw1, -1f, sh, PIERRE_CAMELOT);
        ch_boite(11, su0 - 0.4f, sw0 - 0.4f, su1 + 0.4f, sw1, -1f, 1.2f, PIERRE_SOMBRE);
        ch_boite(11, su0 - 0.3f, sw0 - 0.3f, su1 + 0.3f, sw1, sh - 0.5f, sh, PIERRE_SOMBRE);
        ch_toit(su0 - 0.6f, sw0 - 1.1f, su1 + 0.6f, sw1 + 0.6f, sh, sh + 6.5f, ARDOISE);
        ch_fenetres(su0 + 1f, sw0 - 0.05f, su1 - 1f, sw0 - 0.05f, 5f, 6, 1.2f, 3.4f);
        // Seven buttresses 4.9 apart along the hall's sw0 face, between the six windows.
        for (int k = 0; k < 7; k++) {
            ch_boite(11, su0 + 0.3f + k * 4.9f, sw0 - 0.9f, su0 + 1.1f + k * 4.9f, sw0, -1f, sh - 0.6f, PIERRE_CAMELOT);
        }
        ch_boite(7, su1 + 0.02f, sw0 + 3.5f, su1 + 0.12f, sw0 + 6.5f, 0f, 4.2f, J.RVB(1f, 1f, 1f));
        ch_boite(2, su1 + 0.1f, sw0 + 3.7f, su1 + 0.2f, sw0 + 6.3f, 0f, 3.9f, BOIS_CHATEAU);
        ch_boite(11, -9f, sw0 + 6f, -7f, sw0 + 8f, sh, sh + 8.5f, PIERRE_SOMBRE);
        ch_boite(11, -9.3f, sw0 + 5.7f, -6.7f, sw0 + 8.3f, sh + 8.5f, sh + 9f, PIERRE_SOMBRE);
        ch_obstacles(su0 + 1.2f, sw0 + 1.2f, su1 - 1.2f, sw0 + 1.2f, 1.6f, sh);
        ch_obstacles(su0 + 1.2f, sw0 + 1.2f, su0 + 1.2f, sw1 - 1f, 1.6f, sh);
        ch_obstacles(su1 - 1.2f, sw0 + 1.2f, su1 - 1.2f, sw1 - 1f, 1.6f, sh);

        // Les ecuries.
        float eu0 = -26f, eu1 = -4f, ew0 = -34.5f, ew1 = -27f;
        ch_boite(11, eu0, ew1 - 0.4f, eu1, ew1, -1f, 0.8f, PIERRE_SOMBRE);
        ch_boite(2, eu0, ew0, eu1, ew1, -1f, 4.2f, J.RVB(0.5f, 0.36f, 0.22f));
        // Seven posts at sixths of the stable length make six bays, each with a dark opening from
        // the loop that follows.
        for (int k = 0; k <= 6; k++) {
            ch_boite(2, eu0 + k * (eu1 - eu0) / 6f - 0.18f, ew1 - 0.05f, eu0 + k * (eu1 - eu0) / 6f + 0.18f, ew1 + 0.25f, -0.5f, 4.4f, BOIS_CHATEAU);
        }
        for (int k = 0; k < 6; k++) {
            ch_boite(7, eu0 + (k + 0.5f) * (eu1 - eu0) / 6f - 1.1f, ew1 + 0.01f, eu0 + (k + 0.5f) * (eu1 - eu0) / 6f + 1.1f, ew1 + 0.05f, 1.2f, 3.4f, J.RVB(1f, 1f, 1f));
        }
        ch_toit(eu0 - 0.5f, ew0, eu1 + 0.5f, ew1 + 1.6f, 4.2f, 7.4f, J.RVB(0.45f, 0.36f, 0.24f));
        ch_obstacles(eu0 + 1f, ew1 - 0.8f, eu1 - 1f, ew1 - 0.8f, 1.2f, 5f);
        ch_obstacles(eu0 + 1f, ew1 - 0.8f, eu0 + 1f, ew0, 1.2f, 5f);
        ch_obstacles(eu1 - 1f, ew1 - 0.8f, eu1 - 1f, ew0, 1.2f, 5f);
        // Three boxes beside the stables, each turned 0.4 more about y than the one before and
        // given a small collision circle.
        for (int k = 0; k < 3; k++) {
            float u = eu1 + 2f + k * 1.3f;
            float w = ew1 + 1.4f + (k == 2 ? 0.9f : 0f);
            pt(0, J.c_boite(J.V3(1.2f, 0.8f, 0.8f)), CH(u, 0.4f, w), J.V3(0f, k * 0.4f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.78f, 0.67f, 0.36f));
            J.obstacle(OX + u, OZ + w, 0.6f, 0.8f, ch_y0);
        }

        // Le puits.
        float pu = -14f, pw = 2f;
        pt(11, J.c_cylindre(1.3f, 1.4f, 1f, 18, true), CH(pu, 0.5f, pw), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), PIERRE_SOMBRE);
        pt(7, J.c_cylindre(0.95f, 0.95f, 0.04f, 18, true), CH(pu, 1f, pw), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
        for (int s = -1; s <= 1; s += 2) {
            pt(2, J.c_boite(J.V3(0.18f, 2.4f, 0.18f)), CH(pu + s * 1.15f, 2.2f, pw), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), BOIS_CHATEAU);
        }
        pt(2, J.c_cylindre(0.1f, 0.1f, 2.5f, 8, true), CH(pu, 2.9f, pw), J.V3(0f, 0f, J.HALF_PI), J.V3(1f, 1f, 1f), BOIS_CHATEAU);
        ch_toit(pu - 1.6f, pw - 1.2f, pu + 1.6f, pw + 1.2f, 3.3f, 4.4f, ARDOISE);
        J.obstacle(OX + pu, OZ + pw, 1.45f, 1f, ch_y0);

        // Tonneaux et caisses au pied du donjon.
        for (int k = 0; k < 6; k++) {
            // Two rows of three, 1.1 apart: k % 3 picks the column and k / 3 the row. The first
            // four items are barrels and the last two crates.
            float u = du0 + 2f + k % 3 * 1.1f;
            float w = dw0 - 1.6f - k / 3 * 1.1f;
            if (k < 4) {
                pt(2, J.PROFIL(12, 3, new float[][] { J.K(0f, 0.42f, 0.42f, 0.42f, 0f), J.K(0.45f, 0.5f, 0.5f, 0.5f, 0f), J.K(0.9f, 0.42f, 0.42f, 0.42f, 0f) }), CH(u, 0f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), BOIS_CHATEAU);
            } else {
                pt(2, J.c_boite(J.V3(0.85f, 0.75f, 0.85f)), CH(u, 0.37f, w), J.V3(0f, k * 0.5f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.5f, 0.36f, 0.22f));
            }
            J.obstacle(OX + u, OZ + w, 0.5f, 0.9f, ch_y0);
        }

        // Les ecus poses contre la courtine.
        for (int k = 0; k < 3; k++) {
            // Three shields lean against the inside of the w = -38 wall, tilted back 0.25 about x.
            // The revolved shape is scaled to 0.12 along its local z so it becomes flat.
            float w = -cote + 2.3f;
            UnityEngine.Matrix4x4 m = J.m4_trs(CH(-cote + 4f + k * 1.2f, 0.65f, w), J.V3(-0.25f, 0f, 0f), J.V3(1f, 1f, 1f));
            C_monde.decor_poser(3, J.PROFIL(14, 2, new float[][] { J.K(-0.6f, 0.02f, 0.02f, 0.02f, 0f), J.K(-0.3f, 0.36f, 0.36f, 0.36f, 0f), J.K(0.5f, 0.42f, 0.42f, 0.42f, 0f), J.K(0.55f, 0.01f, 0.01f, 0.01f, 0f) }), J.m4_mul(m, J.m4_echelle(J.V3(1f, 1f, 0.12f))), GUEULES);
            C_monde.decor_poser(6, J.c_boite(J.V3(0.28f, 0.28f, 0.06f)), J.m4_mul(m, J.m4_trs(J.V3(0f, 0.05f, 0.06f), J.V3(0f, 0f, 0.7853982f), J.V3(1f, 1f, 1f))), J.RVB(1f, 1f, 1f));
        }
    }

    // Repere local d'une maison : x le long de la facade, z vers l'arriere.
    static UnityEngine.Matrix4x4 repere(float cu, float cw, float zu, float zw) {
        // Unity's single-index matrix access is column-major, so columns 0 to 2 are the local x, y
        // and z axes. z = (zu, 0, zw) is the given back direction, x = (zw, 0, -zu) runs along the
        // facade, and y is up. (zu, zw) must have unit length; zu = 0, zw = 1 gives no rotation.
        UnityEngine.Matrix4x4 m = J.m4_id();
        v3 o = CH(cu, 0f, cw);
        m[0] = zw;
        m[1] = 0f;
        m[2] = -zu;
        m[4] = 0f;
        m[5] = 1f;
        m[6] = 0f;
        m[8] = zu;
        m[9] = 0f;
        m[10] = zw;
        // Column 3 holds the translation, the ground point of the house centre.
        m[12] = o.x;
        m[13] = o.y;
        m[14] = o.z;
        return m;
    }

    /// <summary>
    /// Places c at local point p with rotation r inside frame M, so every part of a house follows
    /// the house's position and facing.
    /// </summary>
    static void pm(UnityEngine.Matrix4x4 M, int lot, Construction c, v3 p, v3 r, v3 col) {
        C_monde.decor_poser(lot, c, J.m4_mul(M, J.m4_trs(p, r, J.V3(1f, 1f, 1f))), col);
    }

    static void pb(UnityEngine.Matrix4x4 M, int lot, v3 p, v3 t, v3 col) {
        pm(M, lot, J.c_boite(t), p, J.V3(0f, 0f, 0f), col);
    }

    /// <summary>
    /// Rings a rectangle's outline with collision circles inset by r, so the circles stay inside
    /// the footprint.
    /// </summary>
    static void obstacles_rect(Rect a, float r, float h) {
        float u0 = a.u - a.hu + r;
        float u1 = a.u + a.hu - r;
        float w0 = a.w - a.hw + r;
        float w1 = a.w + a.hw - r;
        // A side shorter than 2r would swap its ends, so it collapses onto the centre line
        // instead.
        if (u1 < u0) u0 = u1 = a.u;
        if (w1 < w0) w0 = w1 = a.w;
        ch_obstacles(u0, w0, u1, w0, r, h);
        ch_obstacles(u0, w1, u1, w1, r, h);
        ch_obstacles(u0, w0, u0, w1, r, h);
        ch_obstacles(u1, w0, u1, w1, r, h);
    }

    /// <summary>
    /// Window in the facade plane z. The pane, shutters and mullion sit just on the street side
    /// (smaller z), and the sill is 0.06 below. The two shutters are opened out, each half the
    /// window's width and placed beside it.
    /// </summary>
    static void fenetre(UnityEngine.Matrix4x4 M, float x, float y, float z, float l, float h, v3 volet) {
        pb(M, 7, J.V3(x, y, z - 0.03f), J.V3(l, h, 0.06f), J.RVB(1f, 1f, 1f));
        pb(M, 2, J.V3(x, y - h / 2f - 0.06f, z - 0.08f), J.V3(l + 0.25f, 0.1f, 0.16f), POUTRES);
        pb(M, 2, J.V3(x - l / 2f - l * 0.27f, y, z - 0.05f), J.V3(l * 0.5f, h, 0.05f), volet);
        pb(M, 2, J.V3(x + l / 2f + l * 0.27f, y, z - 0.05f), J.V3(l * 0.5f, h, 0.05f), volet);
        pb(M, 2, J.V3(x, y, z - 0.05f), J.V3(0.06f, h, 0.07f), POUTRES);
    }

    /// <summary>
    /// Half-timbering across a wall of length L from y0 to y1 on plane z. It has posts about every
    /// 1.3 (at least two bays), a sill, a head and a rail at 30 % of the height. Braces go in the
    /// first and last bays, and with croix a cross goes in the middle bay.
    /// </summary>
    static void colombages(UnityEngine.Matrix4x4 M, float L, float y0, float y1, float z, bool croix) {
        // Example: L = 8 gives n = (int)(8/1.3 + 0.5) = 6 and pas = 1.33, so 7 posts.
        int n = J.MAX(2, (int)(L / 1.3f + 0.5f));
        float pas = L / n;
        float ht = y1 - y0;
        for (int k = 0; k <= n; k++) {
            pb(M, 2, J.V3(-L / 2f + k * pas, (y0 + y1) / 2f, z - 0.04f), J.V3(0.17f, ht, 0.1f), POUTRES);
        }
        pb(M, 2, J.V3(0f, y0 + 0.09f, z - 0.05f), J.V3(L + 0.1f, 0.2f, 0.12f), POUTRES);
        pb(M, 2, J.V3(0f, y1 - 0.08f, z - 0.05f), J.V3(L + 0.1f, 0.17f, 0.12f), POUTRES);
        pb(M, 2, J.V3(0f, y0 + ht * 0.3f, z - 0.04f), J.V3(L, 0.12f, 0.1f), POUTRES);
        // A brace spans one bay diagonally across the upper 70 % of the wall, from the rail to the
        // head. Its length is √(pas² + (0.7 ht)²) and its angle atan2(0.7 ht, pas).
        float lg = J.sqrtf_(pas * pas + ht * ht * 0.49f);
        float ang = J.atan2f_(ht * 0.7f, pas);
        for (int k = 0; k < n; k++) {
            if (k == 0 || k == n - 1 || croix && k == n / 2) {
                float x = -L / 2f + (k + 0.5f) * pas;
                float y = y0 + ht * 0.3f + ht * 0.35f;
                // The first bay leans one way and the last the other, so the braces mirror each
                // other.
                float sens = k == 0 ? 1f : k == n - 1 ? -1f : 1f;
                pm(M, 2, J.c_boite(J.V3(lg, 0.12f, 0.08f)), J.V3(x, y, z - 0.035f), J.V3(0f, 0f, sens * ang), POUTRES);
                if (croix && k == n / 2) {
                    pm(M, 2, J.c_boite(J.V3(lg, 0.12f, 0.08f)), J.V3(x, y, z - 0.035f), J.V3(0f, 0f, -ang), POUTRES);
                }
            }
        }
    }

    /// <summary>
    /// The same mapping repere's matrix applies, done directly: world = origin + x·(zw, -zu) +
    /// z·(zu, zw). Obstacles and hearth points need world coordinates without a matrix.
    /// </summary>
    static void loc_monde(float cu, float cw, float zu, float zw, float x, float z, ref float wx, ref float wz) {
        wx = OX + cu + x * zw + z * zu;
        wz = OZ + cw - x * zu + z * zw;
    }

    /// <summary>
    /// Furniture obstacle at a house-local point, with its base half a unit under ch_y0.
    /// </summary>
    static void meuble_obstacle(float cu, float cw, float zu, float zw, float x, float z, float r, float h) {
        float wx = 0f;
        float wz = 0f;
        loc_monde(cu, cw, zu, zw, x, z, ref wx, ref wz);
        J.obstacle(wx, wz, r, h, ch_y0 - 0.5f);
    }

    /// <summary>
    /// Small barrel scaled by e, standing 0.03 above the floor in frame M.
    /// </summary>
    static void tonnelet(UnityEngine.Matrix4x4 M, float x, float z, float e) {
        pm(M, 2, J.PROFIL(12, 3, new float[][] { J.K(0f, 0.3f * e, 0.3f * e, 0.3f * e, 0f), J.K(0.36f * e, 0.36f * e, 0.36f * e, 0.36f * e, 0f), J.K(0.72f * e, 0.3f * e, 0.3f * e, 0.3f * e, 0f) }), J.V3(x, 0.03f, z), J.V3(0f, 0f, 0f), BOIS_CHATEAU);
    }

    /// <summary>
    /// Table of length L at (tx, tz) with four legs, a bench 0.65 to each side and a few objects on
    /// top. One hash value from g picks the jug colour, so the caller's sequence moves on by one.
    /// </summary>
    static void table_bancs(UnityEngine.Matrix4x4 M, float tx, float tz, float L, v3 bois, ref uint g) {
        pb(M, 2, J.V3(tx, 0.76f, tz), J.V3(L, 0.07f, 0.8f), bois);
        for (int k = 0; k < 4; k++) {
            pb(M, 2, J.V3(tx + ((k & 1) != 0 ? 1 : -1) * (L / 2f - 0.12f), 0.37f, tz + ((k & 2) != 0 ? 0.28f : -0.28f)), J.V3(0.08f, 0.74f, 0.08f), POUTRES);
        }
        for (int s = -1; s <= 1; s += 2) {
            pb(M, 2, J.V3(tx, 0.45f, tz + s * 0.65f), J.V3(L - 0.2f, 0.06f, 0.3f), bois);
            for (int p = -1; p <= 1; p += 2) {
                pb(M, 2, J.V3(tx + p * (L / 2f - 0.3f), 0.21f, tz + s * 0.65f), J.V3(0.06f, 0.42f, 0.24f), POUTRES);
            }
        }
        pm(M, 2, J.c_ellipsoide(0.13f, 0.05f, 0.13f, 10), J.V3(tx - L * 0.2f, 0.82f, tz), J.V3(0f, 0f, 0f), J.RVB(0.45f, 0.3f, 0.18f));
        pm(M, 0, J.c_cylindre(0.06f, 0.09f, 0.26f, 10, true), J.V3(tx + L * 0.12f, 0.93f, tz - 0.12f), J.V3(0f, 0f, 0f), (J.hasard_u32(ref g) & 1u) != 0u ? J.RVB(0.62f, 0.4f, 0.25f) : J.RVB(0.55f, 0.55f, 0.5f));
        pm(M, 0, J.c_ellipsoide(0.14f, 0.07f, 0.09f, 10), J.V3(tx + L * 0.28f, 0.84f, tz + 0.15f), J.V3(0f, 0.4f, 0f), J.RVB(0.72f, 0.48f, 0.22f));
        pm(M, 0, J.c_cylindre(0.025f, 0.025f, 0.16f, 6, true), J.V3(tx, 0.88f, tz + 0.2f), J.V3(0f, 0f, 0f), J.RVB(0.92f, 0.88f, 0.75f));
    }

    /// <summary>
    /// Hearth against the back wall at local (x, z): base, jambs, mantel, a chimney breast set 0.15
    /// back, a dark opening, two logs and a pot. It also records the fire position and blocks two
    /// collision circles.
    /// </summary>
    static void atre(UnityEngine.Matrix4x4 M, float cu, float cw, float zu, float zw, float x, float z, float larg) {
        pb(M, 11, J.V3(x, 0.15f, z), J.V3(larg + 0.1f, 0.3f, 0.8f), PIERRE_SOMBRE);
        for (int s = -1; s <= 1; s += 2) {
            pb(M, 11, J.V3(x + s * (larg / 2f - 0.05f), 0.75f, z), J.V3(0.22f, 0.9f, 0.8f), PIERRE_CAMELOT);
        }
        pb(M, 11, J.V3(x, 1.27f, z), J.V3(larg + 0.3f, 0.22f, 0.92f), PIERRE_CAMELOT);
        pb(M, 11, J.V3(x, 2.24f, z + 0.15f), J.V3(larg - 0.2f, 1.7199999f, 0.5f), PIERRE_CAMELOT);
        pb(M, 7, J.V3(x, 0.75f, z + 0.37f), J.V3(larg - 0.3f, 0.9f, 0.04f), J.RVB(1f, 1f, 1f));
        for (int k = 0; k < 2; k++) {
            pm(M, 2, J.c_cylindre(0.07f, 0.07f, larg * 0.55f, 8, true), J.V3(x, 0.36f + k * 0.1f, z + 0.05f - k * 0.08f), J.V3(0f, k * 0.5f, J.HALF_PI), J.RVB(0.28f, 0.18f, 0.1f));
        }
        pm(M, 5, J.c_ellipsoide(0.2f, 0.18f, 0.2f, 12), J.V3(x + larg * 0.22f, 0.62f, z), J.V3(0f, 0f, 0f), J.RVB(0.15f, 0.15f, 0.16f));
        float fx = 0f;
        float fz = 0f;
        // foyers are drawn in world space by ville_dessiner, so the fire point is converted with
        // loc_monde, 0.05 toward the back. Past MAX_FOYERS no fire is recorded.
        loc_monde(cu, cw, zu, zw, x, z + 0.05f, ref fx, ref fz);
        if (nb_foyers < MAX_FOYERS) {
            foyers[nb_foyers++] = J.V3(fx, ch_y0 + 0.42f, fz);
        }
        meuble_obstacle(cu, cw, zu, zw, x - larg * 0.25f, z, 0.55f, 1.4f);
        meuble_obstacle(cu, cw, zu, zw, x + larg * 0.25f, z, 0.55f, 1.4f);
    }

    // Murs creux, sol, plafond et mobilier d'une maison ouverte.
    static void interieur(UnityEngine.Matrix4x4 M, float cu, float cw, float zu, float zw, float W, float D, float px, int lot, v3 rez, v3 volet, uint graine) {
        // The interior draws from its own state g, derived from graine, so maison's exterior
        // sequence is untouched.
        uint g = graine * 2654435761u + 17u;
        float ep = MUR_T;
        float hr = H_REZ;
        // Walls are hr + 1 tall and centred at ym = (hr - 1)/2, so they run from 1 below the floor
        // up to hr.
        float hm = hr + 1f;
        float ym = (hr - 1f) / 2f;
        // iw and id are the inner half-width and half-depth. pg and pd are the door edges on the
        // front wall, and sens is +1 when the door is right of centre.
        float iw = W / 2f - ep;
        float id = D / 2f - ep;
        float pg = px - PORTE_L;
        float pd = px + PORTE_L;
        float sens = px > 0f ? 1f : -1f;
        // The back wall is full width. The side walls are shortened by 2·ep to fit between front
        // and back, and the front wall is split around the door with a lintel above PORTE_H.
        // murs_interieur must keep matching these boxes.
        pb(M, lot, J.V3(0f, ym, D / 2f - ep / 2f), J.V3(W, hm, ep), rez);
        pb(M, lot, J.V3(-W / 2f + ep / 2f, ym, 0f), J.V3(ep, hm, D - 2f * ep), rez);
        pb(M, lot, J.V3(W / 2f - ep / 2f, ym, 0f), J.V3(ep, hm, D - 2f * ep), rez);
        // The left piece spans x from -W/2 to pg. Example: W = 10 and px = 2.2 give pg = 1.6,
        // width 6.6 and centre -1.7.
        pb(M, lot, J.V3((-W / 2f + pg) / 2f, ym, -D / 2f + ep / 2f), J.V3(pg + W / 2f, hm, ep), rez);
        pb(M, lot, J.V3((pd + W / 2f) / 2f, ym, -D / 2f + ep / 2f), J.V3(W / 2f - pd, hm, ep), rez);
        pb(M, lot, J.V3(px, (PORTE_H + hr) / 2f, -D / 2f + ep / 2f), J.V3(1.2f, hr - PORTE_H, ep), rez);
        v3 socle = PIERRE_SOMBRE;
        // Dark plinth strips 0.08 outside every wall, split around the door like the walls
        // themselves.
        pb(M, 11, J.V3(0f, 0.05f, D / 2f + 0.04f), J.V3(W + 0.16f, 0.7f, 0.08f), socle);
        for (int s = -1; s <= 1; s += 2) {
            pb(M, 11, J.V3(s * (W / 2f + 0.04f), 0.05f, 0f), J.V3(0.08f, 0.7f, D + 0.16f), socle);
        }
        pb(M, 11, J.V3((-W / 2f - 0.08f + pg) / 2f, 0.05f, -D / 2f - 0.04f), J.V3(pg + W / 2f + 0.08f, 0.7f, 0.08f), socle);
        pb(M, 11, J.V3((pd + W / 2f + 0.08f) / 2f, 0.05f, -D / 2f - 0.04f), J.V3(W / 2f + 0.08f - pd, 0.7f, 0.08f), socle);
        pb(M, 11, J.V3(px, 0.025f, -D / 2f + ep / 2f), J.V3(1.2f, 0.05f, ep + 0.2f), socle);
        pb(M, 11, J.V3(px, 2.32f, -D / 2f - 0.03f), J.V3(1.6f, 0.24f, 0.08f), socle);
        for (int s = -1; s <= 1; s += 2) {
            pb(M, 11, J.V3(px + s * 0.70000005f, 1.1f, -D / 2f - 0.03f), J.V3(0.2f, PORTE_H, 0.08f), socle);
        }
        // Le vantail ouvert contre le mur.
        float gond = px - sens * PORTE_L;
        pb(M, 2, J.V3(gond - sens * 0.56f, 1.08f, -D / 2f + ep + 0.05f), J.V3(1.1f, 2.1f, 0.07f), J.lerp3(BOIS_CHATEAU, volet, 0.3f));
        for (int k = 0; k < 3; k++) {
            pb(M, 5, J.V3(gond - sens * 0.42f, 0.4f + k * 0.65f, -D / 2f + ep + 0.1f), J.V3(0.7f, 0.05f, 0.02f), J.RVB(0.15f, 0.15f, 0.16f));
        }
        // Le plancher, lame par lame.
        int nb_lames = J.MAX(1, (int)(2f * id / 0.32f));
        for (int k = 0; k < nb_lames; k++) {
            float teinte = 0.85f + 0.03f * (J.hasard_u32(ref g) % 8u);
            pb(M, 2, J.V3(0f, 0.015f, -id + (k + 0.5f) * 2f * id / nb_lames), J.V3(2f * iw, 0.03f, 2f * id / nb_lames - 0.02f), J.RVB(0.38f * teinte, 0.26f * teinte, 0.16f * teinte));
        }
        pb(M, 7, J.V3(0f, 0.002f, 0f), J.V3(2f * iw, 0.004f, 2f * id), J.RVB(1f, 1f, 1f));
        pb(M, 2, J.V3(0f, hr - 0.06f, 0f), J.V3(2f * iw, 0.12f, 2f * id), J.RVB(0.3f, 0.21f, 0.13f));
        // Ceiling joists every 1.3 from -iw + 0.6, stopping once within 0.3 of the far wall.
        for (float t = -iw + 0.6f; t < iw - 0.3f; t += 1.3f) {
            pb(M, 2, J.V3(t, hr - 0.22f, 0f), J.V3(0.2f, 0.22f, 2f * id), POUTRES);
        }
        v3 bois = J.RVB(0.5f, 0.35f, 0.2f);
        // Style 1 is the furnished home. Any other value, in practice 2 for the inn, takes the
        // tavern branch.
        if (style_interieur == 1) {
            // Le lit.
            float lu = -sens * (iw - 0.55f);
            float lw = id - 1.05f;
            pb(M, 2, J.V3(lu, 0.22f, lw), J.V3(1f, 0.3f, 2f), BOIS_CHATEAU);
            pb(M, 2, J.V3(lu, 0.55f, id - 0.05f), J.V3(1f, 1f, 0.08f), BOIS_CHATEAU);
            pb(M, 0, J.V3(lu, 0.43f, lw), J.V3(0.9f, 0.14f, 1.9f), J.RVB(0.86f, 0.8f, 0.66f));
            pb(M, 0, J.V3(lu, 0.52f, lw - 0.25f), J.V3(0.96f, 0.06f, 1.35f), interieur_COUVERTURES[(int)(J.hasard_u32(ref g) % 4u)]);
            pm(M, 0, J.c_ellipsoide(0.3f, 0.08f, 0.17f, 10), J.V3(lu, 0.56f, id - 0.38f), J.V3(0f, 0f, 0f), J.RVB(0.92f, 0.88f, 0.78f));
            meuble_obstacle(cu, cw, zu, zw, lu, lw - 0.5f, 0.55f, 0.8f);
            meuble_obstacle(cu, cw, zu, zw, lu, lw + 0.5f, 0.55f, 0.8f);
            // Le coffre au pied du lit.
            float cz = lw - 1.35f;
            pb(M, 2, J.V3(lu, 0.25f, cz), J.V3(0.9f, 0.5f, 0.5f), J.RVB(0.42f, 0.28f, 0.16f));
            for (int k = 0; k < 2; k++) {
                pb(M, 5, J.V3(lu - 0.25f + k * 0.5f, 0.26f, cz), J.V3(0.05f, 0.52f, 0.52f), J.RVB(0.2f, 0.2f, 0.22f));
            }
            meuble_obstacle(cu, cw, zu, zw, lu, cz, 0.45f, 0.6f);
            // Hearth in the back corner on the door's side, 1.6 wide.
            atre(M, cu, cw, zu, zw, sens * (iw - 1.3f), id - 0.4f, 1.6f);
            // La table sur son tapis.
            float tx = -sens * 0.3f;
            float tz = -0.15f;
            pb(M, 0, J.V3(tx, 0.035f, tz), J.V3(2.3f, 0.01f, 1.7f), interieur_TAPIS[(int)(J.hasard_u32(ref g) % 4u)]);
            table_bancs(M, tx, tz, 1.6f, bois, ref g);
            meuble_obstacle(cu, cw, zu, zw, tx - 0.4f, tz, 0.75f, 0.9f);
            meuble_obstacle(cu, cw, zu, zw, tx + 0.4f, tz, 0.75f, 0.9f);
            // L'etagere et ses pots.
            float eu = -sens * (iw - 0.17f);
            float ew = -id + 1.9f;
            for (int s = -1; s <= 1; s += 2) {
                pb(M, 2, J.V3(eu, 0.9f, ew + s * 0.68f), J.V3(0.3f, 1.8f, 0.06f), POUTRES);
            }
            for (int k = 0; k < 3; k++) {
                pb(M, 2, J.V3(eu, 0.45f + k * 0.55f, ew), J.V3(0.32f, 0.04f, 1.4f), bois);
                for (int p = 0; p < 3; p++) {
                    float y = 0.47f + k * 0.55f;
                    float w = ew - 0.45f + p * 0.45f;
                    // Each shelf slot gets one of three items from the hash: jar, pot or bowl.
                    switch (J.hasard_u32(ref g) % 3u) {
                    case 0:
                        pm(M, 0, J.c_cylindre(0.07f, 0.1f, 0.22f, 10, true), J.V3(eu, y + 0.11f, w), J.V3(0f, 0f, 0f), J.RVB(0.6f, 0.38f, 0.22f));
                        break;
                    case 1:
                        pm(M, 0, J.c_ellipsoide(0.1f, 0.12f, 0.1f, 10), J.V3(eu, y + 0.12f, w), J.V3(0f, 0f, 0f), J.RVB(0.52f, 0.5f, 0.45f));
                        break;
                    default:
                        pm(M, 2, J.c_ellipsoide(0.12f, 0.04f, 0.12f, 10), J.V3(eu, y + 0.04f, w), J.V3(0f, 0f, 0f), J.RVB(0.45f, 0.3f, 0.18f));
                        break;
                    }
                }
            }
            meuble_obstacle(cu, cw, zu, zw, eu, ew - 0.4f, 0.3f, 1.8f);
            meuble_obstacle(cu, cw, zu, zw, eu, ew + 0.4f, 0.3f, 1.8f);
            // Le tonnelet et le sac.
            float ou = sens * (iw - 0.45f);
            float ow = id - 2.4f;
            tonnelet(M, ou, ow, 1f);
            pm(M, 0, J.c_ellipsoide(0.28f, 0.34f, 0.24f, 10), J.V3(ou, 0.3f, ow - 0.75f), J.V3(0f, 0.3f, 0f), J.RVB(0.72f, 0.64f, 0.45f));
            meuble_obstacle(cu, cw, zu, zw, ou, ow - 0.35f, 0.5f, 0.9f);
        } else {
            atre(M, cu, cw, zu, zw, 0f, id - 0.4f, 2.4f);
            // Le comptoir et les fûts.
            float comptoir = -sens * (iw - 1.6f);
            pb(M, 2, J.V3(comptoir, 0.52f, 0.8f), J.V3(0.6f, 1.04f, 4.6f), J.RVB(0.4f, 0.27f, 0.15f));
            pb(M, 2, J.V3(comptoir, 1.07f, 0.8f), J.V3(0.8f, 0.07f, 4.8f), J.RVB(0.52f, 0.36f, 0.2f));
            for (int k = 0; k < 4; k++) {
                pm(M, 0, J.c_cylindre(0.06f, 0.055f, 0.14f, 8, true), J.V3(comptoir, 1.18f, -0.8f + k * 0.9f), J.V3(0f, 0f, 0f), J.RVB(0.55f, 0.4f, 0.25f));
            }
            for (int k = 0; k < 3; k++) {
                float w = -0.7f + k * 1.3f;
                pm(M, 2, J.c_cylindre(0.38f, 0.38f, 0.75f, 12, true), J.V3(-sens * (iw - 0.45f), 0.8f, w), J.V3(J.HALF_PI, 0f, 0f), BOIS_CHATEAU);
                pm(M, 2, J.c_cylindre(0.39f, 0.39f, 0.06f, 12, true), J.V3(-sens * (iw - 0.45f), 0.8f, w - 0.3f), J.V3(J.HALF_PI, 0f, 0f), J.RVB(0.2f, 0.2f, 0.22f));
            }
            for (int k = 0; k < 3; k++) {
                meuble_obstacle(cu, cw, zu, zw, comptoir, -0.9f + k * 1.7f, 0.65f, 1.2f);
            }
            // Four tables on the door's side: bit 0 of k puts x at 1.2 or 4.6, and bit 1 puts z at
            // -2 or 2.
            for (int k = 0; k < 4; k++) {
                float tx = sens * ((k & 1) != 0 ? 4.6f : 1.2f);
                float tz = (k & 2) != 0 ? 2f : -2f;
                table_bancs(M, tx, tz, 2f, bois, ref g);
                meuble_obstacle(cu, cw, zu, zw, tx - 0.55f, tz, 0.75f, 0.9f);
                meuble_obstacle(cu, cw, zu, zw, tx + 0.55f, tz, 0.75f, 0.9f);
            }
            for (int k = 0; k < 2; k++) {
                tonnelet(M, sens * (iw - 0.45f), id - 0.5f - k * 0.8f, 1f);
            }
            meuble_obstacle(cu, cw, zu, zw, sens * (iw - 0.45f), id - 0.9f, 0.6f, 0.9f);
        }
        // Past MAX_INTERIEURS the room is still built but gets no wall collision, camera or
        // lighting support.
        if (nb_interieurs < MAX_INTERIEURS) {
            Interieur I = interieurs[nb_interieurs++];
            I.ox = OX + cu;
            I.oz = OZ + cw;
            I.zu = zu;
            I.zw = zw;
            I.W = W;
            I.D = D;
            I.px = px;
            I.y0 = ch_y0;
            // The bounding square uses half the diagonal plus 0.6, so it contains the footprint at
            // any facing. Example: W = 10 and D = 8 give about 7.0.
            float rayon = 0.5f * J.sqrtf_(W * W + D * D) + 0.6f;
            I.x0 = I.ox - rayon;
            I.x1 = I.ox + rayon;
            I.z0 = I.oz - rayon;
            I.z1 = I.oz + rayon;
        }
    }

    // Les cinq murs d'un interieur (u0, w0, u1, w1), en coordonnees locales.
    static int murs_interieur(Interieur I, float[,] R) {
        float W = I.W;
        float D = I.D;
        float ep = MUR_T;
        // Axis-aligned boxes (u0, w0, u1, w1) in the frame vers_local produces: back wall, two
        // side walls, and the front wall split at px ± PORTE_L. These must match the walls built
        // in interieur.
        float[,] murs = new float[,] {
            { -W / 2f, D / 2f - ep, W / 2f, D / 2f },
            { -W / 2f, -D / 2f, -W / 2f + ep, D / 2f },
            { W / 2f - ep, -D / 2f, W / 2f, D / 2f },
            { -W / 2f, -D / 2f, I.px - PORTE_L, -D / 2f + ep },
            { I.px + PORTE_L, -D / 2f, W / 2f, -D / 2f + ep },
        };
        // System.Array.Copy on multidimensional arrays copies in row-major order, so R must hold
        // at least 20 elements, arranged 5×4.
        System.Array.Copy(murs, R, murs.Length);
        return 5;
    }

    /// <summary>
    /// Inverse of vers_monde. It projects the offset from the interior's origin onto the local x
    /// axis (zw, -zu) and the local z axis (zu, zw), which is exact for unit (zu, zw).
    /// </summary>
    static void vers_local(Interieur I, float x, float z, ref float lx, ref float lz) {
        float dx = x - I.ox;
        float dz = z - I.oz;
        lx = dx * I.zw - dz * I.zu;
        lz = dx * I.zu + dz * I.zw;
    }

    /// <summary>
    /// Local to world, the same mapping loc_monde uses.
    /// </summary>
    static void vers_monde(Interieur I, float lx, float lz, ref float x, ref float z) {
        x = I.ox + lx * I.zw + lz * I.zu;
        z = I.oz - lx * I.zu + lz * I.zw;
    }

    // Repousse un cercle de rayon r hors des murs des interieurs.
    public static v3 ville_collision(v3 p, float r) {
        // p comes back unchanged when no interior exists or when monde_dans_chateau rejects it
        // with margin 30.
        if (nb_interieurs == 0 || !C_monde.monde_dans_chateau(p.x, p.z, 30f)) return p;
        for (int k = 0; k < nb_interieurs; k++) {
            Interieur I = interieurs[k];
            // Broad phase: the bounding square grown by r, and only points below the ground-floor
            // ceiling.
            if (p.x < I.x0 - r || p.x > I.x1 + r || p.z < I.z0 - r || p.z > I.z1 + r || p.y > I.y0 + H_REZ) continue;
            float lx = 0f;
            float lz = 0f;
            vers_local(I, p.x, p.z, ref lx, ref lz);
            float[,] murs = new float[5, 4];
            int n = murs_interieur(I, murs);
            // Two passes: a push out of one wall can land in another, as in a corner, and the
            // second pass corrects it.
            for (int passe = 0; passe < 2; passe++) {
                for (int m = 0; m < n; m++) {
                    // Closest point of the wall box to the centre. If it lies closer than r, the
                    // centre moves along the separation to exactly r away. Example: wall x 4.7..5,
                    // lx = 4.5, r = 0.4 give q = 4.7 and distance 0.2, so lx becomes 4.3.
                    float qx = J.clampf(lx, murs[m, 0], murs[m, 2]);
                    float qz = J.clampf(lz, murs[m, 1], murs[m, 3]);
                    float dx = lx - qx;
                    float dz = lz - qz;
                    float dist = J.sqrtf_(dx * dx + dz * dz);
                    if (dist >= r) continue;
                    if (dist > 0.0001f) {
                        lx = qx + dx / dist * r;
                        lz = qz + dz / dist * r;
                    } else {
                        // The centre is inside the box, so it leaves through the nearest face and
                        // ends r beyond it.
                        float vers_u0 = lx - murs[m, 0];
                        float vers_u1 = murs[m, 2] - lx;
                        float vers_w0 = lz - murs[m, 1];
                        float vers_w1 = murs[m, 3] - lz;
                        float mini = J.minf(J.minf(vers_u0, vers_u1), J.minf(vers_w0, vers_w1));
                        if (mini == vers_u0) lx = murs[m, 0] - r;
                        else if (mini == vers_u1) lx = murs[m, 2] + r;
                        else if (mini == vers_w0) lz = murs[m, 1] - r;
                        else lz = murs[m, 3] + r;
                    }
                }
            }
            // Only x and z are written back; p.y is untouched. Later interiors then test the moved
            // point.
            vers_monde(I, lx, lz, ref p.x, ref p.z);
        }
        return p;
    }

    /// <summary>
    /// Returns the interior count for any i. Only for a valid i does it fill a point 2.5 in front
    /// of the door at floor height, the facing atan2(zu, zw), and the size.
    /// </summary>
    public static int test_interieur(int i, ref v3 devant, ref float cap, ref float W, ref float D) {
        if (i < 0 || i >= nb_interieurs) return nb_interieurs;
        Interieur I = interieurs[i];
        float x = 0f;
        float z = 0f;
        vers_monde(I, I.px, -I.D / 2f - 2.5f, ref x, ref z);
        devant = J.V3(x, I.y0, z);
        cap = J.atan2f_(I.zu, I.zw);
        W = I.W;
        D = I.D;
        return nb_interieurs;
    }

    /// <summary>
    /// Local coordinates of p in interior i, the frame the collision and interior tests use.
    /// </summary>
    public static void test_local_interieur(int i, v3 p, ref float lx, ref float lz) {
        vers_local(interieurs[i], p.x, p.z, ref lx, ref lz);
    }

    // Indice de l'interieur ou se trouve p, ou -1.
    public static int ville_interieur(v3 p) {
        // Returns the first interior whose inside, walls excluded, contains p below the ceiling
        // height, or -1. Overlapping interiors resolve to the lowest index.
        if (nb_interieurs == 0 || !C_monde.monde_dans_chateau(p.x, p.z, 30f)) return -1;
        for (int k = 0; k < nb_interieurs; k++) {
            Interieur I = interieurs[k];
            if (p.x < I.x0 || p.x > I.x1 || p.z < I.z0 || p.z > I.z1 || p.y > I.y0 + H_REZ) continue;
            float lx = 0f;
            float lz = 0f;
            vers_local(I, p.x, p.z, ref lx, ref lz);
            if (J.absf(lx) < I.W / 2f - MUR_T && J.absf(lz) < I.D / 2f - MUR_T) return k;
        }
        return -1;
    }

    // Raccourcit la distance de la camera pour qu'elle ne traverse pas les murs.
    public static float ville_camera(v3 cible, v3 vue, float d, ref float plafond) {
        // plafond is reset to a large value on every call and lowered only when the target is
        // inside an interior.
        plafond = 1e9f;
        if (nb_interieurs == 0 || !C_monde.monde_dans_chateau(cible.x, cible.z, 30f)) return d;
        // Tests a point 1 below the target, so a target at head height still counts as inside.
        int ici = ville_interieur(J.V3(cible.x, cible.y - 1f, cible.z));
        if (ici >= 0) {
            Interieur I = interieurs[ici];
            plafond = I.y0 + H_REZ - 0.35f;
            // Inside, the camera marches back from the target along -vue in 0.1 steps. It stops
            // one step before the first sample within 0.25 of an inner wall face, with a minimum
            // of 0.3. Example: a hit at t = 2.0 returns 1.9.
            for (float t = 0.1f; t <= d; t += 0.1f) {
                v3 q = J.sub3(cible, J.mul3(vue, t));
                float lx = 0f;
                float lz = 0f;
                vers_local(I, q.x, q.z, ref lx, ref lz);
                if (J.absf(lx) > I.W / 2f - MUR_T - 0.25f || J.absf(lz) > I.D / 2f - MUR_T - 0.25f) {
                    return J.maxf(0.3f, t - 0.1f);
                }
            }
            return d;
        }
        // Outside, the camera marches from 0.3 in 0.15 steps. It shortens to 0.25 before the first
        // sample inside any house's padded footprint within 10 above its floor, with a minimum of
        // 0.4.
        for (float t = 0.3f; t <= d; t += 0.15f) {
            v3 q = J.sub3(cible, J.mul3(vue, t));
            for (int k = 0; k < nb_interieurs; k++) {
                Interieur I = interieurs[k];
                if (q.x < I.x0 || q.x > I.x1 || q.z < I.z0 || q.z > I.z1 || q.y > I.y0 + 10f) continue;
                float lx = 0f;
                float lz = 0f;
                vers_local(I, q.x, q.z, ref lx, ref lz);
                // The pad is 0.7 on the door side (-z) and 0.2 elsewhere.
                if (J.absf(lx) < I.W / 2f + 0.2f && lz > -I.D / 2f - 0.7f && lz < I.D / 2f + 0.2f) {
                    return J.maxf(0.4f, t - 0.25f);
                }
            }
        }
        return d;
    }

    // Une maison : rez de pierre ou a colombages, etage en encorbellement, toit.
    static void maison(float cu, float cw, float zu, float zw, float W, float D, int etages, uint graine, bool pignon_rue) {
        // All exterior choices read g in a fixed order, so adding or removing a draw changes every
        // later choice for every house.
        uint g = graine;
        UnityEngine.Matrix4x4 M = repere(cu, cw, zu, zw);
        v3 enduit = ENDUITS[(int)(J.hasard_u32(ref g) % 5u)];
        v3 volet = VOLETS[(int)(J.hasard_u32(ref g) % 5u)];
        v3 tuile = TUILES[(int)(J.hasard_u32(ref g) % 4u)];
        bool pierre = J.hasard_u32(ref g) % 3u == 0u;
        // Tiles with more blue than red (the slate entry) go in lot 14, the others in lot 10.
        int lot_toit = tuile.z > tuile.x ? 14 : 10;
        float hr = H_REZ;
        float he = 2.7f;
        // Two-storey houses get an upper floor jutting 0.45 over the street. y_toit is the roof's
        // base height.
        float saillie = etages > 1 ? 0.45f : 0f;
        float y_toit = hr + (etages > 1 ? he : 0f);
        v3 rez = pierre ? J.lerp3(PIERRE_CAMELOT, PIERRE_SOMBRE, 0.3f + 0.1f * (J.hasard_u32(ref g) % 4u)) : enduit;
        float px = 0f;
        // The door side comes from a copy of g, skipping one value for two-storey houses, so g
        // itself does not advance here. interieur receives the same px, so the hole in the wall
        // and the exterior detail agree. Example: W = 8 gives px = ±1.76.
        uint g_porte = g;
        if (etages > 1) {
            J.hasard_u32(ref g_porte);
        }
        px = (J.hasard_u32(ref g_porte) % 2u != 0u ? 1 : -1) * W * 0.22f;
        // A closed house is one solid block plus a plinth; an open one is the hollow interior with
        // the door at px.
        if (style_interieur == 0) {
            pb(M, pierre ? 11 : 13, J.V3(0f, hr / 2f - 0.5f, 0f), J.V3(W, hr + 1f, D), rez);
            pb(M, 11, J.V3(0f, 0.05f, 0f), J.V3(W + 0.16f, 0.7f, D + 0.16f), PIERRE_SOMBRE);
        } else {
            interieur(M, cu, cw, zu, zw, W, D, px, pierre ? 11 : 13, rez, volet, graine);
        }
        // Plastered ground floors get corner posts and a head beam on the front face.
        if (!pierre) {
            for (int s = -1; s <= 1; s += 2) {
                pb(M, 2, J.V3(s * (W / 2f - 0.05f), hr / 2f, -D / 2f - 0.03f), J.V3(0.2f, hr, 0.12f), POUTRES);
            }
            pb(M, 2, J.V3(0f, hr - 0.1f, -D / 2f - 0.04f), J.V3(W + 0.1f, 0.2f, 0.12f), POUTRES);
        }
        // The upper floor is D + saillie deep and shifted -saillie/2, so its back is flush with
        // the ground floor and its front overhangs by saillie.
        float prof = D + saillie;
        float z_et = -saillie / 2f;
        if (etages > 1) {
            pb(M, 13, J.V3(0f, hr + he / 2f, z_et), J.V3(W + 0.2f, he, prof), enduit);
            // Joist ends under the overhang every 1.6 along the front.
            for (int k = 0; k < (int)(W / 1.6f); k++) {
                pb(M, 2, J.V3(-W / 2f + 0.8f + k * 1.6f, hr - 0.05f, -D / 2f - saillie / 2f), J.V3(0.16f, 0.16f, saillie + 0.1f), POUTRES);
            }
            colombages(M, W + 0.2f, hr, hr + he, -D / 2f - saillie, J.hasard_u32(ref g) % 2u == 0u);
            // The same routine dresses the back and both ends by turning the frame: π about y
            // carries the front plane onto the back, and ±π/2 onto the ends at distance (W +
            // 0.2)/2.
            colombages(J.m4_mul(M, J.m4_rot_y(J.PI)), W + 0.2f, hr, hr + he, -D / 2f, false);
            for (int s = -1; s <= 1; s += 2) {
                colombages(J.m4_mul(M, J.m4_rot_y(s * J.PI / 2f)), prof, hr, hr + he, -(W + 0.2f) / 2f, false);
            }
            // One upper window per 2.6 of width, at least one. Example: W = 8 gives 3 windows at x
            // = -2.67, 0 and 2.67.
            int nb_fenetres = J.MAX(1, (int)(W / 2.6f));
            for (int k = 0; k < nb_fenetres; k++) {
                fenetre(M, -W / 2f + (k + 0.5f) * W / nb_fenetres, hr + he * 0.55f, -D / 2f - saillie - 0.06f, 0.7f, 0.95f, volet);
            }
        }
        // Moves g on one value without using it; the facade detail choice reads the value after.
        J.hasard_u32(ref g);
        // Only closed houses get a drawn door, because open houses have the real opening made by
        // interieur.
        if (style_interieur == 0) {
            pb(M, 11, J.V3(px, 1.15f, -D / 2f - 0.02f), J.V3(1.45f, 2.45f, 0.06f), PIERRE_SOMBRE);
            pb(M, 2, J.V3(px, 1.05f, -D / 2f - 0.06f), J.V3(1.1f, 2.1f, 0.08f), J.lerp3(BOIS_CHATEAU, volet, 0.3f));
            for (int k = 0; k < 3; k++) {
                pb(M, 5, J.V3(px - 0.1f, 0.4f + k * 0.65f, -D / 2f - 0.11f), J.V3(0.7f, 0.05f, 0.02f), J.RVB(0.15f, 0.15f, 0.16f));
            }
        }
        // Wide houses get a ground-floor window on the side away from the door, at x = -1.4·px.
        if (W > 6.5f) {
            fenetre(M, -px * 1.4f, 1.6f, -D / 2f - 0.02f, 0.8f, 0.9f, volet);
        }
        float debord = 0.45f;
        // The ridge runs along the facade unless pignon_rue, which turns the prisms a quarter turn
        // so the gable faces the street.
        if (!pignon_rue) {
            float tl = W + 2f * debord;
            float tp = prof + 2f * debord;
            // Roof height is 0.42 of its depth. The wall-coloured gable prism uses the same slope
            // (th·prof/tp) over the narrower wall span, so it sits just under the tiles.
            float th = tp * 0.42f;
            pm(M, lot_toit, c_prisme(tl, tp, th, false), J.V3(0f, y_toit, z_et), J.V3(0f, 0f, 0f), tuile);
            pm(M, etages > 1 ? 13 : pierre ? 11 : 13, c_prisme(W + 0.2f, prof, th * prof / tp, true), J.V3(0f, y_toit, z_et), J.V3(0f, 0f, 0f), etages > 1 || !pierre ? enduit : rez);
            // Chimney box near one end, rising th·1.3 + 1 through the roof.
            pb(M, 11, J.V3(W / 2f - 0.7f, y_toit + th * 0.6f, z_et + prof * 0.18f), J.V3(0.75f, th * 1.3f + 1f, 0.75f), PIERRE_SOMBRE);
        } else {
            float tl = prof + 2f * debord;
            float tp = W + 2f * debord;
            // Street-gable roofs are steeper, 0.55 of the span.
            float th = tp * 0.55f;
            pm(M, lot_toit, c_prisme(tl, tp, th, false), J.V3(0f, y_toit, z_et), J.V3(0f, J.HALF_PI, 0f), tuile);
            pm(M, 13, c_prisme(prof, W + 0.2f, th * (W + 0.2f) / tp, true), J.V3(0f, y_toit, z_et), J.V3(0f, J.HALF_PI, 0f), enduit);
            // hp is the gable triangle's height over the wall width. The king post and the two
            // rafters on the front gable follow it, each rafter spanning half the width at angle
            // atan2(hp, W/2).
            float hp = th * (W + 0.2f) / tp;
            pb(M, 2, J.V3(0f, y_toit + hp / 2f, -D / 2f - saillie - 0.05f), J.V3(0.17f, hp, 0.1f), POUTRES);
            float lg = J.sqrtf_(W / 2f * (W / 2f) + hp * hp);
            float ang = J.atan2f_(hp, W / 2f);
            pm(M, 2, J.c_boite(J.V3(lg, 0.17f, 0.1f)), J.V3(-W / 4f, y_toit + hp / 2f, -D / 2f - saillie - 0.05f), J.V3(0f, 0f, ang), POUTRES);
            pm(M, 2, J.c_boite(J.V3(lg, 0.17f, 0.1f)), J.V3(W / 4f, y_toit + hp / 2f, -D / 2f - saillie - 0.05f), J.V3(0f, 0f, -ang), POUTRES);
            pb(M, 7, J.V3(0f, y_toit + hp * 0.35f, -D / 2f - saillie - 0.04f), J.V3(0.6f, 0.7f, 0.05f), J.RVB(1f, 1f, 1f));
            pb(M, 11, J.V3(W / 2f - 0.2f, y_toit + hp * 0.7f, D * 0.2f), J.V3(0.75f, hp + 1.6f, 0.75f), PIERRE_SOMBRE);
        }
        // Un detail devant la facade : banc, tonneau ou jardiniere.
        switch (J.hasard_u32(ref g) % 5u) {
        case 0:
            pb(M, 2, J.V3(-px, 0.45f, -D / 2f - 0.45f), J.V3(1.6f, 0.1f, 0.4f), BOIS_CHATEAU);
            pb(M, 2, J.V3(-px, 0.2f, -D / 2f - 0.45f), J.V3(1.4f, 0.4f, 0.1f), BOIS_CHATEAU);
            break;
        case 1:
            pm(M, 2, J.PROFIL(12, 3, new float[][] { J.K(0f, 0.33f, 0.33f, 0.33f, 0f), J.K(0.4f, 0.38f, 0.38f, 0.38f, 0f), J.K(0.8f, 0.33f, 0.33f, 0.33f, 0f) }), J.V3(-px, 0f, -D / 2f - 0.5f), J.V3(0f, 0f, 0f), BOIS_CHATEAU);
            break;
        case 2:
            if (etages > 1) {
                // Centre of the first upper window, using the same spacing as nb_fenetres.
                float fx = -W / 2f + W / J.MAX(1, (int)(W / 2.6f)) / 2f;
                pb(M, 2, J.V3(fx, hr + he * 0.55f - 0.6f, -D / 2f - saillie - 0.25f), J.V3(0.9f, 0.22f, 0.3f), BOIS_CHATEAU);
                for (int k = 0; k < 4; k++) {
                    pm(M, 0, J.c_ellipsoide(0.11f, 0.1f, 0.11f, 8), J.V3(fx - 0.33f + k * 0.22f, hr + he * 0.55f - 0.42f, -D / 2f - saillie - 0.25f), J.V3(0f, 0f, 0f), (k & 1) != 0 ? J.RVB(0.85f, 0.25f, 0.3f) : J.RVB(0.95f, 0.8f, 0.2f));
                }
            }
            break;
        }
    }

    // -------------------------------------------------------------------
    // Les boutiques du quartier des artisans.
    // -------------------------------------------------------------------
    static v3 AT(int k, float x, float y, float d) {
        // Workshop-local point: x across the plot, d depth from the street, y height above ch_y0.
        return CH(at_u(k, x), y, at_w(k, d));
    }

    static void at_boite(int k, int lot, float x, float y, float d, v3 t, v3 c) {
        pt(lot, J.c_boite(t), AT(k, x, y, d), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), c);
    }

    static void at_piece(int k, int lot, Construction c, float x, float y, float d, v3 r, v3 col) {
        pt(lot, c, AT(k, x, y, d), r, J.V3(1f, 1f, 1f), col);
    }

    /// <summary>
    /// Obstacle at a workshop-local point, base half a unit under ch_y0.
    /// </summary>
    static void at_obstacle(int k, float x, float d, float r, float h) {
        J.obstacle(OX + at_u(k, x), OZ + at_w(k, d), r, h, ch_y0 - 0.5f);
    }

    /// <summary>
    /// Barrel scaled by e, with a collision circle of radius 0.45·e.
    /// </summary>
    static void tonneau(int k, float x, float d, float e, v3 c) {
        at_piece(k, 2, J.PROFIL(12, 3, new float[][] { J.K(0f, 0.38f * e, 0.38f * e, 0.38f * e, 0f), J.K(0.45f * e, 0.45f * e, 0.45f * e, 0.45f * e, 0f), J.K(0.9f * e, 0.38f * e, 0.38f * e, 0.38f * e, 0f) }), x, 0f, d, J.V3(0f, 0f, 0f), c);
        at_obstacle(k, x, d, 0.45f * e, 0.9f * e);
    }

    /// <summary>
    /// Table l by p with legs 0.1 in from each corner, covered by two collision circles at ±l/4
    /// with radius at least 0.45.
    /// </summary>
    static void table(int k, float x, float d, float l, float p) {
        at_boite(k, 2, x, 0.88f, d, J.V3(l, 0.08f, p), J.RVB(0.48f, 0.34f, 0.2f));
        for (int c = 0; c < 4; c++) {
            at_boite(k, 2, x + ((c & 1) != 0 ? 1 : -1) * (l / 2f - 0.1f), 0.42f, d + ((c & 2) != 0 ? 1 : -1) * (p / 2f - 0.1f), J.V3(0.1f, 0.84f, 0.1f), BOIS_CHATEAU);
        }
        at_obstacle(k, x - l / 4f, d, J.maxf(p / 2f, 0.45f), 0.9f);
        at_obstacle(k, x + l / 4f, d, J.maxf(p / 2f, 0.45f), 0.9f);
    }

    /// <summary>
    /// Awning: posts at x0 and x1 at depth d0 and height h0, with cloth sloping to h1 at depth d1.
    /// </summary>
    static void auvent(int k, float x0, float x1, float d0, float d1, float h0, float h1, v3 toile) {
        for (int p = 0; p < 2; p++) {
            at_boite(k, 2, p != 0 ? x1 : x0, h0 / 2f, d0, J.V3(0.14f, h0, 0.14f), BOIS_CHATEAU);
        }
        // Depth maps to w through cote, so the tilt angle uses the signed w difference to slope
        // toward the plot on either side of the street.
        float dw = (d1 - d0) * ATELIERS[k].cote;
        float lg = J.sqrtf_(dw * dw + (h1 - h0) * (h1 - h0));
        at_piece(k, 3, J.c_boite(J.V3(x1 - x0 + 0.6f, 0.05f, lg)), (x0 + x1) / 2f, (h0 + h1) / 2f + 0.08f, (d0 + d1) / 2f, J.V3(-J.atan2f_(h1 - h0, dw), 0f, 0f), toile);
        at_boite(k, 2, (x0 + x1) / 2f, h0, d0, J.V3(x1 - x0 + 0.3f, 0.12f, 0.12f), BOIS_CHATEAU);
    }

    /// <summary>
    /// Builds workshop k: a house at the back of the plot, low side walls, a sign, then the trade's
    /// props chosen by metier. Each case returns at its end.
    /// </summary>
    static void atelier(int k) {
        int cote = ATELIERS[k].cote;
        int metier = ATELIERS[k].metier;
        // The back direction (0, cote) turns the door toward the street. style_interieur is 0
        // here, so the house is closed, and ville_construire adds its collision outline. Trades 5
        // and 1 get one storey, the others two, with seed 1000 + 77k.
        maison(at_u(k, 0f), at_w(k, 27f), 0f, cote, 14f, 10f, metier == 5 || metier == 1 ? 1 : 2, (uint)(1000 + k * 77), false);
        for (int s = -1; s <= 1; s += 2) {
            float u = at_u(k, s * 9.8f);
            // Low walls from depth 0.6 to 22. min and max are needed because, for cote = -1,
            // larger depths map to smaller w.
            ch_boite(11, u - 0.3f, J.minf(at_w(k, 0.6f), at_w(k, 22f)), u + 0.3f, J.maxf(at_w(k, 0.6f), at_w(k, 22f)), -0.5f, 1.1f, PIERRE_SOMBRE);
            ch_obstacles(u, at_w(k, 1f), u, at_w(k, 21.5f), 0.45f, 1.1f);
        }
        // L'enseigne.
        float ex = -8.6f;
        float ed = 1.2f;
        at_boite(k, 2, ex, 1.6f, ed, J.V3(0.16f, 3.6f, 0.16f), BOIS_CHATEAU);
        at_boite(k, 2, ex + 0.8f, 3.25f, ed, J.V3(1.6f, 0.1f, 0.1f), BOIS_CHATEAU);
        at_boite(k, 0, ex + 1.05f, 2.6f, ed, J.V3(1.1f, 0.85f, 0.07f), ATELIERS[k].enseigne);
        at_boite(k, 6, ex + 1.05f, 2.6f, ed, J.V3(1.18f, 0.93f, 0.04f), J.RVB(1f, 1f, 1f));
        at_obstacle(k, ex, ed, 0.2f, 3.4f);
        switch (metier) {
        case 5: {
            // Forge : appentis, foyer, enclume, baquet, ratelier.
            for (int s = -1; s <= 1; s += 2) {
                at_boite(k, 2, s * 6.5f, 1.8f, 7f, J.V3(0.25f, 3.6f, 0.25f), BOIS_CHATEAU);
            }
            at_boite(k, 2, 0f, 3.6f, 7f, J.V3(13.4f, 0.25f, 0.25f), BOIS_CHATEAU);
            float prof = 14.5f;
            float h0 = 3.65f;
            float h1 = 5.2f;
            float lg = J.sqrtf_(prof * prof + (h1 - h0) * (h1 - h0));
            // Lean-to roof over a 14.5 depth rising from 3.65 to 5.2, tilted about x with the sign
            // of cote.
            at_piece(k, 10, J.c_boite(J.V3(14.2f, 0.12f, lg)), 0f, (h0 + h1) / 2f + 0.1f, 14.2f, J.V3(-J.atan2f_(h1 - h0, prof * cote), 0f, 0f), TUILES[1]);
            at_boite(k, 11, -4f, 0.5f, 18.5f, J.V3(4f, 1f, 2.6f), PIERRE_SOMBRE);
            at_boite(k, 7, -4f, 1.02f, 18.4f, J.V3(2.6f, 0.06f, 1.6f), J.RVB(1f, 1f, 1f));
            for (int m = 0; m < 9; m++) {
                // Nine orange-lit rocks on the hearth in a 3×3 grid: m % 3 picks the column and m
                // / 3 the row.
                at_piece(k, 8, J.c_roc(0.18f, 0.08f, 0.15f, (uint)(300 + m), 0.5f), -5f + m % 3 * 0.9f, 1.06f, 17.9f + m / 3 * 0.45f, J.V3(0f, m * 0.7f, 0f), J.RVB(1f, 0.3f, 0.08f));
            }
            at_boite(k, 11, -4f, 3.4f, 19.3f, J.V3(3.2f, 4.2f, 1.2f), PIERRE_SOMBRE);
            at_boite(k, 11, -4f, 7.5f, 19.6f, J.V3(1.6f, 4.5f, 1.2f), PIERRE_SOMBRE);
            at_boite(k, 2, -6.6f, 0.7f, 17.6f, J.V3(0.8f, 0.6f, 1.6f), CUIR_C);
            // Read every frame by ville_dessiner for the forge flames and light.
            pos_forge = AT(k, -4f, 1.4f, 18.3f);
            at_obstacle(k, -5.3f, 18.5f, 1.4f, 2f);
            at_obstacle(k, -2.7f, 18.5f, 1.4f, 2f);
            at_piece(k, 2, J.c_cylindre(0.35f, 0.38f, 0.55f, 12, true), 1.5f, 0.27f, 11f, J.V3(0f, 0f, 0f), BOIS_CHATEAU);
            at_boite(k, 5, 1.5f, 0.68f, 11f, J.V3(0.32f, 0.26f, 0.5f), FER);
            at_boite(k, 5, 1.5f, 0.88f, 11f, J.V3(0.42f, 0.16f, 0.95f), FER);
            // The anvil horn points along the plot's depth, turned by the cote-signed rotation.
            at_piece(k, 5, J.c_cylindre(0.01f, 0.12f, 0.45f, 8, true), 1.5f, 0.88f, 11f + 0.68f * cote, J.V3(J.HALF_PI * cote, 0f, 0f), FER);
            at_obstacle(k, 1.5f, 11f, 0.5f, 1f);
            tonneau(k, 4f, 12.5f, 1.1f, J.RVB(0.45f, 0.32f, 0.2f));
            at_piece(k, 5, J.c_cylindre(0.4f, 0.4f, 0.02f, 12, true), 4f, 1f, 12.5f, J.V3(0f, 0f, 0f), J.RVB(0.15f, 0.22f, 0.25f));
            for (int n = 0; n < 4; n++) {
                at_boite(k, 5, 6.2f, 1.2f, 14f + n * 0.5f, J.V3(0.05f, 1.4f, 0.1f), J.RVB(0.72f, 0.74f, 0.78f));
                at_boite(k, 6, 6.2f, 1.95f, 14f + n * 0.5f, J.V3(0.08f, 0.06f, 0.3f), J.RVB(1f, 1f, 1f));
            }
            at_boite(k, 2, 6.2f, 0.5f, 14.75f, J.V3(0.3f, 0.12f, 2.2f), BOIS_CHATEAU);
            at_boite(k, 2, 6.2f, 2.3f, 14.75f, J.V3(0.1f, 0.12f, 2.2f), BOIS_CHATEAU);
            at_obstacle(k, 6.2f, 14.7f, 0.6f, 2.4f);
            for (int o = 0; o < 6; o++) {
                at_piece(k, 1, J.c_roc(0.4f, 0.3f, 0.35f, (uint)(900 + o), 0.6f), -7.5f + o % 2 * 0.6f, 0.15f, 13f + o * 0.35f, J.V3(0f, o, 0f), J.RVB(0.12f, 0.12f, 0.13f));
            }
            return;
        }
        case 4: {
            // Travail du cuir : auvent, etabli, chevalet, peaux pendues.
            auvent(k, -6f, 6f, 9f, 21.5f, 2.6f, 3.8f, J.RVB(0.55f, 0.4f, 0.25f));
            table(k, 0f, 12f, 3.2f, 1.1f);
            for (int p = 0; p < 4; p++) {
                at_boite(k, 0, -1.1f + p * 0.7f, 0.94f, 12f + (p & 1) * 0.15f, J.V3(0.55f, 0.03f, 0.7f), J.lerp3(CUIR_C, J.RVB(0.6f, 0.4f, 0.22f), p * 0.3f));
            }
            at_boite(k, 5, 1.3f, 0.95f, 11.8f, J.V3(0.3f, 0.03f, 0.05f), J.RVB(0.7f, 0.7f, 0.72f));
            at_boite(k, 2, 4f, 0.55f, 14f, J.V3(0.12f, 1.1f, 1.2f), BOIS_CHATEAU);
            at_boite(k, 2, 4f, 1.1f, 14f, J.V3(0.2f, 0.1f, 1.4f), BOIS_CHATEAU);
            at_piece(k, 0, J.c_ellipsoide(0.32f, 0.16f, 0.5f, 14), 4f, 1.22f, 14f, J.V3(0f, 0f, 0f), J.RVB(0.38f, 0.21f, 0.1f));
            at_obstacle(k, 4f, 14f, 0.7f, 1.3f);
            at_boite(k, 2, -4.5f, 2.1f, 18f, J.V3(3f, 0.08f, 0.08f), BOIS_CHATEAU);
            for (int q = 0; q < 8; q++) {
                at_boite(k, 0, -5.8f + q * 0.36f, 1.55f, 18f, J.V3(0.08f, 1.1f - q % 3 * 0.2f, 0.02f), J.lerp3(CUIR_C, J.RVB(0.2f, 0.12f, 0.06f), q % 3 * 0.4f));
            }
            for (int s = -1; s <= 1; s += 2) {
                at_boite(k, 2, -4.5f + s * 1.5f, 1.05f, 18f, J.V3(0.1f, 2.1f, 0.1f), BOIS_CHATEAU);
            }
            at_obstacle(k, -4.5f, 18f, 1.5f, 2.2f);
            for (int s = 0; s < 3; s++) {
                at_piece(k, 0, J.c_cylindre(0.22f, 0.22f, 0.9f, 10, true), 5.5f, 0.22f + s * 0.42f, 9f + (s == 2 ? 0.2f : 0f), J.V3(0f, 0f, J.HALF_PI), CUIR_C);
            }
            at_obstacle(k, 5.5f, 9f, 0.6f, 1f);
            return;
        }
        case 2: {
            // Tannerie : cadres de sechage, cuves, peaux sur la corde.
            for (int t = 0; t < 3; t++) {
                float u = -5f + t * 3.4f;
                float d = 15f;
                for (int s = -1; s <= 1; s += 2) {
                    at_boite(k, 2, u + s * 1.2f, 1.2f, d, J.V3(0.12f, 2.4f, 0.12f), BOIS_CHATEAU);
                }
                at_boite(k, 2, u, 2.3f, d, J.V3(2.6f, 0.1f, 0.1f), BOIS_CHATEAU);
                at_boite(k, 2, u, 0.3f, d, J.V3(2.6f, 0.1f, 0.1f), BOIS_CHATEAU);
                v3 peau = t == 1 ? J.RVB(0.5f, 0.46f, 0.42f) : t == 2 ? J.RVB(0.32f, 0.22f, 0.14f) : J.RVB(0.55f, 0.38f, 0.22f);
                at_piece(k, 0, J.c_ellipsoide(1f, 0.85f, 0.03f, 16), u, 1.3f, d, J.V3(0f, 0f, 0f), peau);
                at_obstacle(k, u, d, 1.2f, 2.4f);
            }
            for (int c = 0; c < 3; c++) {
                float u = -4f + c * 2.6f;
                float d = 9.5f;
                at_piece(k, 2, J.c_cylindre(0.95f, 0.9f, 0.9f, 16, false), u, 0.45f, d, J.V3(0f, 0f, 0f), BOIS_CHATEAU);
                at_piece(k, 5, J.c_cylindre(0.9f, 0.9f, 0.02f, 16, true), u, 0.8f, d, J.V3(0f, 0f, 0f), c == 1 ? J.RVB(0.3f, 0.18f, 0.08f) : J.RVB(0.38f, 0.27f, 0.12f));
                at_obstacle(k, u, d, 1f, 0.9f);
            }
            at_piece(k, 2, J.c_cylindre(0.18f, 0.18f, 2.2f, 10, true), 5.5f, 0.7f, 12f, J.V3(0.5f * cote, 0f, 0f), J.RVB(0.5f, 0.38f, 0.26f));
            at_obstacle(k, 5.5f, 12f, 0.5f, 1.2f);
            at_boite(k, 2, 2f, 2.4f, 19.5f, J.V3(8f, 0.08f, 0.08f), BOIS_CHATEAU);
            for (int p = 0; p < 5; p++) {
                at_piece(k, 0, J.c_ellipsoide(0.6f, 0.5f, 0.04f, 10), -1f + p * 1.5f, 1.95f, 19.5f, J.V3(0f, 0f, 0f), (p & 1) != 0 ? J.RVB(0.48f, 0.44f, 0.4f) : J.RVB(0.42f, 0.3f, 0.2f));
            }
            return;
        }
        case 3: {
            // Alchimie : alambic, fioles, chaudron, etageres de flacons.
            auvent(k, -6f, 6f, 9f, 21.5f, 2.6f, 3.8f, J.RVB(0.32f, 0.2f, 0.42f));
            table(k, 1f, 12f, 3.4f, 1.2f);
            at_piece(k, 5, J.c_ellipsoide(0.3f, 0.28f, 0.3f, 14), 0.2f, 1.2f, 12f, J.V3(0f, 0f, 0f), CUIVRE);
            at_piece(k, 5, J.c_cylindre(0.08f, 0.16f, 0.3f, 10, true), 0.2f, 1.6f, 12f, J.V3(0f, 0f, 0f), CUIVRE);
            at_piece(k, 5, J.c_cylindre(0.03f, 0.03f, 1f, 8, true), 0.65f, 1.55f, 12f, J.V3(0f, 0f, 1.2f), CUIVRE);
            at_piece(k, 8, J.c_ellipsoide(0.13f, 0.15f, 0.13f, 12), 1.1f, 1.08f, 12f, J.V3(0f, 0f, 0f), J.RVB(0.4f, 1f, 0.5f));
            for (int p = 0; p < 5; p++) {
                at_piece(k, p == 2 ? 8 : 0, J.c_ellipsoide(0.06f, 0.09f, 0.06f, 8), 1.6f + p * 0.2f, 1f, 11.8f + (p & 1) * 0.3f, J.V3(0f, 0f, 0f), p == 2 ? J.RVB(0.6f, 0.4f, 1f) : (p & 1) != 0 ? J.RVB(0.6f, 0.15f, 0.15f) : J.RVB(0.2f, 0.3f, 0.6f));
            }
            at_piece(k, 5, J.PROFIL(14, 3, new float[][] { J.K(0f, 0.2f, 0.2f, 0.2f, 0f), J.K(0.25f, 0.55f, 0.55f, 0.55f, 0f), J.K(0.7f, 0.5f, 0.5f, 0.5f, 0f) }), -4f, 0.15f, 12f, J.V3(0f, 0f, 0f), FER);
            at_piece(k, 8, J.c_cylindre(0.47f, 0.47f, 0.02f, 14, true), -4f, 0.8f, 12f, J.V3(0f, 0f, 0f), J.RVB(0.3f, 1f, 0.35f));
            for (int s = 0; s < 6; s++) {
                at_piece(k, 2, J.c_cylindre(0.05f, 0.06f, 0.8f, 6, true), -4f + J.cosf_(s * 1.05f) * 0.4f, 0.1f, 12f + J.sinf_(s * 1.05f) * 0.4f, J.V3(J.HALF_PI, s * 1.05f, 0f), BOIS_CHATEAU);
            }
            // Read every frame by ville_dessiner for the green cauldron light.
            pos_chaudron = AT(k, -4f, 1.1f, 12f);
            at_obstacle(k, -4f, 12f, 0.7f, 1f);
            for (int r = 0; r < 3; r++) {
                at_boite(k, 2, 0f, 0.6f + r * 0.65f, 21.4f, J.V3(5f, 0.06f, 0.4f), BOIS_CHATEAU);
                for (int f = 0; f < 10; f++) {
                    // t = f + r shifts the colour pattern one step per shelf. Every fourth bottle
                    // uses lot 8 and green.
                    int t = f + r;
                    at_piece(k, t % 4 == 0 ? 8 : 0, J.c_ellipsoide(0.07f, 0.12f, 0.07f, 8), -2.2f + f * 0.48f, 0.75f + r * 0.65f, 21.4f, J.V3(0f, 0f, 0f), t % 4 == 0 ? J.RVB(0.5f, 1f, 0.4f) : t % 3 == 0 ? J.RVB(0.55f, 0.15f, 0.2f) : t % 3 == 1 ? J.RVB(0.25f, 0.35f, 0.65f) : J.RVB(0.75f, 0.6f, 0.2f));
                }
            }
            at_obstacle(k, -1.5f, 21.3f, 0.6f, 2f);
            at_obstacle(k, 1.5f, 21.3f, 0.6f, 2f);
            for (int s = 0; s < 6; s++) {
                at_boite(k, 0, -5f + s * 0.35f, 3.1f, 10f, J.V3(0.12f, 0.45f, 0.12f), J.RVB(0.4f, 0.48f, 0.25f));
            }
            return;
        }
        case 0: {
            // Herboristerie : carres de plantes, sechoir, table aux pots.
            for (int p = 0; p < 6; p++) {
                float u = -5f + p % 3 * 4.2f;
                // Six beds in two rows of three: p % 3 picks the column, and p / 3 puts the row at
                // depth 8 or 14.
                float d = 8 + p / 3 * 6;
                at_boite(k, 2, u, 0.15f, d, J.V3(3.2f, 0.32f, 4.4f), BOIS_CHATEAU);
                at_boite(k, 0, u, 0.3f, d, J.V3(3f, 0.06f, 4.2f), J.RVB(0.24f, 0.17f, 0.11f));
                for (int q = 0; q < 12; q++) {
                    float pu = u - 1.1f + q % 3 * 1.1f;
                    float pd = d - 1.6f + q / 3 * 1.05f;
                    v3 feuille = p == 1 ? J.RVB(0.35f, 0.5f, 0.3f) : p == 4 ? J.RVB(0.45f, 0.55f, 0.25f) : J.RVB(0.22f, 0.45f, 0.16f);
                    at_piece(k, 0, J.c_ellipsoide(0.3f, 0.22f, 0.3f, 8), pu, 0.45f, pd, J.V3(0f, q, 0f), feuille);
                    // About one plant in three, chosen by (p + q) % 3, gets a flower whose colour
                    // depends on the bed.
                    if ((p + q) % 3 == 0) {
                        at_piece(k, 0, J.c_ellipsoide(0.08f, 0.08f, 0.08f, 6), pu + 0.1f, 0.68f, pd, J.V3(0f, 0f, 0f), p == 2 ? J.RVB(0.6f, 0.4f, 0.85f) : p == 5 ? J.RVB(0.95f, 0.85f, 0.3f) : J.RVB(0.95f, 0.95f, 0.9f));
                    }
                }
            }
            for (int s = -1; s <= 1; s += 2) {
                at_boite(k, 2, 3.5f + s * 2, 1.1f, 19.5f, J.V3(0.12f, 2.2f, 0.12f), BOIS_CHATEAU);
            }
            at_boite(k, 2, 3.5f, 2.15f, 19.5f, J.V3(4.2f, 0.08f, 0.08f), BOIS_CHATEAU);
            for (int q = 0; q < 9; q++) {
                at_boite(k, 0, 1.8f + q * 0.42f, 1.8f, 19.5f, J.V3(0.18f, 0.6f, 0.18f), q % 2 != 0 ? J.RVB(0.45f, 0.5f, 0.25f) : J.RVB(0.55f, 0.48f, 0.28f));
            }
            at_obstacle(k, 3.5f, 19.5f, 1.8f, 2.2f);
            table(k, -4f, 19.2f, 2.4f, 1f);
            for (int q = 0; q < 3; q++) {
                at_piece(k, 2, J.PROFIL(12, 2, new float[][] { J.K(0f, 0.18f, 0.18f, 0.18f, 0f), J.K(0.22f, 0.26f, 0.26f, 0.26f, 0f) }), -4.8f + q * 0.8f, 0.92f, 19.2f, J.V3(0f, 0f, 0f), J.RVB(0.62f, 0.5f, 0.3f));
            }
            return;
        }
        default: {
            // Mine : margelle du puits, treuil, wagonnet, tas de minerai, outils.
            at_piece(k, 11, J.c_cylindre(1.6f, 1.7f, 0.9f, 16, false), -2f, 0.45f, 14f, J.V3(0f, 0f, 0f), PIERRE_SOMBRE);
            at_piece(k, 7, J.c_cylindre(1.35f, 1.35f, 0.02f, 16, true), -2f, 0.75f, 14f, J.V3(0f, 0f, 0f), J.RVB(1f, 1f, 1f));
            for (int s = -1; s <= 1; s += 2) {
                at_piece(k, 2, J.c_boite(J.V3(0.22f, 5f, 0.22f)), -2f + s * 1.1f, 2.4f, 14f, J.V3(0f, 0f, s * 0.22f), BOIS_CHATEAU);
            }
            at_boite(k, 2, -2f, 4.6f, 14f, J.V3(1.2f, 0.2f, 0.25f), BOIS_CHATEAU);
            at_piece(k, 2, J.c_cylindre(0.75f, 0.75f, 0.12f, 18, true), -2f, 4.95f, 14f, J.V3(J.HALF_PI, 0f, 0f), BOIS_CHATEAU);
            at_boite(k, 5, -2f, 2.6f, 14f, J.V3(0.03f, 4.6f, 0.03f), J.RVB(0.5f, 0.45f, 0.35f));
            at_obstacle(k, -2f, 14f, 1.8f, 5f);
            at_boite(k, 2, 3f, 0.75f, 9f, J.V3(1.3f, 0.7f, 1.9f), J.RVB(0.38f, 0.27f, 0.17f));
            for (int r = 0; r < 4; r++) {
                at_piece(k, 5, J.c_cylindre(0.28f, 0.28f, 0.1f, 12, true), 3f + ((r & 1) != 0 ? 0.7f : -0.7f), 0.3f, 9f + ((r & 2) != 0 ? 0.6f : -0.6f), J.V3(0f, 0f, J.HALF_PI), FER);
            }
            for (int r = 0; r < 5; r++) {
                at_piece(k, 1, J.c_roc(0.3f, 0.22f, 0.28f, (uint)(700 + r), 0.6f), 2.7f + r % 2 * 0.5f, 1.15f, 8.4f + r * 0.3f, J.V3(0f, r, 0f), r % 2 != 0 ? J.RVB(0.75f, 0.48f, 0.3f) : J.RVB(0.5f, 0.45f, 0.42f));
            }
            at_obstacle(k, 3f, 9f, 1.1f, 1.3f);
            // Fourteen rocks in a heap: r % 4 and r % 3 scatter them, and r / 7 makes two layers.
            for (int r = 0; r < 14; r++) {
                at_piece(k, 1, J.c_roc(0.5f, 0.38f, 0.45f, (uint)(750 + r), 0.6f), 4.5f + r % 4 * 0.7f - 1f, 0.2f + r / 7 * 0.35f, 16.5f + r % 3 * 0.6f, J.V3(0f, r, 0f), r % 3 == 0 ? J.RVB(0.72f, 0.45f, 0.3f) : r % 3 == 1 ? J.RVB(0.45f, 0.36f, 0.32f) : J.RVB(0.55f, 0.53f, 0.5f));
            }
            at_obstacle(k, 5f, 17f, 1.8f, 1.2f);
            at_boite(k, 2, -6f, 1.5f, 21.3f, J.V3(2.4f, 0.1f, 0.1f), BOIS_CHATEAU);
            for (int r = 0; r < 4; r++) {
                at_boite(k, 2, -6.9f + r * 0.6f, 1f, 21.2f, J.V3(0.06f, 1.6f, 0.06f), J.RVB(0.55f, 0.42f, 0.26f));
                at_piece(k, 5, J.c_boite(J.V3((r & 1) != 0 ? 0.25f : 0.6f, 0.08f, (r & 1) != 0 ? 0.3f : 0.06f)), -6.9f + r * 0.6f, 1.82f, 21.2f, J.V3(0f, 0f, (r & 1) != 0 ? 0f : 0.2f), FER);
            }
            at_obstacle(k, -6f, 21.2f, 1.2f, 2f);
            tonneau(k, -6f, 10f, 1f, J.RVB(0.42f, 0.3f, 0.18f));
            return;
        }
        }
    }

    // Un etal de marche a toile rayee ; la marchandise depend de sorte.
    static void etal(float u, float w, float zu, float zw, int sorte, uint graine) {
        // The stall's frame has local -z toward the square's centre. The merchant stands behind at
        // +z, as ville_etal places him.
        UnityEngine.Matrix4x4 M = repere(u, w, zu, zw);
        // sorte % 4 picks the stripe colours and sorte % 5 the goods, so the eight stalls cycle
        // through both.
        int rayure = sorte % 4;
        pb(M, 2, J.V3(0f, 0.85f, 0f), J.V3(3.2f, 0.1f, 1.2f), J.RVB(0.48f, 0.34f, 0.2f));
        pb(M, 2, J.V3(0f, 0.42f, -0.55f), J.V3(3.2f, 0.8f, 0.06f), J.RVB(0.42f, 0.29f, 0.18f));
        for (int k = 0; k < 4; k++) {
            // The posts on the -z side are lower (top 2.2) than those on the +z side (top 2.6),
            // matching the awning tilted 0.25 about x.
            pb(M, 2, J.V3((k & 1) != 0 ? 1.55f : -1.55f, (k & 2) != 0 ? 1.3f : 1.1f, (k & 2) != 0 ? 0.9f : -0.55f), J.V3(0.1f, (k & 2) != 0 ? 2.6f : 2.2f, 0.1f), BOIS_CHATEAU);
        }
        for (int k = 0; k < 6; k++) {
            // Six awning strips alternating the two stripe colours, then a valance of seven on the
            // -z edge.
            pm(M, 3, J.c_boite(J.V3(0.56f, 0.04f, 1.8f)), J.V3(-1.4f + k * 0.56f, 2.35f, 0.15f), J.V3(0.25f, 0f, 0f), etal_RAYURES[rayure, k & 1]);
        }
        for (int k = 0; k < 7; k++) {
            pm(M, 3, J.c_boite(J.V3(0.46f, 0.3f, 0.03f)), J.V3(-1.38f + k * 0.46f, 2.05f, -0.72f), J.V3(0f, 0f, 0f), etal_RAYURES[rayure, k & 1]);
        }
        for (int f = 0; f < 5; f++) {
            float x = -1.2f + f * 0.6f;
            switch (sorte % 5) {
            case 0:
                for (int i = 0; i < 6; i++) {
                    pm(M, 0, J.c_ellipsoide(0.07f, 0.07f, 0.07f, 8), J.V3(x - 0.15f + i % 3 * 0.13f, 0.98f + i / 3 * 0.1f, -0.2f + i % 2 * 0.13f), J.V3(0f, 0f, 0f), (f & 1) != 0 ? J.RVB(0.75f, 0.15f, 0.1f) : J.RVB(0.85f, 0.7f, 0.2f));
                }
                break;
            case 1:
                pm(M, 0, J.c_ellipsoide(0.2f, 0.11f, 0.13f, 10), J.V3(x, 0.99f, -0.1f), J.V3(0f, f * 0.4f, 0f), J.RVB(0.7f, 0.48f, 0.22f));
                break;
            case 2:
                pm(M, 3, J.c_cylindre(0.12f, 0.12f, 0.9f, 10, true), J.V3(x, 1.02f, 0f), J.V3(J.HALF_PI, 0f, 0f), VOLETS[f % 5]);
                break;
            case 3:
                pm(M, 0, J.c_ellipsoide(0.16f, 0.13f, 0.16f, 10), J.V3(x, 1.02f, -0.1f), J.V3(0f, 0f, 0f), J.RVB(0.4f, 0.58f, 0.25f));
                break;
            default:
                pm(M, 5, J.PROFIL(10, 2, new float[][] { J.K(0f, 0.08f, 0.08f, 0.08f, 0f), J.K(0.14f, 0.12f, 0.12f, 0.12f, 0f), J.K(0.28f, 0.05f, 0.05f, 0.05f, 0f) }), J.V3(x, 0.9f, -0.1f), J.V3(0f, 0f, 0f), (f & 1) != 0 ? CUIVRE : J.RVB(0.62f, 0.6f, 0.58f));
                break;
            }
        }
        pm(M, 2, J.c_boite(J.V3(0.6f, 0.45f, 0.5f)), J.V3(1.9f, 0.22f, 0.5f), J.V3(0f, 0.3f, 0f), BOIS_CHATEAU);
        // Collision rectangle 1.7 along the stall's length and 0.8 across. The half-extents swap
        // when the facing runs along u, because the stall's length then runs along w.
        obstacles_rect(new Rect(u, w, J.absf(zu) > 0.5f ? 0.8f : 1.7f, J.absf(zu) > 0.5f ? 1.7f : 0.8f), 0.6f, 1.2f);
    }

    // La place du marche : fontaine, etals, tonneaux.
    static void place() {
        // Octagonal basin: an eight-sided cylinder turned π/8, then eight rim blocks on its sides.
        float u = PLACE.u;
        float w = PLACE.w;
        pt(11, J.c_cylindre(3.2f, 3.4f, 0.8f, 8, true), CH(u, 0.2f, w), J.V3(0f, 0.3926991f, 0f), J.V3(1f, 1f, 1f), PIERRE_CAMELOT);
        for (int k = 0; k < 8; k++) {
            // ang = π/4 + k·π/4 places the blocks. 3.3·cos(π/8) is the apothem and 6.6·sin(π/8)
            // the side length of an octagon of circumradius 3.3.
            float ang = 0.3926991f + k * J.PI / 4f + 0.3926991f;
            float r = 3.3f * J.cosf_(0.3926991f);
            float lg = 6.6f * J.sinf_(0.3926991f);
            // Each block turns by -ang + π/2 so its long axis lies along its side.
            pt(11, J.c_boite(J.V3(lg + 0.12f, 0.32f, 0.36f)), CH(u + J.cosf_(ang) * r, 0.75f, w + J.sinf_(ang) * r), J.V3(0f, -ang + J.HALF_PI, 0f), J.V3(1f, 1f, 1f), PIERRE_CAMELOT);
        }
        pt(11, J.c_cylindre(0.35f, 0.45f, 2.4f, 12, true), CH(u, 1.4f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), PIERRE_SOMBRE);
        pt(11, J.PROFIL(16, 3, new float[][] { J.K(0f, 0.25f, 0.25f, 0.25f, 0f), J.K(0.2f, 1f, 1f, 1f, 0f), J.K(0.32f, 1.05f, 1.05f, 1.05f, 0f) }), CH(u, 2.4f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), PIERRE_CAMELOT);
        pt(6, J.c_ellipsoide(0.22f, 0.3f, 0.22f, 12), CH(u, 3f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
        J.obstacle(OX + u, OZ + w, 3.3f, 1f, ch_y0 - 0.5f);
        for (int k = 0; k < 8; k++) {
            // Stall k uses sorte k, which gives each of the eight a different mix of stripes and
            // goods.
            etal(place_E[k, 0], place_E[k, 1], place_E[k, 2], place_E[k, 3], k, (uint)(31 + k));
        }
        for (int k = 0; k < 6; k++) {
            // Six barrels in two rows of three near u = -58, w 7..8.
            float tu = -58f + k % 3 * 1.1f;
            float tw = 4f + k / 3 * 1f + 3f;
            pt(2, J.PROFIL(12, 3, new float[][] { J.K(0f, 0.38f, 0.38f, 0.38f, 0f), J.K(0.45f, 0.45f, 0.45f, 0.45f, 0f), J.K(0.9f, 0.38f, 0.38f, 0.38f, 0f) }), CH(tu, 0f, tw), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), BOIS_CHATEAU);
            J.obstacle(OX + tu, OZ + tw, 0.45f, 0.9f, ch_y0 - 0.5f);
        }
    }

    static void auberge() {
        Rect r = AUBERGE;
        // The inn is a house with style_interieur = 2, the tavern room, and a fixed seed. The
        // style is reset to 0 afterwards so later builders get closed houses.
        style_interieur = 2;
        maison(r.u, r.w, 0f, 1f, 16f, 12f, 2, 4242u, false);
        style_interieur = 0;
        // L'enseigne pendue a sa potence.
        float eu = r.u - 5f;
        // The sign bracket stands 0.9 in front of the inn's w - hw face and reaches 1.6 further
        // out.
        float ew = r.w - r.hw - 0.9f;
        ch_boite(2, eu - 0.06f, ew - 1.6f, eu + 0.06f, ew, 3.6f, 3.72f, BOIS_CHATEAU);
        ch_boite(0, eu - 0.55f, ew - 1.25f, eu + 0.55f, ew - 1.2f, 2.55f, 3.5f, J.RVB(0.12f, 0.1f, 0.08f));
        pt(6, J.c_ellipsoide(0.32f, 0.3f, 0.04f, 12), CH(eu, 3.02f, ew - 1.22f), J.V3(0f, J.HALF_PI, 0f), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
        // Les tables de la terrasse.
        for (int k = 0; k < 2; k++) {
            // Two terrace tables 3.2 in front of the facade, at u offsets -1 and 3.5.
            float tu = r.u + (k != 0 ? 3.5f : -1f);
            float tw = r.w - r.hw - 3.2f;
            ch_boite(2, tu - 1.2f, tw - 0.45f, tu + 1.2f, tw + 0.45f, 0.75f, 0.83f, J.RVB(0.48f, 0.34f, 0.2f));
            ch_boite(2, tu - 0.1f, tw - 0.1f, tu + 0.1f, tw + 0.1f, 0f, 0.78f, BOIS_CHATEAU);
            for (int s = -1; s <= 1; s += 2) {
                ch_boite(2, tu - 1.1f, tw + s * 0.8f - 0.15f, tu + 1.1f, tw + s * 0.8f + 0.15f, 0.42f, 0.48f, BOIS_CHATEAU);
            }
            J.obstacle(OX + tu, OZ + tw, 1.1f, 0.85f, ch_y0 - 0.5f);
        }
        // Torch on the facade, facing -w.
        ch_torche(r.u - 1.5f, 2.6f, r.w - r.hw - 0.05f, 0f, -1f);
    }

    static void chapelle() {
        Rect r = CHAPELLE;
        // The nave starts 6 in from the plot's low-u end, leaving room for the 6-wide bell tower
        // centred 3 in.
        float u0 = r.u - r.hu + 6f;
        float u1 = r.u + r.hu;
        float w0 = r.w - r.hw + 1f;
        float w1 = r.w + r.hw - 1f;
        float h = 9f;
        ch_boite(11, u0, w0, u1, w1, -1f, h, PIERRE_CAMELOT);
        ch_boite(11, u0 - 0.3f, w0 - 0.3f, u1 + 0.3f, w1 + 0.3f, -1f, 1f, PIERRE_SOMBRE);
        ch_toit(u0 - 0.6f, w0 - 0.8f, u1 + 0.6f, w1 + 0.8f, h, h + 5.5f, ARDOISE);
        for (int k = 0; k < 4; k++) {
            // Four buttresses 6 apart along the w0 face.
            ch_boite(11, u0 + 2f + k * 6, w0 - 0.7f, u0 + 2.8f + k * 6, w0, -1f, h - 1.5f, PIERRE_CAMELOT);
        }
        ch_fenetres(u0 + 3f, w0 - 0.05f, u1 - 1f, w0 - 0.05f, 5.2f, 3, 1.1f, 3.4f);
        ch_fenetres(u0 + 3f, w1 + 0.05f, u1 - 1f, w1 + 0.05f, 5.2f, 3, 1.1f, 3.4f);
        // La rosace du chevet.
        pt(8, J.c_cylindre(1f, 1f, 0.06f, 16, true), CH(u1 + 0.04f, 6.5f, r.w), J.V3(0f, 0f, J.HALF_PI), J.V3(1f, 1f, 1f), J.RVB(0.9f, 0.6f, 0.25f));
        pt(6, J.c_cylindre(1.12f, 1.12f, 0.04f, 16, true), CH(u1 + 0.02f, 6.5f, r.w), J.V3(0f, 0f, J.HALF_PI), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
        // Le portail et ses marches.
        float pu = r.u + 3f;
        ch_boite(7, pu - 1.3f, w0 - 0.08f, pu + 1.3f, w0 - 0.02f, 0f, 3.6f, J.RVB(1f, 1f, 1f));
        pt(7, J.c_cylindre(1.3f, 1.3f, 0.06f, 14, true), CH(pu, 3.6f, w0 - 0.05f), J.V3(J.HALF_PI, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
        ch_boite(2, pu - 1.1f, w0 - 0.14f, pu + 1.1f, w0 - 0.08f, 0f, 3.3f, BOIS_CHATEAU);
        ch_boite(11, pu - 1.9f, w0 - 0.5f, pu + 1.9f, w0 - 0.1f, 0f, 5.4f, PIERRE_SOMBRE);
        ch_boite(7, pu - 1.3f, w0 - 0.55f, pu + 1.3f, w0 - 0.49f, 0f, 3.6f, J.RVB(1f, 1f, 1f));
        ch_boite(2, pu - 1.1f, w0 - 0.6f, pu + 1.1f, w0 - 0.55f, 0f, 3.3f, BOIS_CHATEAU);
        // Three steps before the porch; the lowest reaches 2.1 out.
        for (int k = 0; k < 3; k++) {
            ch_boite(11, pu - 2.4f, w0 - 0.5f - (3 - k) * 0.7f, pu + 2.4f, w0 - 0.5f, -0.5f, 0.15f + k * 0.15f, PIERRE_SOMBRE);
        }
        // Le clocher.
        float cu = r.u - r.hu + 3f;
        float cs = 6f;
        float hc = 17f;
        ch_boite(11, cu - cs / 2f, r.w - cs / 2f, cu + cs / 2f, r.w + cs / 2f, -1f, hc, PIERRE_CAMELOT);
        ch_boite(11, cu - cs / 2f - 0.3f, r.w - cs / 2f - 0.3f, cu + cs / 2f + 0.3f, r.w + cs / 2f + 0.3f, hc - 0.6f, hc, PIERRE_SOMBRE);
        for (int k = 0; k < 4; k++) {
            float nu = k == 0 ? 1f : k == 1 ? -1f : 0f;
            float nw = k == 2 ? 1f : k == 3 ? -1f : 0f;
            pt(7, J.c_boite(nu != 0f ? J.V3(0.1f, 2.2f, 1.3f) : J.V3(1.3f, 2.2f, 0.1f)), CH(cu + nu * (cs / 2f + 0.01f), hc - 2.5f, r.w + nw * (cs / 2f + 0.01f)), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
        }
        // Four-sided cone turned π/4 forms the spire; a small cross tops it at hc + 11.4.
        pt(14, J.c_cylindre(0.05f, cs * 0.78f, 11f, 4, true), CH(cu, hc + 5.5f, r.w), J.V3(0f, 0.7853982f, 0f), J.V3(1f, 1f, 1f), ARDOISE);
        pt(6, J.c_boite(J.V3(0.08f, 1.1f, 0.08f)), CH(cu, hc + 11.4f, r.w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
        pt(6, J.c_boite(J.V3(0.6f, 0.08f, 0.08f)), CH(cu, hc + 11.6f, r.w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
        // Collision outlines for the nave and the tower, plus a low line across the steps.
        obstacles_rect(new Rect((u0 + u1) / 2f, r.w, (u1 - u0) / 2f, (w1 - w0) / 2f), 1.15f, h);
        obstacles_rect(new Rect(cu, r.w, cs / 2f, cs / 2f), 1.15f, hc);
        ch_obstacles(pu - 2f, w0 - 1.5f, pu + 2f, w0 - 1.5f, 0.6f, 0.5f);
    }

    // Le rempart de la ville, ses tours et son chatelet.
    static void enceinte() {
        // Town wall of half-size CHATEAU_DEMI, 12.5 high, leaving a gap |w| < 9.6 on the west side
        // for the gatehouse.
        float cote = J.CHATEAU_DEMI;
        float h = 12.5f;
        float porte = 9.6f;
        ch_courtine(-cote, cote, cote, cote, h);
        ch_courtine(-cote, -cote, cote, -cote, h);
        ch_courtine(cote, -cote, cote, cote, h);
        ch_courtine(-cote, -cote, -cote, -porte, h);
        ch_courtine(-cote, porte, -cote, cote, h);
        for (int k = 0; k < 4; k++) {
            ch_tour_ronde((k & 1) != 0 ? cote : -cote, (k & 2) != 0 ? cote : -cote, 7.5f, 20f, true);
        }
        // Intermediate towers at -60, 0 and 60 on each side. Those at 0 get merlons instead of a
        // roof, and none stands at the west centre, where the gatehouse is.
        for (int k = -1; k <= 1; k++) {
            float p = k * 60f;
            ch_tour_ronde(p, cote, 5f, 16f, k != 0);
            ch_tour_ronde(p, -cote, 5f, 16f, k != 0);
            ch_tour_ronde(cote, p, 5f, 16f, k != 0);
            if (k != 0) {
                ch_tour_ronde(-cote, p, 5f, 16f, true);
            }
        }
        ch_chatelet(-cote, porte, 6.2f, 20f, 3.6f, 8.6f, 16.5f);
    }

    /// <summary>
    /// Order matters. The plan must exist before the houses, ch_y0 before any CH call, and ch_ou is
    /// 68 only for the citadel. The meshes and materials for ville_dessiner come last.
    /// </summary>
    public static void ville_construire() {
        ville_plan();
        // The whole town stands on one height: the terrain height at its centre.
        ch_y0 = C_monde.hauteur(540f, 180f);
        ch_ou = ch_ow = 0f;
        enceinte();
        for (int k = 0; k < nb_maisons; k++) {
            Maison m = maisons[k];
            // W is the footprint extent along the facade. When the house faces along u (|zu| >
            // 0.5), the facade runs along w.
            float W = J.absf(m.zu) > 0.5f ? m.r.hw * 2f : m.r.hu * 2f;
            float D = J.absf(m.zu) > 0.5f ? m.r.hu * 2f : m.r.hw * 2f;
            // Bits 12 and up of the seed: 7 residues out of 8 give a furnished open house, the
            // rest stay closed.
            style_interieur = (m.graine >> 12) % 8u != 0u ? 1 : 0;
            // Bits 8 and up choose the street gable for 30 of 100 residues.
            maison(m.r.u, m.r.w, m.zu, m.zw, W, D, m.etages, m.graine, (m.graine >> 8) % 100u < 30u);
            if (style_interieur == 0) {
                // Closed houses get a collision outline. Open ones rely on their walls in
                // ville_collision and on their furniture obstacles.
                obstacles_rect(m.r, 1.15f, m.etages > 1 ? 7 : 5);
                nb_fermees++;
            }
            style_interieur = 0;
        }
        // Each workshop's closed house gets a 7×5 half-size collision rectangle at depth 27.
        for (int k = 0; k < 6; k++) {
            atelier(k);
            obstacles_rect(new Rect(at_u(k, 0f), at_w(k, 27f), 7f, 5f), 1.15f, 6f);
        }
        place();
        auberge();
        chapelle();
        // Moves the local origin to the citadel's centre, 68 along u, then back to the town's.
        ch_ou = 68f;
        construire_citadelle();
        ch_ou = 0f;
        J.journal("Camelot : %d maisons (%d ouvertes), %d torches.", new object[] { nb_maisons, nb_interieurs, nb_torches });
        // The flame mesh shared by torches, hearths and the forge. Creating it enables
        // ville_dessiner.
        m_flamme = J.envoyer(J.PROFIL(10, 4, new float[][] { J.K(0f, 0.22f, 0.22f, 0.22f, 0f), J.K(0.25f, 0.18f, 0.18f, 0.18f, 0f), J.K(0.7f, 0.01f, 0.01f, 0.01f, 0f) }));
        Materiau mat_flamme = J.mat_simple(J.RVB(1f, 0.55f, 0.1f));
        mat_flamme.alpha = 0.85f;
        mat_flamme.sans_eclairage = true;
        mat_flamme.sans_ombre_portee = true;
        mat_flamme.emission = J.RVB(2.4f, 0.55f, 0.02f);
        mt_flamme = J.nouveau_mat(mat_flamme);
        m_eau_bassin = J.envoyer(J.c_cylindre(2.92f, 2.92f, 0.02f, 8, true));
        m_eau_vasque = J.envoyer(J.c_cylindre(0.98f, 0.98f, 0.02f, 24, true));
        m_filet = J.envoyer(J.c_cylindre(0.035f, 0.05f, 1f, 8, false));
        m_rond = J.envoyer(J.c_cylindre(1f, 1f, 0.01f, 24, true));
        m_goutte = J.envoyer(J.c_ellipsoide(0.03f, 0.045f, 0.03f, 6));
        Materiau mat_eau = J.mat_simple(J.RVB(0.12f, 0.26f, 0.3f));
        mat_eau.alpha = 0.78f;
        mat_eau.eau = true;
        mat_eau.sans_ombre_portee = true;
        mat_eau.emission = J.RVB(0.004f, 0.01f, 0.014f);
        mt_eau_f = J.nouveau_mat(mat_eau);
        Materiau mat_filet = J.mat_simple(J.RVB(0.75f, 0.88f, 0.95f));
        mat_filet.alpha = 0.5f;
        mat_filet.sans_ombre_portee = true;
        mat_filet.brillant = true;
        mat_filet.emission = J.RVB(0.06f, 0.09f, 0.11f);
        mt_filet = J.nouveau_mat(mat_filet);
        Materiau mat_rond = J.mat_simple(J.RVB(0.85f, 0.93f, 1f));
        mat_rond.alpha = 0.3f;
        mat_rond.sans_ombre_portee = true;
        mat_rond.sans_eclairage = true;
        mat_rond.emission = J.RVB(0.25f, 0.3f, 0.34f);
        mt_rond = J.nouveau_mat(mat_rond);
    }

    /// <summary>
    /// Fractional part of x, in [0, 1).
    /// </summary>
    static float frac_(float x, float un) {
        return x - J.floorf_(x);
    }

    // Un jet d'eau parabolique, ses gouttes et les ronds a l'impact.
    static void filet(v3 p0, v3 dir, float vh, float vy, float y_fin, float t, int graine) {
        // Ballistic jet from p0 with horizontal speed vh along dir and vertical speed vy. It meets
        // y_fin after duree = (vy + √(vy² + 2g·drop))/g, the positive root of the height equation.
        // Example: vy = 1.6 and a drop of 0.56 give about 0.54.
        float grav = 9.8f;
        v3 blanc = J.RVB(1f, 1f, 1f);
        float duree = (vy + J.sqrtf_(vy * vy + 2f * grav * J.maxf(0f, p0.y - y_fin))) / grav;
        int n = 6;
        v3 prec = p0;
        // Six straight segments approximate the arc. Each matrix has the segment (its length) as
        // its y column and a perpendicular pair scaled by a flicker factor ep as x and z, so the
        // unit-height cylinder stretches between consecutive points.
        for (int k = 1; k <= n; k++) {
            float s = duree * k / n;
            v3 q = J.add3(p0, J.V3(dir.x * vh * s, vy * s - 0.5f * grav * s * s, dir.z * vh * s));
            v3 seg = J.sub3(q, prec);
            float lg = J.len3(seg);
            if (lg > 0.001f) {
                v3 axe = J.mul3(seg, 1f / lg);
                // The reference up switches to x when the segment is nearly vertical, so the cross
                // product cannot vanish.
                v3 cote = J.norm3(J.cross3(J.absf(axe.y) < 0.99f ? J.V3(0f, 1f, 0f) : J.V3(1f, 0f, 0f), axe));
                v3 face = J.cross3(cote, axe);
                float ep = 1f + 0.25f * J.sinf_(t * 13f + k * 1.7f + graine);
                UnityEngine.Matrix4x4 M = J.m4_id();
                M[0] = cote.x * ep;
                M[1] = cote.y * ep;
                M[2] = cote.z * ep;
                M[4] = axe.x * lg;
                M[5] = axe.y * lg;
                M[6] = axe.z * lg;
                M[8] = face.x * ep;
                M[9] = face.y * ep;
                M[10] = face.z * ep;
                v3 milieu = J.mul3(J.add3(prec, q), 0.5f);
                M[12] = milieu.x;
                M[13] = milieu.y;
                M[14] = milieu.z;
                J.dessiner(m_filet, mt_filet, M, blanc);
            }
            prec = q;
        }
        for (int k = 0; k < 3; k++) {
            // Three droplets ride the same path at phases a third apart, looping every duree as t
            // advances.
            float s = duree * frac_(t * 0.9f + k / 3f + graine * 0.13f, 1f);
            v3 q = J.add3(p0, J.V3(dir.x * vh * s, vy * s - 0.5f * grav * s * s, dir.z * vh * s));
            J.dessiner(m_goutte, mt_filet, J.m4_trs(J.add3(q, J.V3(dir.z * 0.04f, 0f, -dir.x * 0.04f)), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f)), blanc);
        }
        // Impact is the horizontal travel at duree, lifted 0.012 above y_fin. The two ripples grow
        // from 0.08 to 0.53 and darken to black as age goes to 1.
        v3 impact = J.add3(p0, J.V3(dir.x * vh * duree, 0f, dir.z * vh * duree));
        impact.y = y_fin + 0.012f;
        for (int k = 0; k < 2; k++) {
            float age = frac_(t * 0.8f + k * 0.5f + graine * 0.37f, 1f);
            float taille = 0.08f + 0.45f * age;
            J.dessiner(m_rond, mt_rond, J.m4_trs(impact, J.V3(0f, 0f, 0f), J.V3(taille, 1f, taille)), J.RVB(1f - age, 1f - age, 1f - age));
        }
    }

    // Flammes, lumieres et eau de la ville, a chaque image.
    public static void ville_dessiner() {
        // Nothing is drawn before ville_construire has made the flame mesh, or when the camera is
        // more than 280 from the town centre.
        if (m_flamme == null || J.dist2d(J.scene.cam_pos.x, J.scene.cam_pos.z, 540f, 180f) > 280f) return;
        float t = (float)J.temps_jeu;
        v3 blanc = J.RVB(1f, 1f, 1f);
        // proches keeps the indices of the three nearest hearths in increasing distance,
        // maintained by a small insertion sort.
        int[] proches = new int[] { -1, -1, -1 };
        float[] dist_proches = new float[] { 1e9f, 1e9f, 1e9f };
        for (int f = 0; f < nb_foyers; f++) {
            float dist = J.dist2d(J.scene.cam_pos.x, J.scene.cam_pos.z, foyers[f].x, foyers[f].z);
            // Hearths beyond 70 are neither drawn nor considered for lights.
            if (dist > 70f) continue;
            J.dessiner(m_flamme, mt_flamme, J.m4_trs(foyers[f], J.V3(0f, 0f, 0f), J.V3(0.8f, 0.55f + 0.25f * J.absf(J.sinf_(t * (7 + f % 5) + f)), 0.8f)), blanc);
            J.dessiner(m_flamme, mt_flamme, J.m4_trs(J.add3(foyers[f], J.V3(0.18f, -0.05f, 0.05f)), J.V3(0f, 1f, 0f), J.V3(0.55f, 0.45f + 0.2f * J.absf(J.sinf_(t * 9f + f)), 0.55f)), blanc);
            // Les trois foyers les plus proches gardent une lumiere.
            for (int h = 0; h < 3; h++) {
                // Insert at the first slot with a larger distance and shift later entries down
                // one; the last entry drops out.
                if (dist < dist_proches[h]) {
                    for (int i = 2; i > h; i--) {
                        dist_proches[i] = dist_proches[i - 1];
                        proches[i] = proches[i - 1];
                    }
                    dist_proches[h] = dist;
                    proches[h] = f;
                    break;
                }
            }
        }
        for (int k = 0; k < 3; k++) {
            // Lights share the scene's 12-slot list, and each addition checks nb_feux. When it
            // fills, later sources lose out, in the order hearths, interior fill, torches, forge,
            // cauldron.
            if (proches[k] >= 0 && dist_proches[k] < 30f && J.scene.nb_feux < 12) {
                ref Lumiere feu = ref J.scene.feux[J.scene.nb_feux++];
                feu.pos = J.add3(foyers[proches[k]], J.V3(0f, 0.5f, -0.4f));
                feu.col = J.mul3(J.RVB(1f, 0.45f, 0.15f), 2.2f + 0.3f * J.sinf_(t * 10f + k));
                feu.portee = 9f;
            }
        }
        int ici = ville_interieur(J.scene.cam_pos);
        if (ici >= 0 && J.scene.nb_feux < 12) {
            ref Lumiere feu = ref J.scene.feux[J.scene.nb_feux++];
            // Fill light just under the ceiling at the centre of the interior the camera is in.
            feu.pos = J.V3(interieurs[ici].ox, interieurs[ici].y0 + H_REZ - 0.5f, interieurs[ici].oz);
            feu.col = J.RVB(0.75f, 0.68f, 0.55f);
            feu.portee = 8f;
        }
        for (int l = 0; l < nb_torches; l++) {
            // Torches beyond 120 are skipped, and within 35 they also get a light.
            if (J.dist2d(J.scene.cam_pos.x, J.scene.cam_pos.z, torches[l].x, torches[l].z) > 120f) continue;
            J.dessiner(m_flamme, mt_flamme, J.m4_trs(torches[l], J.V3(0f, 0f, 0f), J.V3(0.5f, 0.5f * (0.8f + 0.35f * J.absf(J.sinf_(t * (7f + l * 1.3f) + l))), 0.5f)), blanc);
            if (J.scene.nb_feux < 12 && J.dist2d(J.scene.cam_pos.x, J.scene.cam_pos.z, torches[l].x, torches[l].z) < 35f) {
                ref Lumiere feu = ref J.scene.feux[J.scene.nb_feux++];
                feu.pos = J.add3(torches[l], J.V3(0f, 0.3f, 0f));
                feu.col = J.mul3(J.RVB(1f, 0.42f, 0.12f), 1.4f + 0.2f * J.sinf_(t * 9f + l));
                feu.portee = 8f;
            }
        }
        if (m_eau_bassin != null && J.dist2d(J.scene.cam_pos.x, J.scene.cam_pos.z, OX + PLACE.u, OZ + PLACE.w) < 110f) {
            float u = PLACE.u;
            float w = PLACE.w;
            J.dessiner(m_eau_bassin, mt_eau_f, J.m4_trs(CH(u, 0.79f, w), J.V3(0f, 0.3926991f, 0f), J.V3(1f, 1f, 1f)), blanc);
            J.dessiner(m_eau_vasque, mt_eau_f, J.m4_trs(CH(u, 2.73f, w), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f)), blanc);
            for (int k = 0; k < 6; k++) {
                float ang = k * J.TAU / 6f + 0.3f;
                // Six jets from the top spout fall into the upper basin. Each gets its own graine
                // so their flicker and drops are out of phase.
                filet(CH(u, 3.3f, w), J.V3(J.cosf_(ang), 0f, J.sinf_(ang)), 0.55f, 1.6f, 2.74f, t, k);
            }
            // Eight jets spill from the upper basin's rim, just outside radius 1.04, down toward
            // the lower basin.
            for (int k = 0; k < 8; k++) {
                float ang = k * J.TAU / 8f;
                filet(CH(u + J.cosf_(ang) * 1.04f, 2.72f, w + J.sinf_(ang) * 1.04f), J.V3(J.cosf_(ang), 0f, J.sinf_(ang)), 0.7f, 0.15f, 0.8f, t, 10 + k);
            }
        }
        // The forge flames are drawn whenever the town is in range. Only their light depends on
        // the 50 distance.
        for (int s = 0; s < 3; s++) {
            J.dessiner(m_flamme, mt_flamme, J.m4_trs(J.add3(pos_forge, J.V3(-0.6f + s * 0.6f, -0.3f, 0f)), J.V3(0f, 0f, 0f), J.V3(0.9f, 0.6f + 0.3f * J.absf(J.sinf_(t * (8 + s) + s)), 0.9f)), blanc);
        }
        if (J.scene.nb_feux < 12 && J.dist2d(J.scene.cam_pos.x, J.scene.cam_pos.z, pos_forge.x, pos_forge.z) < 50f) {
            ref Lumiere feu = ref J.scene.feux[J.scene.nb_feux++];
            feu.pos = J.add3(pos_forge, J.V3(0f, 0.8f, 0f));
            feu.col = J.mul3(J.RVB(1f, 0.35f, 0.08f), 2.4f + 0.5f * J.sinf_(t * 11f));
            feu.portee = 10f;
        }
        if (J.scene.nb_feux < 12 && J.dist2d(J.scene.cam_pos.x, J.scene.cam_pos.z, pos_chaudron.x, pos_chaudron.z) < 40f) {
            ref Lumiere feu = ref J.scene.feux[J.scene.nb_feux++];
            feu.pos = J.add3(pos_chaudron, J.V3(0f, 0.4f, 0f));
            feu.col = J.mul3(J.RVB(0.3f, 1f, 0.35f), 1.3f + 0.25f * J.sinf_(t * 2.3f));
            feu.portee = 6f;
        }
    }

    // Couleur de la ville sur la carte, si le point en fait partie.
    public static bool ville_carte(float x, float z, ref v3 c) {
        // Map colour by priority: outer corner towers, the town wall band except the west gate,
        // citadel towers, keep, hall, stables, the citadel wall except its gate, chapel, inn,
        // houses, workshops, fountain. The first match wins.
        ville_plan();
        float u = x - 540f;
        float w = z - 180f;
        float cote = J.CHATEAU_DEMI;
        v3 pierre = J.RVB(0.8f, 0.77f, 0.7f);
        v3 ardoise = J.RVB(0.3f, 0.36f, 0.5f);
        v3 tuile = J.RVB(0.6f, 0.33f, 0.24f);
        for (int k = 0; k < 4; k++) {
            if (J.dist2d(u, w, (k & 1) != 0 ? cote : -cote, (k & 2) != 0 ? cote : -cote) < 8f) {
                c = ardoise;
                return true;
            }
        }
        // max(|u|, |w|) equals cote on the square's outline, so within 1.9 of it counts as wall.
        if (J.absf(J.maxf(J.absf(u), J.absf(w)) - cote) < 1.9f) {
            // Excludes the west gate: u < 0, |w| < 3.6, and |u| > |w|, so the point lies on the
            // west side.
            if (!(u < 0f && J.absf(w) < 3.6f && J.absf(u) > J.absf(w))) {
                c = pierre;
                return true;
            }
        }
        float cu = u - 68f;
        float cc = 38f;
        for (int k = 0; k < 4; k++) {
            if (J.dist2d(cu, w, (k & 1) != 0 ? cc : -cc, (k & 2) != 0 ? cc : -cc) < 6.5f) {
                c = ardoise;
                return true;
            }
        }
        if (cu > 3.5f && cu < 24.5f && J.absf(w) < 10.5f) {
            c = ardoise;
            return true;
        }
        if (cu > -22.5f && cu < 8.5f && w > 21f && w < 34f) {
            c = ardoise;
            return true;
        }
        if (cu > -26.5f && cu < -3.5f && w > -35f && w < -26f) {
            c = J.RVB(0.5f, 0.4f, 0.27f);
            return true;
        }
        if (J.absf(J.maxf(J.absf(cu), J.absf(w)) - cc) < 1.8f) {
            if (!(cu < 0f && J.absf(w) < 2.6f)) {
                c = pierre;
                return true;
            }
        }
        if (dans_rect(CHAPELLE, u, w, 0f)) {
            c = ardoise;
            return true;
        }
        if (dans_rect(AUBERGE, u, w, 0f)) {
            c = tuile;
            return true;
        }
        for (int k = 0; k < nb_maisons; k++) {
            if (dans_rect(maisons[k].r, u, w, 0f)) {
                // Houses whose seed % 4 == 2 show slate and the others tile. This reads the seed
                // directly, not the tile maison picked.
                c = J.lerp3(tuile, ardoise, maisons[k].graine % 4u == 2u ? 1f : 0f);
                return true;
            }
        }
        for (int k = 0; k < 6; k++) {
            // Each workshop house, 7 by 5 half-extents at depth 27.
            if (J.absf(u - at_u(k, 0f)) < 7f && J.absf(w - at_w(k, 27f)) < 5f) {
                c = tuile;
                return true;
            }
        }
        if (J.dist2d(u, w, PLACE.u, PLACE.w) < 3.3f) {
            c = J.RVB(0.3f, 0.45f, 0.6f);
            return true;
        }
        return false;
    }

    // Teinte du sol dans la ville : paves des rues, terre battue ailleurs.
    public static bool ville_sol(float x, float z, ref v3 c) {
        // Returns false outside monde_dans_chateau with margin 8. Otherwise it blends the incoming
        // colour c toward a town colour by poids and reports layer weights to C_monde.sol_couche.
        if (!C_monde.monde_dans_chateau(x, z, 8f)) return false;
        ville_plan();
        float u = x - 540f;
        float w = z - 180f;
        float bruit = J.fbm2(x * 0.3f, z * 0.3f, 31, 3);
        v3 pave = J.lerp3(J.RVB(0.5f, 0.47f, 0.42f), J.RVB(0.4f, 0.36f, 0.31f), J.clampf(bruit * 2f + 0.5f, 0f, 1f));
        v3 terre = J.lerp3(J.RVB(0.42f, 0.36f, 0.26f), J.RVB(0.34f, 0.38f, 0.2f), J.clampf(J.fbm2(x * 0.06f, z * 0.06f, 5, 3) * 2f + 0.5f, 0f, 1f));
        // The weight comes from J.lisser on how far max(|u|, |w|) lies beyond the wall line, with
        // edges 8 and 0.
        float poids = J.lisser(8f, 0f, J.maxf(J.absf(u), J.absf(w)) - J.CHATEAU_DEMI);
        // By default the ground is the incoming colour mixed 55 % toward earth.
        v3 sol = J.lerp3(c, terre, 0.55f);
        int couche = 0;
        // Paving on streets (0.5 margin), around the square and over the citadel's 38 square.
        // Mixed ground in the artisans' quarter and inside the west gate (|u + CHATEAU_DEMI| < 28,
        // |w| < 18).
        if (sur_rue(u, w, 0.5f) || dans_rect(PLACE, u, w, 1f) || dans_rect(new Rect(68f, 0f, 38f, 38f), u, w, 2f)) {
            sol = pave;
            couche = 2;
        } else if (dans_rect(ARTISANS, u, w, 0f) || J.absf(u + J.CHATEAU_DEMI) < 28f && J.absf(w) < 18f) {
            sol = J.lerp3(terre, pave, 0.5f);
            couche = 1;
        }
        c = J.lerp3(c, sol, poids);
        if (couche == 2) {
            C_monde.sol_couche(2, poids);
        } else if (couche == 1) {
            C_monde.sol_couche(1, poids);
            C_monde.sol_couche(2, poids * 0.5f);
        } else {
            C_monde.sol_couche(1, poids * 0.55f);
        }
        return true;
    }

    // Faux si l'herbe ne doit pas pousser a cet endroit de la ville.
    public static bool ville_herbe(float x, float z) {
        // Outside the town (margin 6) grass is always allowed. Inside, streets, the square,
        // buildings, houses and the gate area are bare, and elsewhere a spatial hash keeps about
        // one cell in four.
        if (!C_monde.monde_dans_chateau(x, z, 6f)) return true;
        ville_plan();
        float u = x - 540f;
        float w = z - 180f;
        if (sur_rue(u, w, 1.5f) || dans_rect(PLACE, u, w, 2f) || dans_rect(CITADELLE, u, w, 0f) || dans_rect(ARTISANS, u, w, 0f) || dans_rect(AUBERGE, u, w, 2f) || dans_rect(CHAPELLE, u, w, 2f)) return false;
        if (J.absf(u + J.CHATEAU_DEMI) < 28f && J.absf(w) < 18f) return false;
        for (int k = 0; k < nb_maisons; k++) {
            if (dans_rect(maisons[k].r, u, w, 1f)) return false;
        }
        // The position is quantised to cells of 1/37, the two integer coordinates are multiplied
        // by fixed constants and combined with xor, then shifted by 7. % 4 == 0 keeps one value in
        // four.
        return ((uint)((int)(x * 37f) * 73856093 ^ (int)(z * 37f) * 19349663) >> 7) % 4u == 0u;
    }

    /// <summary>
    /// Town-local point to world, at the terrain height there rather than ch_y0.
    /// </summary>
    public static v3 ville_point(float u, float w) {
        float x = 540f + u;
        float z = 180f + w;
        return J.V3(x, C_monde.hauteur(x, z), z);
    }

    // Place de l'artisan d'un metier, et son orientation.
    public static v3 ville_atelier(int metier, ref float rot) {
        // Unknown trades map to workshop 0 through atelier_de. rot is 0 on the +w side and π on
        // the other.
        int k = atelier_de(metier);
        int cote = ATELIERS[k].cote;
        rot = cote > 0 ? 0f : J.PI;
        return ville_point(at_u(k, ville_atelier_POS[k, 0]), at_w(k, ville_atelier_POS[k, 1]));
    }

    // Place du marchand d'un etal, derriere la table, tourne vers la place.
    public static v3 ville_etal(int k, ref float rot) {
        // The merchant stands 1.25 behind the stall along (zu, zw), facing -(zu, zw) toward the
        // square. k must be 0..7, the rows of place_E.
        float zu = place_E[k, 2];
        float zw = place_E[k, 3];
        rot = J.atan2f_(-zu, -zw);
        return ville_point(place_E[k, 0] + zu * 1.25f, place_E[k, 1] + zw * 1.25f);
    }

    // Place de l'aubergiste, derriere le comptoir, tournee vers la salle.
    public static v3 ville_comptoir(ref float rot) {
        // Finds the inn's interior by its origin within 0.5 of AUBERGE's centre. The spot is 0.65
        // inside the side wall opposite the door, 2.8 toward the back, facing the room.
        for (int k = 0; k < nb_interieurs; k++) {
            Interieur I = interieurs[k];
            if (J.absf(I.ox - 540f - AUBERGE.u) > 0.5f || J.absf(I.oz - 180f - AUBERGE.w) > 0.5f) continue;
            float sens = I.px > 0f ? 1f : -1f;
            float x = 0f;
            float z = 0f;
            vers_monde(I, -sens * (I.W / 2f - MUR_T - 0.65f), 2.8f, ref x, ref z);
            rot = J.atan2f_(sens * I.zw, -sens * I.zu);
            return J.V3(x, I.y0, z);
        }
        // When no interior matches, the spot is outside, 1.5 in front of the inn's w - hw face,
        // with rot π.
        rot = J.PI;
        return ville_point(AUBERGE.u, AUBERGE.w - AUBERGE.hw - 1.5f);
    }

    /// <summary>
    /// x -7.55 is the sign board's centre (ex -8.6 plus 1.05); the point is lifted 3.4 above the
    /// ground there.
    /// </summary>
    public static v3 ville_enseigne(int metier) {
        int k = atelier_de(metier);
        v3 p = ville_point(at_u(k, -7.55f), at_w(k, 1.2f));
        p.y += 3.4f;
        return p;
    }

    /// <summary>
    /// The forge anvil, at the same x 1.5 and depth 11 atelier uses.
    /// </summary>
    public static v3 ville_enclume() {
        int k = atelier_de(5);
        return ville_point(at_u(k, 1.5f), at_w(k, 11f));
    }

    /// <summary>
    /// Null outside the town (margin 20). The rectangles are tested in order: citadel, artisans
    /// (margin 2), square (margin 4), else the town name.
    /// </summary>
    public static string ville_lieu(float x, float z) {
        if (!C_monde.monde_dans_chateau(x, z, 20f)) return null;
        float u = x - 540f;
        float w = z - 180f;
        if (dans_rect(CITADELLE, u, w, 0f)) return "Le château du roi";
        if (dans_rect(ARTISANS, u, w, 2f)) return "Quartier des artisans";
        if (dans_rect(PLACE, u, w, 4f)) return "Place du marché";
        return "Camelot";
    }

    // Pose une maison isolee hors du plan, posee au plus bas de son emprise.
    public static void ville_maison(float x, float z, float zu, float zw, float W, float D, int etages, uint graine) {
        // Builds one house anywhere by temporarily moving the local frame. ch_ou and ch_ow shift
        // CH onto (x, z), and ch_y0 becomes the lowest corner height but no lower than 0.6 under
        // the centre's. All three are restored at the end.
        float sauve_ou = ch_ou;
        float sauve_ow = ch_ow;
        float sauve_y0 = ch_y0;
        // The facing is normalised so repere and the obstacle mapping get unit axes.
        float norme = J.sqrtf_(zu * zu + zw * zw);
        zu /= norme;
        zw /= norme;
        ch_ou = x - 540f;
        ch_ow = z - 180f;
        // (xu, xw) is the facade direction, repere's x axis (zw, -zu).
        float xu = zw;
        float xw = -zu;
        float y_min = 1e9f;
        for (int k = 0; k < 4; k++) {
            float lx = ((k & 1) != 0 ? 0.5f : -0.5f) * W;
            float lz = ((k & 2) != 0 ? 0.5f : -0.5f) * D;
            y_min = J.minf(y_min, C_monde.hauteur(x + xu * lx + zu * lz, z + xw * lx + zw * lz));
        }
        ch_y0 = J.maxf(y_min, C_monde.hauteur(x, z) - 0.6f);
        // Seed % 3 == 0 chooses a street gable. The interior style is whatever style_interieur
        // currently holds.
        maison(0f, 0f, zu, zw, W, D, etages, graine, graine % 3u == 0u);
        float r = 1.15f;
        float h = etages > 1 ? 7 : 5;
        // Same outline as obstacles_rect, but mapped through the rotated frame straight to world
        // coordinates, so it works for facings off the axes.
        for (int m = 0; m < 4; m++) {
            float u0, w0, u1, w1;
            if (m < 2) {
                w0 = w1 = (m != 0 ? 1 : -1) * (D / 2f - r);
                u0 = -W / 2f + r;
                u1 = W / 2f - r;
            } else {
                u0 = u1 = (m == 3 ? 1 : -1) * (W / 2f - r);
                w0 = -D / 2f + r;
                w1 = D / 2f - r;
            }
            int n = (int)(J.dist2d(u0, w0, u1, w1) / (r * 1.1f)) + 1;
            for (int s = 0; s <= n; s++) {
                float t = (float)s / n;
                float lu = J.lerpf(u0, u1, t);
                float lw = J.lerpf(w0, w1, t);
                J.obstacle(x + xu * lu + zu * lw, z + xw * lu + zw * lw, r, h, ch_y0 - 1f);
            }
        }
        ch_ou = sauve_ou;
        ch_ow = sauve_ow;
        ch_y0 = sauve_y0;
    }

    /// <summary>
    /// Street segment from (u0, w0) to (u1, w1) with half-width l. sur_rue compares distances to l,
    /// and rect_sur_rue widens the cross axis by it.
    /// </summary>
    public class Rue {
        public float u0;
        public float w0;
        public float u1;
        public float w1;
        public float l;
        /// <summary>
        /// Lets a reference be used directly as a condition: true when it is not null.
        /// </summary>
        public static implicit operator bool(Rue x) {
            return x != null;
        }
        public Rue() {
        }
        public Rue(float p_u0 = 0f, float p_w0 = 0f, float p_u1 = 0f, float p_w1 = 0f, float p_l = 0f) {
            u0 = p_u0;
            w0 = p_w0;
            u1 = p_u1;
            w1 = p_w1;
            l = p_l;
        }
        public Rue Clone() {
            return (Rue)MemberwiseClone();
        }
    }

    /// <summary>
    /// Axis-aligned rectangle given by its centre (u, w) and half-extents (hu, hw).
    /// </summary>
    public class Rect {
        public float u;
        public float w;
        public float hu;
        public float hw;
        public static implicit operator bool(Rect x) {
            return x != null;
        }
        public Rect() {
        }
        public Rect(float p_u = 0f, float p_w = 0f, float p_hu = 0f, float p_hw = 0f) {
            u = p_u;
            w = p_w;
            hu = p_hu;
            hw = p_hw;
        }
        public Rect Clone() {
            return (Rect)MemberwiseClone();
        }
    }

    /// <summary>
    /// Planned house: footprint r, back direction (zu, zw) away from the street, storey count, and
    /// the seed that drives its look and interior.
    /// </summary>
    public class Maison {
        public float zu;
        public float zw;
        public int etages;
        public uint graine;
        public static implicit operator bool(Maison x) {
            return x != null;
        }
        /// <summary>
        /// Default footprint, so pooled objects always have an r. ville_plan replaces it with the
        /// placed rectangle.
        /// </summary>
        public Rect r = new Rect();
        public Maison() {
        }
        /// <summary>
        /// A null p_r keeps the default Rect.
        /// </summary>
        public Maison(Rect p_r = null, float p_zu = 0f, float p_zw = 0f, int p_etages = 0, uint p_graine = 0u) {
            if (p_r != null) {
                r = p_r;
            }
            zu = p_zu;
            zw = p_zw;
            etages = p_etages;
            graine = p_graine;
        }
        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares the same Rect r.
        /// </summary>
        public Maison Clone() {
            return (Maison)MemberwiseClone();
        }
    }

    /// <summary>
    /// Recorded open interior: world origin (ox, oz), back direction (zu, zw), size W by D, door
    /// offset px, floor height y0, and a world bounding square x0..x1, z0..z1 for quick rejection.
    /// </summary>
    public class Interieur {
        public float ox;
        public float oz;
        public float zu;
        public float zw;
        public float W;
        public float D;
        public float px;
        public float y0;
        /// <summary>
        /// Bounding square corners, filled by interieur from the half-diagonal plus 0.6.
        /// </summary>
        public float x0;
        public float z0;
        public float x1;
        public float z1;
        public static implicit operator bool(Interieur x) {
            return x != null;
        }
        public Interieur() {
        }
        public Interieur(float p_ox = 0f, float p_oz = 0f, float p_zu = 0f, float p_zw = 0f, float p_W = 0f, float p_D = 0f, float p_px = 0f, float p_y0 = 0f, float p_x0 = 0f, float p_z0 = 0f, float p_x1 = 0f, float p_z1 = 0f) {
            ox = p_ox;
            oz = p_oz;
            zu = p_zu;
            zw = p_zw;
            W = p_W;
            D = p_D;
            px = p_px;
            y0 = p_y0;
            x0 = p_x0;
            z0 = p_z0;
            x1 = p_x1;
            z1 = p_z1;
        }
        public Interieur Clone() {
            return (Interieur)MemberwiseClone();
        }
    }
}
