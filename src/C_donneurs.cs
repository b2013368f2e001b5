// C_donneurs.cs — Les Donneurs : les gens qui donnent la quête.

public static partial class C_donneurs
{
    /// <summary>
    /// NB_DONNEURS sizes D and bounds every loop over DEF. position_de has explicit cases 0 through
    /// 57, and any other index falls to its default placement.
    /// </summary>
    const int NB_DONNEURS = 58;
    const float PORTEE = 6f;
    /// <summary>
    /// The quest states stored in Donneur.etat. blaise_parti compares against Q_DISPONIBLE, and
    /// donneur_absent compares against Q_RENDUE.
    /// </summary>
    const int Q_DISPONIBLE = 0;
    const int Q_EN_COURS = 1;
    const int Q_A_RENDRE = 2;
    const int Q_RENDUE = 3;
    /// <summary>
    /// A horizontal distance, measured on x and z only. A giver's model is built once the archer
    /// comes within it (donneurs_init), or once the archer or the camera does
    /// (donneurs_construire_proches).
    /// </summary>
    const float DONNEUR_CONSTRUIRE_D = 350f;

    /// <summary>
    /// A lazily filled cache: slot k holds the DEF index of the key "blaise" (k = 0) or "blaise" +
    /// (k+1), or -1 when that key is missing.
    /// </summary>
    static int[] i_blaise;
    static int t30_erreurs;
    /// <summary>
    /// Seed state that each hasard call advances through J.hasard_u32.
    /// </summary>
    static uint graine_globale;

    static readonly DefDonneur[] DEF;

    /// <summary>
    /// Runtime state for each giver, matched to DEF by index.
    /// </summary>
    static Donneur[] D = J.nouveaux<Donneur>(NB_DONNEURS);

    // Armes des chevaliers que décrivent les objets ; les autres gardent celles de leur tenue.
    static readonly (string cle, v3 fond, v3 meuble, int figure)[] ARMES = {
        ("lancelot", J.RVB(0.90f, 0.90f, 0.88f), J.RVB(0.65f, 0.09f, 0.07f), 3),  // d'argent, à trois bandes de gueules
        ("galaad", J.RVB(0.92f, 0.92f, 0.90f), J.RVB(0.65f, 0.09f, 0.07f), 2),    // d'argent, à la croix de gueules
        ("bohort", J.RVB(0.16f, 0.26f, 0.62f), J.RVB(0.88f, 0.70f, 0.22f), 0),    // d'azur et d'or
        ("palamede", J.RVB(0.12f, 0.12f, 0.13f), J.RVB(0.90f, 0.90f, 0.88f), 0),  // d'argent et de sable
    };

    static float hasard()
    {
        // Keeps the low 24 bits and divides by 2^24, so the result lies in [0, 1). Every 24-bit
        // integer fits exactly in a float, so 0xFFFFFF gives 16777215/16777216 and never rounds up
        // to 1.
        return (J.hasard_u32(ref graine_globale) & 0xFFFFFFu) / 16777216f;
    }

    /// <summary>
    /// Maps hasard onto [a, b). For example, hasard = 0.25 with a = 2 and b = 6 gives 2 + 4 * 0.25
    /// = 3.
    /// </summary>
    static float hasard_entre(float a, float b) => a + (b - a) * hasard();

    /// <summary>
    /// Hides the chained "blaise" givers. A later one stays hidden until the one before it has
    /// left. An earlier one is hidden once its quests are exhausted and a successor exists.
    /// </summary>
    static bool blaise_absent(int i)
    {
        if (i_blaise == null)
        {
            // Slot 0 holds the plain key, and slot k holds the key with suffix k+1, so slot 1
            // looks up "blaise2".
            i_blaise = new int[7];
            i_blaise[0] = indice_de("blaise");
            for (int k = 1; k < 7; k++) i_blaise[k] = indice_de("blaise" + (k + 1));
        }
        for (int k = 0; k < 7; k++)
        {
            // Skips slots that don't match i. The i < 0 test keeps a negative i from matching a -1
            // slot left by a missing key.
            if (i_blaise[k] != i || i < 0) continue;
            // La suivante n'apparaît qu'une fois la précédente partie.
            if (k > 0 && (i_blaise[k - 1] < 0 || !blaise_parti(k - 1))) return true;
            // The last slot, and any slot whose successor key is missing, never disappears this
            // way.
            if (k < 6 && i_blaise[k + 1] >= 0 && D[i].index >= DEF[i].nbq) return true;
            return false;
        }
        return false;
    }

    /// <summary>
    /// A giver counts as gone once index has passed its last quest, or when it sits on its last
    /// quest and that quest has left Q_DISPONIBLE. With nbq = 3, index 2 with Q_EN_COURS counts as
    /// gone, but index 2 with Q_DISPONIBLE does not.
    /// </summary>
    static bool blaise_parti(int k)
    {
        int i = i_blaise[k];
        return D[i].index >= DEF[i].nbq || (D[i].index == DEF[i].nbq - 1 && D[i].etat != Q_DISPONIBLE);
    }

    /// <summary>
    /// -2 means "not looked up yet", which is distinct from the -1 that indice_de returns for a
    /// missing key. All three indices are resolved together on the first call.
    /// </summary>
    static int i_arthur = -2, i_arthur7, i_lucan;
    public static bool donneur_absent(int i)
    {
        if (blaise_absent(i)) return true;
        if (i_arthur == -2) { i_arthur = indice_de("arthur"); i_arthur7 = indice_de("arthur7"); i_lucan = indice_de("lucan"); }
        // belic becomes true once the "lucan" giver reaches index 4, and stays false when that key
        // is missing.
        bool belic = i_lucan >= 0 && D[i_lucan].index >= 4;
        // "arthur7" appears only when belic holds, while "arthur" disappears only when belic holds
        // and its quest is returned. Between belic and that return, both are present.
        if (i == i_arthur7) return !belic;
        if (i == i_arthur) return belic && D[i].etat == Q_RENDUE;
        return false;
    }

    static v3 sur_le_chemin(float ax, float az, float bx, float bz, float recul, float cote, ref float rot)
    {
        float dx = ax - bx, dz = az - bz, lz = J.sqrtf_(dx * dx + dz * dz);
        // Divides by the length from b to a, so the two points must differ or the result is NaN.
        // The giver stands recul units from b toward a, then cote units to the side, and the sign
        // of cote picks the side. The facing points back across the path and is turned partly
        // toward a. Example, case 0: the unit direction is about (-0.807, 0.590), so x ≈ 208 -
        // 41.98 - 2.07 ≈ 164 and z ≈ -156 + 30.68 - 2.83 ≈ -128.
        dx /= lz; dz /= lz;
        float x = bx + dx * recul - dz * cote, z = bz + dz * recul + dx * cote;
        float sg = cote > 0 ? 1 : -1;
        float ex = dz * sg + dx * 0.7f, ez = -dx * sg + dz * 0.7f;
        rot = J.atan2f_(ex, ez);
        return J.V3(x, C_monde.hauteur(x, z), z);
    }

    public static int donneurs_nombre() => NB_DONNEURS;

    /// <summary>
    /// Every branch sets rot before returning, and most take the ground height at a fixed x and z.
    /// Cases 39–42 and 53 clamp the height to at least -0.35. The default branch repeats case 16's
    /// spot for any unlisted index.
    /// </summary>
    static v3 position_de(int i, ref float rot)
    {
        switch (i)
        {
            case 0: return sur_le_chemin(0, -4, 208, -156, 52, 3.5f, ref rot);
            case 1: return sur_le_chemin(-66, 80, -224, -104, 60, -3.5f, ref rot);
            case 3: return sur_le_chemin(0, -600, 0, -800, 215, 4, ref rot);
            case 2: return sur_le_chemin(-8, 140, 36, 272, 69, 3.5f, ref rot);
            // These givers are placed through the town layout rather than by world coordinates.
            case 4: rot = J.atan2f_(-2, -8.5f); return C_ville.ville_point(18, 5.5f);
            case 5: rot = -J.PI * 0.5f; return C_ville.ville_point(56, -2);
            case 6: { float x = 364, z = -5; rot = J.atan2f_(-1, -0.30f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 7: { float x = -488, z = -902; rot = J.atan2f_(0.8f, 0.5f) + J.PI; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 8: { float x = 512, z = -926; rot = J.atan2f_(-1, 0.6f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 9: { float x = 467, z = -539; rot = J.atan2f_(-1, -0.2f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 10: { float x = -470, z = -538; rot = J.atan2f_(1, -0.2f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 11: { float x = 374, z = -734; rot = J.atan2f_(-1, 0.2f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 12: { float x = -8, z = -790; rot = J.atan2f_(0.8f, -0.6f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 13: { float x = -295, z = -1471; rot = 0; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 14: { float x = 434, z = -1522; rot = J.atan2f_(-1, 0.3f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 15: { float x = 48, z = -1656; rot = 0; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 17: return sur_le_chemin(0, -800, -20, -988, 95, 4, ref rot);
            case 16: { float x = -402, z = -1748; rot = J.atan2f_(1, 0.6f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 18: { float x = 326, z = -2266; rot = 0; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 19: { float x = -506, z = -2249; rot = J.PI * 0.5f; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 20: { float x = 112, z = -2363; rot = J.atan2f_(0.7f, 0.7f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 21: { float x = 472, z = -2439.06f; rot = J.atan2f_(-0.4f, 1.0f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 22: { float x = -374, z = -2439.44f; rot = J.atan2f_(0.6f, 0.8f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 23: { float x = 40, z = -2649; rot = 0; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 24: { float x = 28, z = -2638; rot = J.PI * 0.5f; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 25: { float x = -190, z = -3080; rot = J.atan2f_(-0.6f, -0.8f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 26: { float x = 294, z = -3060; rot = J.PI * 0.5f; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 27: { float x = 356, z = -3070; rot = -J.PI * 0.5f; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 28: { float x = 340, z = -3290; rot = J.atan2f_(-0.8f, 0.6f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 29: { float x = -22, z = -3250; rot = J.atan2f_(0.6f, 0.8f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 30: { float x = -440, z = -3390; rot = J.atan2f_(0.6f, 0.8f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 31: { float x = 160, z = -3420; rot = J.atan2f_(0.6f, 0.8f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 32: { float x = 244, z = -3891f; rot = 0; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 33: { float x = -300, z = -3860f; rot = J.atan2f_(0.8f, 0.6f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 34: { float x = -505, z = -4050f; rot = J.atan2f_(0.8f, 0.6f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 35: { float x = 400, z = -4010f; rot = J.atan2f_(-0.6f, 0.8f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 36: { float x = 80, z = -4045f; rot = J.atan2f_(0.6f, 0.8f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 37: { float x = 180, z = -4258f; rot = 0; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 38: { float x = 168, z = -4248f; rot = J.PI * 0.5f; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 39: { float x = 416, z = -1512, h = C_monde.hauteur(x, z); rot = 0; return J.V3(x, J.maxf(h, -0.35f), z); }
            case 40: { float x = -40, z = -1506, h = C_monde.hauteur(x, z); rot = J.atan2f_(0.6f, 0.8f); return J.V3(x, J.maxf(h, -0.35f), z); }
            case 41: { float x = 440, z = -1740, h = C_monde.hauteur(x, z); rot = J.atan2f_(-0.6f, 0.8f); return J.V3(x, J.maxf(h, -0.35f), z); }
            case 42: { float x = 20, z = -1835, h = C_monde.hauteur(x, z); rot = 0; return J.V3(x, J.maxf(h, -0.35f), z); }
            case 43: { float x = 350, z = -18f; rot = J.PI; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 44: { float x = 162, z = -20f; rot = J.PI * 0.5f; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 45: { float x = -48, z = -4714f; rot = 0; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 46: { float x = -530, z = -4760f; rot = J.atan2f_(0.8f, 0.6f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 47: { float x = -308, z = -4922f; rot = J.atan2f_(0.6f, 0.8f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 48: { float x = 374, z = -4838f; rot = -J.PI * 0.5f; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 49: { float x = 40, z = -4994f; rot = 0; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 50: { float x = -90, z = -5060f; rot = J.PI; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 51: { float x = -32, z = -4724f; rot = 0; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 52: { float x = 4, z = -784f; rot = J.atan2f_(-0.6f, -0.8f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 53: { float x = 36, z = -1650, h = C_monde.hauteur(x, z); rot = 0; return J.V3(x, J.maxf(h, -0.35f), z); }
            case 54: { float x = 54, z = -2636f; rot = -J.PI * 0.5f; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 55: { float x = 308, z = -3067f; rot = J.atan2f_(-0.5f, 0.85f); return J.V3(x, C_monde.hauteur(x,z), z); }
            case 56: { float x = 193, z = -4249f; rot = -J.PI * 0.5f; return J.V3(x, C_monde.hauteur(x,z), z); }
            case 57: { float x = 396, z = -4842f; rot = -J.PI * 0.5f; return J.V3(x, C_monde.hauteur(x,z), z); }
            default:
                 { float x = -402, z = -1748f; rot = J.atan2f_(1, 0.6f); return J.V3(x, C_monde.hauteur(x,z), z); }
        }
    }
    static v3 position_de(int i) { float r = 0; return position_de(i, ref r); }
    public static v3 donneur_position(int i) => position_de(i);
    /// <summary>
    /// Recomputes the whole placement, including the terrain height, just to return the rotation.
    /// </summary>
    public static float donneur_rotation(int i) { float r = 0; position_de(i, ref r); return r; }

    /// <summary>
    /// Builds nearly every part's material: a mat_tache base with fixed arguments, then a motif and
    /// its scale.
    /// </summary>
    static Materiau M(v3 c, int motif, float ech)
    {
        Materiau m = J.mat_tache(c, 12, 0.2f, true);
        return J.mat_motif(m, motif, ech);
    }

    // Armoiries d'un donneur : la table ARMES d'abord ; sinon les tenues 1 et 3 prennent
    // la cape pour fond, un meuble qui tranche dessus, et la figure 2.
    static void armoiries(string cle, ref v3 fond, ref v3 meuble, ref int figure)
    {
        for (int i = 0; i < ARMES.Length; i++)
            if (ARMES[i].cle == cle) { fond = ARMES[i].fond; meuble = ARMES[i].meuble; figure = ARMES[i].figure; return; }
        // These keys return before the cape rule, so they keep the defaults construire chose from
        // the outfit even when their tenue is 1 or 3.
        if (cle == "yvain" || cle == "gauvain" || cle == "bademagu" || cle == "pelles"
            || cle == "arthur" || cle == "arthur7") return;
        if (!string.IsNullOrEmpty(cle))
        {
            DefDonneur d = null;
            // The scan doesn't stop at the first hit, so the last matching entry wins.
            for (int i = 0; i < NB_DONNEURS; i++) if (DEF[i].cle == cle) d = DEF[i];
            if (d != null && (d.tenue == 1 || d.tenue == 3))
            {
                fond = d.cape;
                // Picks a dark charge on a light cape and a light charge otherwise. Example: cape
                // (0.62, 0.07, 0.05) has luminance ≈ 0.132 + 0.050 + 0.004 = 0.186, which is under
                // 0.35, so the charge is light.
                meuble = luminance(d.cape) > 0.35f ? J.RVB(0.12f, 0.12f, 0.13f) : J.RVB(0.88f, 0.86f, 0.82f);
                figure = 2;
            }
        }
    }
    /// <summary>
    /// Uses the Rec. 709 luma weights.
    /// </summary>
    static float luminance(v3 c) => c.x * 0.2126f + c.y * 0.7152f + c.z * 0.0722f;

    static void figure_tabard(Modele mo, int parent, int figure, Materiau m, v3 centre, float e)
    {
        // Figure 2 is a cross of two boxes with the crossbar raised 0.03·e. Any other figure value
        // draws three bars at -0.05·e, 0 and +0.05·e, each tilted 0.5 rad about z. The scale e
        // applies to width and height but not to the 0.010 depth.
        if (figure == 2)
        {
            J.mo_piece(mo, parent, J.envoyer(J.c_boite(J.V3(0.030f * e, 0.16f * e, 0.010f))), m, centre);
            J.mo_piece(mo, parent, J.envoyer(J.c_boite(J.V3(0.12f * e, 0.030f * e, 0.010f))), m,
                       J.add3(centre, J.V3(0, 0.03f * e, 0)));
            return;
        }
        for (int k = -1; k <= 1; k++)
        {
            int b = J.mo_piece(mo, parent, J.envoyer(J.c_boite(J.V3(0.15f * e, 0.022f * e, 0.010f))), m,
                               J.add3(centre, J.V3(0, k * 0.050f * e, 0)));
            J.N(mo, b).rot.z = 0.5f;
        }
    }

    // Pentacle : étoile à cinq branches dessinée d'un seul trait.
    static void pentacle(Modele mo, int parent, v3 centre, float r, Materiau m, float inclinaison)
    {
        // All five arms hang from this pivot, so the one tilt leans the whole star.
        int piv = J.mo_pivot(mo, parent, centre);
        J.N(mo, piv).rot.x = inclinaison;
        Maillage bras = J.envoyer(J.c_boite(J.V3(1f, 0.16f, 0.060f)));
        for (int k = 0; k < 5; k++)
        {
            // Each arm advances 4π/5, two fifths of a turn, starting from the top point at π/2.
            // The arms therefore visit the points in the order 0, 2, 4, 1, 3 and close after five
            // strokes.
            float a0 = J.PI * 0.5f + k * 2 * (2 * J.PI) / 5f, a1 = J.PI * 0.5f + (k + 1) * 2 * (2 * J.PI) / 5f;
            v3 p0 = J.V3(J.cosf_(a0) * r, J.sinf_(a0) * r, 0), p1 = J.V3(J.cosf_(a1) * r, J.sinf_(a1) * r, 0);
            v3 c = J.mul3(J.add3(p0, p1), 0.5f);
            float len = J.len3(J.sub3(p1, p0));
            int b = J.mo_piece(mo, piv, bras, m, c);
            J.N(mo, b).rot.z = J.atan2f_(p1.y - p0.y, p1.x - p0.x);
            // The bar mesh is one unit long, so scaling x by len stretches it exactly from p0 to
            // p1 around the midpoint c.
            J.N(mo, b).ech = J.V3(len, r * 0.9f, r * 0.9f);
        }
    }

    /// <summary>
    /// Builds giver i's model once into D[i].mo. It creates materials from DEF, then the body
    /// through C_silhouette, then the tenue-specific tabard and headgear, then a held item: a lance
    /// for tenue 0, a sword and shield for mail tenues, and a staff otherwise. It stores the corps,
    /// tete and visage nodes and the hair and cape materials in D[i].
    /// </summary>
    static void construire(int i)
    {
        Donneur d = D[i];
        DefDonneur def = DEF[i];
        Modele mo = d.mo;
        int kt = def.tenue;
        // Tenues 1, 3 and 4 get mail: a glossy mail-pattern robe, steel gloves, the symmetric arm
        // pose, a tabard and a sword.
        bool maille = kt == 1 || kt == 3 || kt == 4;
        Materiau robe = M(def.tunique, maille ? 3 : 1, maille ? 16 : 7);
        if (maille) robe.brillant = true;
        Materiau cuir = M(J.RVB(0.30f, 0.19f, 0.11f), 2, 6f);
        Materiau cape = M(def.cape, 1, 5f);
        cape.double_face = true; cape.souple = true; cape.souple_haut = 0f; cape.souple_long = 1.4f;
        d.cape = cape;
        Materiau bois = M(J.RVB(0.36f, 0.25f, 0.15f), 0, 1f);
        Materiau acier = J.mat_motif(J.mat_uni(J.RVB(0.75f, 0.77f, 0.80f)), 3, 12f);
        acier.brillant = true;
        Materiau or = J.mat_motif(J.mat_uni(J.RVB(0.86f, 0.68f, 0.22f)), 3, 10f);
        or.brillant = true;
        float pi2 = J.PI * 0.5f;
        // Tenue 7 alone forces no beard, a wider skirt, flared sleeves, a jewelled circlet and a
        // staff jewel. vert holds only for the key "hautdesert".
        bool femme = kt == 7;
        bool vert = def.cle == "hautdesert";
        // This colour is green for "hautdesert"; otherwise it is the cape colour moved 35% toward
        // white. It feeds both the circlet jewel and the staff jewel.
        v3 emeraude = vert ? J.RVB(0.35f, 0.9f, 0.45f) : J.lerp3(def.cape, J.RVB(1, 1, 1), 0.35f);
        Silhouette sv = new Silhouette();
        sv.femme = femme ? 1f : 0f; sv.peau = def.peau; sv.poil = def.cheveux;
        sv.iris = def.iris; sv.barbe = femme ? 0 : def.barbe; sv.cheveux_long = def.longueur;
        sv.robe = robe;
        // The belt is tested in order: tenue 2 first, then femme, and leather otherwise.
        sv.ceinture = kt == 2 ? M(J.RVB(0.75f, 0.68f, 0.50f), 1, 9f) : femme ? M(vert ? J.RVB(0.20f, 0.62f, 0.30f) : def.cape, 5, 12f) : cuir;
        sv.cape = cape; sv.cape_longueur = 1.5f;
        sv.chaussures = cuir; sv.gants = maille ? acier : null;
        sv.ampleur = (kt == 2) ? 0.04f : femme ? 0.06f : 0.015f;
        sv.manche_evasee = (kt == 2 || femme) ? 0.035f : 0f;
        // Mail tenues mirror the two arms (opposite z and tourne), while other tenues use an
        // asymmetric pose.
        if (maille)
        {
            sv.epaule[0] = J.V3(-0.42f, 0f, 0.10f);
            sv.epaule[1] = J.V3(-0.42f, 0f, -0.10f);
            sv.coude[0] = J.V3(-0.75f, 0f, -0.85f);
            sv.coude[1] = J.V3(-0.80f, 0f, 0.80f);
            sv.serre[0] = 0.85f; sv.serre[1] = 0.85f;
            sv.tourne[0] = -pi2; sv.tourne[1] = pi2;
        }
        else
        {
            sv.epaule[0] = J.V3(-0.25f, 0, 0.28f); sv.coude[0] = J.V3(-1.1f, 0, 0.15f);
            sv.serre[0] = 0.85f; sv.tourne[0] = -pi2;
            sv.epaule[1] = J.V3(0.02f, 0, -0.08f); sv.coude[1] = J.V3(-0.25f, 0, 0.0f);
            sv.serre[1] = 0.5f; sv.tourne[1] = 1.05f;
        }

        SilhouetteNoeuds sn = new SilhouetteNoeuds();
        // This fills sn with node indices. Every later piece hangs off sn.racine or sn.tete, so
        // the call must come first.
        C_silhouette.mo_silhouette(mo, -1, sv, sn);
        int rac = sn.racine;
        d.corps = rac; d.tete = sn.tete; d.visage = sn.visage;
        d.cheveux = J.N(mo, sn.cheveux).mat;

        // Sets the defaults before armoiries: tenues 3, 4 and 6 get a red field with a gold
        // charge, and the rest get the reverse. fig starts at 1 (pentacle) for tenue 3 and at 0
        // (oval) otherwise, and armoiries may override all three.
        bool rouge = kt == 3 || kt == 4 || kt == 6;
        v3 fond = rouge ? J.RVB(0.62f, 0.07f, 0.05f) : J.RVB(0.88f, 0.70f, 0.22f);
        v3 meuble = rouge ? J.RVB(0.90f, 0.72f, 0.24f) : J.RVB(0.65f, 0.09f, 0.07f);
        int fig = kt == 3 ? 1 : 0;
        armoiries(def.cle, ref fond, ref meuble, ref fig);
        // fig 1 draws a pentacle and fig 0 an oval. Any other value, such as 2 from the cape rule,
        // goes to figure_tabard.
        if (maille)
        {
            Materiau mh = M(fond, 5, 12f); mh.double_face = true;
            J.mo_piece(mo, rac, J.envoyer(C_silhouette.c_panneau_avant(0.25f, 1.55f, 0.50f, 0.015f, 0.022f, 0f)), mh, J.V3(0, 0, 0));
            if (fig == 1) pentacle(mo, rac, J.V3(0, 1.30f, 0.155f), 0.075f, M(meuble, 5, 14f), -0.10f);
            else if (fig == 0)
            {
                int lo = J.mo_piece(mo, rac, J.envoyer(J.c_ellipsoide(0.060f, 0.080f, 0.012f, 16)), M(meuble, 5, 14f), J.V3(0, 1.30f, 0.152f));
                J.N(mo, lo).rot.x = -0.10f;
            }
            else figure_tabard(mo, rac, fig, M(meuble, 5, 14f), J.V3(0, 1.30f, 0.153f), 1f);
        }

        if (kt == 0)
        {
            J.mo_piece(mo, rac, J.envoyer(J.c_ellipsoide(0.20f, 0.055f, 0.125f, 28)),
                       M(J.RVB(0.50f, 0.42f, 0.34f), 4, 22f), J.V3(0, 1.635f, -0.012f));
        }
        // Tenue 4 gets a pale headpiece with seven dark dots at angles from -0.90 to +0.90 rad in
        // steps of 0.30. It also gets a gold band with eight points 45° apart and a glowing red
        // stone at the front of the head.
        if (kt == 4)
        {
            Materiau hc = M(J.RVB(0.95f, 0.94f, 0.90f), 4, 22f);
            J.mo_piece(mo, rac, J.envoyer(J.c_ellipsoide(0.210f, 0.060f, 0.130f, 28)), hc, J.V3(0, 1.635f, -0.012f));
            for (int e = 0; e < 7; e++)
            {
                float a = -0.90f + e * 0.30f;
                J.mo_piece(mo, rac, J.envoyer(J.c_ellipsoide(0.008f, 0.014f, 0.006f, 8)),
                           M(J.RVB(0.05f, 0.05f, 0.05f), 0, 1f),
                           J.V3(J.sinf_(a) * 0.200f, 1.640f, 0.110f * J.cosf_(a) + 0.010f));
            }
            J.mo_piece(mo, d.tete, J.envoyer(J.c_cylindre(0.122f, 0.118f, 0.045f, 24, false)), or, J.V3(0, 0.12f, -0.005f));
            for (int k = 0; k < 8; k++)
            {
                float a = k * 2 * J.PI / 8f;
                int cb = J.mo_piece(mo, d.tete, J.envoyer(J.c_boite(J.V3(0.030f, 0.050f, 0.010f))), or,
                                    J.V3(J.cosf_(a) * 0.12f, 0.16f, J.sinf_(a) * 0.12f - 0.005f));
                // Turns each point to face outward from the band and tilts it π/4 about z.
                J.N(mo, cb).rot = J.V3(0, -a + J.PI * 0.5f, J.PI * 0.25f);
            }
            Materiau em = J.mat_simple(J.RVB(0.70f, 0.05f, 0.08f));
            em.brillant = true; em.emission = J.RVB(0.060f, 0f, 0f);
            J.mo_piece(mo, d.tete, J.envoyer(J.c_ellipsoide(0.012f, 0.012f, 0.010f, 10)), J.nouveau_mat(em), J.V3(0, 0.12f, 0.122f));
        }
        if (kt == 5)
        {
            J.mo_piece(mo, d.tete, J.envoyer(J.c_calotte(0.125f, 0.140f, 0.13f, 0, 1.3f, 24)),
                       M(J.RVB(0.35f, 0.40f, 0.30f), 1, 9f), J.V3(0, 0.025f, -0.010f));
        }
        if (kt == 6)
        {
            Materiau mb = M(J.RVB(0.62f, 0.07f, 0.05f), 5, 12f);
            mb.double_face = true;
            J.mo_piece(mo, rac, J.envoyer(C_silhouette.c_panneau_avant(0.26f, 1.55f, 0.55f, 0.015f, 0.022f, 0f)), mb, J.V3(0, 0, 0));
            int cx = J.mo_piece(mo, rac, J.envoyer(J.c_boite(J.V3(0.12f, 0.12f, 0.012f))),
                                M(J.RVB(0.90f, 0.72f, 0.24f), 5, 14f), J.V3(0, 1.30f, 0.152f));
            J.N(mo, cx).rot = J.V3(-0.10f, 0, J.PI * 0.25f);
            J.mo_piece(mo, d.tete, J.envoyer(J.c_cylindre(0.130f, 0.120f, 0.07f, 20, true)),
                       M(J.RVB(0.20f, 0.25f, 0.50f), 1, 9f), J.V3(0, 0.13f, -0.010f));
        }
        if (femme)
        {
            J.mo_piece(mo, d.tete, J.envoyer(J.c_cylindre(0.118f, 0.116f, 0.014f, 24, false)), or, J.V3(0, 0.10f, -0.005f));
            v3 br = vert ? J.RVB(0.15f, 0.75f, 0.30f) : emeraude;
            Materiau em = J.mat_simple(br);
            em.brillant = true; em.emission = J.mul3(br, 0.15f);
            J.mo_piece(mo, d.tete, J.envoyer(J.c_ellipsoide(0.011f, 0.013f, 0.008f, 10)), J.nouveau_mat(em), J.V3(0, 0.10f, 0.118f));
        }
        if (kt == 2)
        {
            J.mo_piece(mo, d.tete, J.envoyer(J.c_calotte(0.118f, 0.135f, 0.125f, 0.10f, 1.5f, 24)), cape, J.V3(0, 0.015f, -0.012f));
        }

        // Takes the fist of arm 1 for mail and arm 0 otherwise. The hand direction is flipped to
        // point upward. The item axis p is that direction, weighted 0.25 for mail or 0.6
        // otherwise, plus straight up, then normalized.
        v3 main = default(v3), poing = C_silhouette.silhouette_poing(mo, sn, maille ? 1 : 0, ref main);
        if (main.y < 0) main = J.mul3(main, -1);
        v3 p = J.norm3(J.add3(J.mul3(main, maille ? 0.25f : 0.6f), J.V3(0, 1, 0)));
        // rc is the distance from the fist down along p to height 0, so ori ends up at ground
        // level. Example: poing.y = 1.0 and p.y = 0.8 give rc = 1.25 and ori.y = 0. The 0.2 floor
        // keeps rc finite for a near-horizontal p, which leaves ori above ground.
        float rc = poing.y / J.maxf(p.y, 0.2f);
        v3 ori = J.sub3(poing, J.mul3(p, rc));

        if (kt == 0)
        {
            int h = J.mo_piece(mo, rac, J.envoyer(J.c_cylindre(0.022f, 0.026f, 1f, 8, true)), bois, J.V3(0, 0, 0));
            // The shaft runs 2.1 units from the ground point along p, and its tip hf anchors the
            // spearhead.
            v3 hf = J.add3(ori, J.mul3(p, 2.1f));
            J.mo_segment(mo, h, ori, hf);
            int fer_lance = J.mo_piece(mo, rac, J.envoyer(J.PROFIL(10, 3, new float[][] { J.K(0, 0.035f, 0.035f, 0.035f, 0), J.K(0.14f, 0.020f, 0.020f, 0.020f, 0), J.K(0.26f, 0.003f, 0.003f, 0.003f, 0) })), acier, J.V3(0, 0, 0));
            // The spearhead is marked libre and given a basem that moves it to hf and aligns its y
            // axis with p, so it continues the shaft.
            J.N(mo, fer_lance).libre = true;
            J.N(mo, fer_lance).basem = J.m4_mul(J.m4_translation(hf), J.m4_aligner_y(p));
            int mech = J.mo_piece(mo, rac, J.envoyer(J.PROFIL(10, 3,
                           new float[][] { J.K(0, 0.012f, 0.012f, 0.012f, 0), J.K(0.16f, 0.025f, 0.025f, 0.025f, 0), J.K(0.22f, 0.050f, 0.050f, 0.050f, 0) })),
                                  M(J.RVB(0.85f, 0.80f, 0.65f), 0, 1f), J.V3(-0.19f, 0.98f, 0.10f));
            J.N(mo, mech).rot = J.V3(0.2f, 0, 0.35f);
        }
        else if (maille)
        {
            // The pommel sits 0.07 above the fist along p and the guard 0.09 below it. The grip
            // spans the two, and the blade runs from the guard to 0.02 above ori.
            v3 pommeau = J.add3(poing, J.mul3(p, 0.07f));
            v3 omo = J.sub3(poing, J.mul3(p, 0.09f));
            J.mo_piece(mo, rac, J.envoyer(J.c_ellipsoide(0.028f, 0.028f, 0.028f, 12)), or, pommeau);
            int poignee = J.mo_piece(mo, rac, J.envoyer(J.c_cylindre(0.017f, 0.017f, 1f, 8, true)), cuir, J.V3(0, 0, 0));
            J.mo_segment(mo, poignee, omo, pommeau);
            int quillons = J.mo_piece(mo, rac, J.envoyer(J.c_boite(J.V3(0.22f, 0.035f, 0.040f))), or, J.V3(0, 0, 0));
            J.N(mo, quillons).libre = true;
            J.N(mo, quillons).basem = J.m4_mul(J.m4_translation(omo), J.m4_aligner_y(p));
            int lame = J.mo_piece(mo, rac, J.envoyer(J.c_boite(J.V3(0.05f, 1f, 0.012f))), acier, J.V3(0, 0, 0));
            J.mo_segment(mo, lame, omo, J.add3(ori, J.mul3(p, 0.02f)));
            // The shield sits behind the body at z -0.24. Its charges sit on its -z face, and the
            // pentacle's pivot is turned half a turn about y so the star faces that way too.
            int tab = J.mo_piece(mo, rac, J.envoyer(J.c_ellipsoide(0.30f, 0.38f, 0.030f, 24)), M(fond, 3, 10f), J.V3(0, 1.15f, -0.240f));
            J.N(mo, tab).rot.x = 0.08f;
            if (fig == 1)
            {
                int pivot_blason = J.mo_pivot(mo, tab, J.V3(0, 0.020f, -0.028f));
                J.N(mo, pivot_blason).rot.y = J.PI;
                pentacle(mo, pivot_blason, J.V3(0, 0, 0), 0.17f, M(meuble, 3, 14f), 0f);
            }
            else if (fig == 0)
                J.mo_piece(mo, tab, J.envoyer(J.c_ellipsoide(0.120f, 0.150f, 0.012f, 16)), M(meuble, 5, 14f), J.V3(0, 0.020f, -0.025f));
            else figure_tabard(mo, tab, fig, M(meuble, 3, 14f), J.V3(0, 0.020f, -0.026f), 2.2f);
        }
        else
        {
            int baton = J.mo_piece(mo, rac, J.envoyer(J.c_cylindre(0.030f, 0.030f, 1f, 8, true)), bois, J.V3(0, 0, 0));
            // The staff spans 1.95 units along p from the ground point.
            v3 sommet_baton = J.add3(ori, J.mul3(p, 1.95f));
            J.mo_segment(mo, baton, ori, sommet_baton);
            // Tenue 2 and femme staffs end in a glowing jewel with emission at 45% of its colour.
            // Other staffs end in a plain knob, which is gold for tenue 6.
            if (kt == 2 || femme)
            {
                v3 lv = femme ? emeraude : J.RVB(0.35f, 0.9f, 0.45f);
                Materiau em = J.mat_simple(lv);
                em.emission = J.mul3(lv, 0.45f); em.brillant = true;
                J.mo_piece(mo, rac, J.envoyer(J.c_ellipsoide(0.045f, 0.055f, 0.045f, 14)), J.nouveau_mat(em), J.add3(sommet_baton, J.mul3(p, 0.04f)));
            }
            else
                J.mo_piece(mo, rac, J.envoyer(J.c_ellipsoide(0.035f, 0.040f, 0.035f, 12)), kt == 6 ? or : bois, J.add3(sommet_baton, J.mul3(p, 0.02f)));
        }

        // Set last; both build loops skip any giver where this is already true.
        d.construit = true;
    }

    /// <summary>
    /// Builds the givers already within range of the archer (the camera isn't checked here). For
    /// every giver it sets clignement to 1.5 + i, staggered by index, and cligne_t to -1.
    /// </summary>
    public static void donneurs_init()
    {
        for (int i = 0; i < NB_DONNEURS; i++)
        {
            v3 pos = position_de(i);
            if (!D[i].construit && J.dist2d(pos.x, pos.z, J.archer.pos.x, J.archer.pos.z) < DONNEUR_CONSTRUIRE_D)
                construire(i);
            D[i].clignement = 1.5f + i; D[i].cligne_t = -1;
        }
    }

    /// <summary>
    /// Each call builds at most one giver, so a crowd of givers coming into range is spread over
    /// several calls.
    /// </summary>
    static void donneurs_construire_proches()
    {
        // Un donneur construit au plus par appel, du plus petit indice au plus grand.
        for (int i = 0; i < NB_DONNEURS; i++)
        {
            if (D[i].construit) continue;
            v3 pos = position_de(i);
            // Being in range of either the archer or the camera is enough to trigger the build.
            if (J.dist2d(pos.x, pos.z, J.archer.pos.x, J.archer.pos.z) < DONNEUR_CONSTRUIRE_D
                || J.dist2d(pos.x, pos.z, J.scene.cam_pos.x, J.scene.cam_pos.z) < DONNEUR_CONSTRUIRE_D)
            {
                construire(i);
                break;
            }
        }
    }

    /// <summary>
    /// Returns the first index with a matching key, or -1 when none matches; the lazy caches depend
    /// on that -1.
    /// </summary>
    static int indice_de(string cle)
    {
        for (int i = 0; i < NB_DONNEURS; i++) if (DEF[i].cle == cle) return i;
        return -1;
    }

    // Avancement de la quête d'un donneur ; -1 si aucun donneur ne porte cette clé.
    public static int donneur_avancement(string cle)
    {
        // Returns D[i].index for the first giver whose key matches.
        for (int i = 0; i < NB_DONNEURS; i++) if (DEF[i].cle == cle) return D[i].index;
        return -1;
    }
}
