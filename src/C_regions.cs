/// <summary>
/// Builds fixed scenery for a set of named regions at hard-coded world positions, then animates
/// part of it every frame and answers point queries about the same areas. regions_construire zeroes
/// the animated-element counters, runs each region builder, and uploads the flame, water, portal,
/// wheel and wisp meshes and materials. The builders place static pieces through
/// C_monde.decor_poser and J.obstacle, and append fire, glow, pond and wisp positions into
/// fixed-capacity static arrays. regions_dessiner reads those arrays, draws the nearby ones and
/// appends point lights to J.scene.feux until it holds 12. regions_dessiner does nothing until
/// regions_construire has created m_flamme. The BATI, regions_sol_TACHES and distance tables behind
/// regions_libre, regions_herbe, regions_sol and regions_nom are kept by hand, separately from the
/// builders' coordinates.
/// </summary>
public static class C_regions
{
    /// <summary>
    /// Capacity of feux. feu stops recording flame positions once it is reached, but still places
    /// its logs, stones and obstacle. The builders shown call feu seven times.
    /// </summary>
    const int MAX_FEUX_R = 24;
    /// <summary>
    /// Flame base points, each 0.15 above the terrain at the fire. Only the first nb_feux entries
    /// are valid, and regions_dessiner reads them to draw flames and add fire lights.
    /// </summary>
    static int nb_feux; static v3[] feux = new v3[MAX_FEUX_R];
    // Lueurs permanentes injectées dans les lumières dynamiques
    public class Lueur
    {
        /// <summary>
        /// p is the light position and c its colour. force multiplies c when the light is emitted.
        /// portee is copied into the scene light's range.
        /// </summary>
        public v3 p; public v3 c; public float portee; public float force;
        /// <summary>
        /// Lets a Lueur be tested directly as a condition. It is true whenever the reference is
        /// non-null.
        /// </summary>
        public static implicit operator bool(Lueur x) { return x != null; }
        public Lueur() { }
        /// <summary>
        /// Every parameter is optional. A bare new Lueur() still binds to the parameterless
        /// constructor, because C# prefers the candidate that needs no default arguments.
        /// </summary>
        public Lueur(v3 p_p = default, v3 p_c = default, float p_portee = 0f, float p_force = 0f) { p = p_p; c = p_c; portee = p_portee; force = p_force; }
        /// <summary>
        /// MemberwiseClone makes a shallow field-by-field copy.
        /// </summary>
        public Lueur Clone() { return (Lueur)MemberwiseClone(); }
    }
    const int MAX_LUEURS = 24;
    /// <summary>
    /// Only slots below nb_lueurs are meaningful. lueur() replaces a slot with a new instance
    /// instead of editing the one already there.
    /// </summary>
    static int nb_lueurs; static Lueur[] lueurs = J.nouveaux<Lueur>(MAX_LUEURS);
    // Meshes/matériaux animés propres aux régions
    static Maillage m_flamme, m_eau, m_portail, m_roue, m_feu_follet;
    static Materiau mt_flamme, mt_eau, mt_portail, mt_roue, mt_feu_follet;
    // Plans d'eau animés
    public class Mare
    {
        /// <summary>
        /// p already includes a 0.04 lift above the terrain. r is used directly as the horizontal
        /// scale of m_eau, a disc of radius 1, so r equals the drawn pond radius.
        /// </summary>
        public v3 p; public float r;
        public static implicit operator bool(Mare x) { return x != null; }
        public Mare() { }
        public Mare(v3 p_p = default, float p_r = 0f) { p = p_p; r = p_r; }
        public Mare Clone() { return (Mare)MemberwiseClone(); }
    }
    const int MAX_MARES = 12;
    /// <summary>
    /// The builders shown add five ponds: one at the mill and four in the peat bog. Further calls
    /// to mare are dropped once 12 are stored.
    /// </summary>
    static int nb_mares; static Mare[] mares = J.nouveaux<Mare>(MAX_MARES);
    // Rotations animées
    static v3 pos_roue; static float rot_roue;
    /// <summary>
    /// The literal 10 must match the nb_follets &lt; 10 guard in ruines_noyees, or that loop could
    /// write past the array.
    /// </summary>
    static int nb_follets; static v3[] feux_follets = new v3[10];
    // huttes du lac-brume (x, z, orientation)
    static readonly float[,] lac_brume_H = {
        { 14, 10, -2.4f }, { 6, 18, 3 }, { -6, 20, 2.6f }, { 18, -4, -1.6f }, { 12, -16, -0.9f }, { -2, -22, 0.2f }
    };

    /// <summary>
    /// Seed of the stream read by hasard. It is kept apart from rng_r, which drives every placement
    /// below.
    /// </summary>
    static uint graine_globale = 12345;
    static v3 GRANIT = J.RVB(0.48f, 0.48f, 0.47f);
    static v3 CALCAIRE = J.RVB(0.70f, 0.68f, 0.62f);
    static v3 MARBRE = J.RVB(0.86f, 0.85f, 0.82f);
    static v3 BOIS = J.RVB(0.42f, 0.29f, 0.17f);
    static v3 BOIS_SOMBRE = J.RVB(0.28f, 0.20f, 0.13f);
    static v3 BOIS_GRIS = J.RVB(0.42f, 0.40f, 0.36f);
    static v3 CHAUME = J.RVB(0.62f, 0.54f, 0.32f);
    static v3 VIOLET = J.RVB(0.40f, 0.16f, 0.55f);

    /// <summary>
    /// Keeps the low 24 bits and divides by 2^24, giving a value in [0,1). Every step is exactly
    /// representable in a float, so 1.0 cannot come out.
    /// </summary>
    static float hasard() { return (float)(J.hasard_u32(ref graine_globale) & 0xffffff) / (float)(1 << 24); }
    static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }
    // Flux visuel séparé (jamais la graine du monde)
    static uint rng_r = 2202;
    /// <summary>
    /// Same 24-bit mapping on rng_r. Each builder call consumes values in a fixed order, so adding,
    /// removing or reordering any rr or rre call shifts every later random placement.
    /// </summary>
    static float rr() { return (float)(J.hasard_u32(ref rng_r) & 0xffffff) / (float)(1 << 24); }
    /// <summary>
    /// Linear in [a,b). For example, rre(0.85f, 1.10f) with rr() = 0.5 gives 0.975.
    /// </summary>
    static float rre(float a, float b) { return a + (b - a) * rr(); }
    /// <summary>
    /// Turns a ground position into a world point dy above the terrain. For example, with terrain
    /// height 2.0 at (x,z), P(x,z,0.3f) gives y = 2.3.
    /// </summary>
    static v3 P(float x, float z, float dy) { return J.V3(x, C_monde.hauteur(x, z) + dy, z); }
    /// <summary>
    /// Places a construction at unit scale with rotation r. lot is passed unchanged to decor_poser.
    /// </summary>
    static void pt(int lot, Construction c, v3 p, v3 r, v3 col) { C_monde.decor_poser(lot, c, J.m4_trs(p, r, J.V3(1, 1, 1)), col); }
    /// <summary>
    /// Glows beyond MAX_LUEURS are dropped silently. The builders shown register six: abbey altar,
    /// two ferry lanterns, tor pool, garden basin and sanctuary.
    /// </summary>
    static void lueur(v3 p, v3 c, float portee, float force) { if (nb_lueurs < MAX_LUEURS) lueurs[nb_lueurs++] = new Lueur(p, c, portee, force); }
    /// <summary>
    /// The rock is raised by 0.3h so part of it sinks into the slope. Its collider is slightly
    /// narrower (0.85r) but taller (1.3h) than the mesh. C# evaluates arguments left to right, so
    /// the rng order is: depth factor, shape seed, then the three rotation draws.
    /// </summary>
    static void rocher(float x, float z, float r, float h, v3 c)
    {
        pt(1, J.c_roc(r, h, r * rre(0.75f, 1.1f), J.hasard_u32(ref rng_r), 0.55f), P(x, z, h * 0.3f), J.V3(rr() * 0.3f, rr() * J.TAU, rr() * 0.3f), c);
        J.obstacle(x, z, r * 0.85f, h * 1.3f, C_monde.hauteur(x, z));
    }
    /// <summary>
    /// The trunk is a four-key profile tapering from 0.32 to 0.03 over 4.4 units, scaled uniformly
    /// by e. Four branches fan out at yaw + k·1.7 radians, 0.5 from the axis, at heights 2.1 to 3.7
    /// before scaling, each tilted 0.9 rad from vertical.
    /// </summary>
    static void arbre_mort(float x, float z, float e)
    {
        float yaw = rr() * J.TAU; v3 b = J.RVB(0.30f, 0.27f, 0.24f);
        C_monde.decor_poser(2, J.PROFIL(8, 3, new float[][] { J.K(0.0f, 0.32f, 0.32f, 0.32f), J.K(0.5f, 0.20f, 0.20f, 0.20f), J.K(3.6f, 0.12f, 0.12f, 0.12f), J.K(4.4f, 0.03f, 0.03f, 0.03f) }), J.m4_trs(P(x, z, -0.1f), J.V3(0.05f, yaw, 0.04f), J.V3(e, e, e)), b);
        for (int b2 = 0; b2 < 4; b2++)
        {
            float a2 = yaw + b2 * 1.7f; float bl = rre(1.8f, 3.4f) * e;
            C_monde.decor_poser(2, J.c_cylindre(0.03f, 0.07f, rre(1.0f, 1.8f), 6, true), J.m4_trs(P(x + J.cosf_(a2) * 0.5f, z + J.sinf_(a2) * 0.5f, bl + 0.3f), J.V3(0, -a2, 0.9f), J.V3(e, e, e)), b);
        }
        J.obstacle(x, z, 0.35f * e, 4 * e, C_monde.hauteur(x, z));
    }
    /// <summary>
    /// Six logs in a ring of radius 0.3, leaning 1.1 rad toward the centre. Nine ring stones use
    /// fixed seeds 700 to 708, so every fire gets the same stone shapes and no rng_r draw. The 0.9
    /// collider covers the stone ring at radius 0.75.
    /// </summary>
    static void feu(float x, float z)
    {
        for (int i = 0; i < 6; i++) { float a = i * J.TAU / 6; pt(2, J.c_cylindre(0.08f, 0.10f, 1.0f, 6, true), P(x + J.cosf_(a) * 0.3f, z + J.sinf_(a) * 0.3f, 0.18f), J.V3(0, -a, 1.1f), J.RVB(0.30f, 0.20f, 0.12f)); }
        for (int i = 0; i < 9; i++) { float a = i * J.TAU / 9; pt(1, J.c_roc(0.18f, 0.12f, 0.15f, (uint)(700 + i), 0.5f), P(x + J.cosf_(a) * 0.75f, z + J.sinf_(a) * 0.75f, 0.05f), J.V3(0, a, 0), GRANIT); }
        if (nb_feux < MAX_FEUX_R) feux[nb_feux++] = P(x, z, 0.15f);
        J.obstacle(x, z, 0.9f, 1, C_monde.hauteur(x, z));
    }
    /// <summary>
    /// The cone runs from radius 1.6 at the ground to 0.06 at height 2.4, all scaled by e, with a
    /// pole tip poking out at 2.6e. Only the tent yaw draws from rr().
    /// </summary>
    static void tente(float x, float z, v3 toile, float e)
    {
        C_monde.decor_poser(3, J.PROFIL(7, 4, new float[][] { J.K(0.0f, 1.6f, 1.6f, 1.6f), J.K(0.9f, 1.15f, 1.15f, 1.15f), J.K(1.9f, 0.5f, 0.5f, 0.5f), J.K(2.4f, 0.06f, 0.06f, 0.06f) }), J.m4_trs(P(x, z, -0.05f), J.V3(0, rr() * J.TAU, 0), J.V3(e, e, e)), toile);
        pt(2, J.c_cylindre(0.04f, 0.05f, 1.0f, 6, true), P(x, z, 2.6f * e), J.V3(0, 0, 0.15f), BOIS);
        J.obstacle(x, z, 1.6f * e, 2.5f * e, C_monde.hauteur(x, z));
    }
    /// <summary>
    /// The centre sits at 0.42t, about half of the 0.85t height, so the crate rests on the terrain.
    /// The collider radius 0.6t roughly covers the half-diagonal of a t-wide square.
    /// </summary>
    static void caisse(float x, float z, float t)
    {
        pt(2, J.c_boite(J.V3(t, t * 0.85f, t)), P(x, z, t * 0.42f), J.V3(0, rr() * J.TAU, 0), J.RVB(0.50f, 0.36f, 0.22f));
        J.obstacle(x, z, t * 0.6f, t * 0.85f, C_monde.hauteur(x, z));
    }
    static void sac_grain(float x, float z) { pt(0, J.c_ellipsoide(0.30f, 0.36f, 0.26f, 10), P(x, z, 0.3f), J.V3(0, rr() * J.TAU, 0.1f), J.RVB(0.78f, 0.70f, 0.50f)); }
    /// <summary>
    /// The pole is h tall and centred at h/2. The flag frame b sits 0.9 below the top with a random
    /// yaw.
    /// </summary>
    static void banniere(float x, float z, float h, v3 fond, v3 motif)
    {
        pt(2, J.c_cylindre(0.05f, 0.07f, h, 6, true), P(x, z, h / 2), J.V3(0, 0, 0), BOIS_SOMBRE);
        UnityEngine.Matrix4x4 b = J.m4_trs(P(x, z, h - 0.9f), J.V3(0, rr() * J.TAU, 0), J.V3(1, 1, 1));
        // Composing b with a 0.6 x-offset moves the cloth to one side of the pole in the flag's
        // own frame, so the offset turns with the yaw.
        C_monde.decor_poser(3, J.c_boite(J.V3(1.1f, 1.5f, 0.04f)), J.m4_mul(b, J.m4_translation(J.V3(0.6f, 0, 0))), fond);
        // The emblem uses the same frame, lifted 0.1, so it stays on the cloth whatever yaw was
        // drawn.
        C_monde.decor_poser(0, J.c_ellipsoide(0.3f, 0.36f, 0.03f, 12), J.m4_mul(b, J.m4_translation(J.V3(0.6f, 0.1f, 0))), motif);
        J.obstacle(x, z, 0.15f, h, C_monde.hauteur(x, z));
    }
    /// <summary>
    /// Stakes stand along an arc of radius r from angle a0 to a1. A step of 0.9/r radians gives an
    /// arc spacing of about 0.9 units at any radius. For example, r = 18 over 0.4 to 2.6 gives a
    /// step of 0.05 and about 44 stakes.
    /// </summary>
    static void palissade(float cx, float cz, float r, float a0, float a1, float h)
    {
        for (float a = a0; a < a1; a += 0.9f / r)
        {
            float x = cx + J.cosf_(a) * r, z = cz + J.sinf_(a) * r, ht = h * rre(0.85f, 1.10f);
            // Each stake's height varies from 0.85h to 1.10h. Its yaw is rr() in [0,1) radians,
            // and its tilts stay within ±0.05.
            pt(2, J.PROFIL(6, 2, new float[][] { J.K(0.0f, 0.13f, 0.13f, 0.13f), J.K(ht - 0.35f, 0.12f, 0.12f, 0.12f), J.K(ht, 0.01f, 0.01f, 0.01f) }), P(x, z, -0.2f), J.V3(rre(-0.05f, 0.05f), rr(), rre(-0.05f, 0.05f)), BOIS_SOMBRE);
            J.obstacle(x, z, 0.3f, ht, C_monde.hauteur(x, z));
        }
    }
    static void mare(float x, float z, float r) { if (nb_mares < MAX_MARES) mares[nb_mares++] = new Mare(P(x, z, 0.04f), r); }
    /// <summary>
    /// The wall cylinder is 2.2 tall and centred at b+1.0, so it spans b-0.1 to b+2.1. The thatch
    /// starts at b+2.05, just below the wall top.
    /// </summary>
    static void hutte(float x, float z, float r, float rot)
    {
        float b = C_monde.hauteur(x, z);
        pt(4, J.c_cylindre(r, r, 2.2f, 14, false), J.V3(x, b + 1.0f, z), J.V3(0, rot, 0), J.RVB(0.62f, 0.56f, 0.46f));
        pt(3, J.PROFIL(14, 3, new float[][] { J.K(0.0f, r + 0.4f, r + 0.4f, r + 0.4f), J.K(0.9f, r * 0.55f, r * 0.55f, r * 0.55f), J.K(1.8f, 0.05f, 0.05f, 0.05f) }), J.V3(x, b + 2.05f, z), J.V3(0, rot, 0), CHAUME);
        // The door goes on the wall along (sin rot, cos rot), the same convention as the
        // atan2(dx,dz) yaw in ponton. The extra 0.01 keeps it just outside the wall surface
        // instead of flush with it.
        pt(7, J.c_boite(J.V3(0.9f, 1.7f, 0.05f)), J.V3(x + J.sinf_(rot) * (r + 0.01f), b + 0.85f, z + J.cosf_(rot) * (r + 0.01f)), J.V3(0, rot, 0), J.RVB(1, 1, 1));
        J.obstacle(x, z, r + 0.2f, 3.5f, b);
    }
    /// <summary>
    /// The deck runs from (x0,z0) to (x1,z1) at a fixed height y, with a yaw of 0 facing +z.
    /// Callers pass distinct endpoints, because the length n divides the post spacing.
    /// </summary>
    static void ponton(float x0, float z0, float x1, float z1, float y)
    {
        float dx = x1 - x0, dz = z1 - z0, n = J.sqrtf_(dx * dx + dz * dz), yaw = J.atan2f_(dx, dz);
        // One plank per 0.35 units, each centred in its slot at (i+0.5)/pl. For example,
        // lac_brume's first jetty has dx = -18 and dz = -2, so n ≈ 18.11 and 51 planks.
        int pl = (int)(n / 0.35f);
        for (int i = 0; i < pl; i++) { float t = (i + 0.5f) / pl, x = x0 + dx * t, z = z0 + dz * t; pt(2, J.c_boite(J.V3(1.6f, 0.06f, 0.30f)), J.V3(x, y + rre(-0.02f, 0.02f), z), J.V3(0, yaw + rre(-0.03f, 0.03f), 0), J.lerp3(BOIS_GRIS, BOIS, rr() * 0.5f)); }
        // A pair of posts every 2.2 units, set ±0.75 along (cos yaw, -sin yaw), which is
        // perpendicular to the deck direction. Each post reaches from its own terrain height hh to
        // y+0.6 and is centred halfway, so it matches uneven ground.
        for (int i = 0; i <= (int)(n / 2.2f); i++) { float t = i * 2.2f / n, x = x0 + dx * t, z = z0 + dz * t; for (int c = -1; c <= 1; c += 2) { float xx = x + J.cosf_(yaw) * 0.75f * c, zz = z - J.sinf_(yaw) * 0.75f * c, hh = C_monde.hauteur(xx, zz); pt(2, J.c_cylindre(0.08f, 0.09f, y - hh + 0.6f, 6, true), J.V3(xx, (y + hh + 0.6f) / 2, zz), J.V3(0, 0, 0), BOIS_SOMBRE); J.obstacle(xx, zz, 0.35f, 2, hh); } }
    }
    static void barque(float x, float z, float rot, float y)
    {
        // A hull profile along its axis with a wider cross-section in x than y. It is rotated
        // HALF_PI about x so it lies flat at the given water height y, not on the terrain.
        pt(2, J.PROFIL(10, 2, new float[][] { J.K(-1.8f, 0.05f, 0.05f, 0.05f), J.K(-1.2f, 0.50f, 0.32f, 0.50f), J.K(1.0f, 0.55f, 0.35f, 0.55f), J.K(1.8f, 0.05f, 0.05f, 0.05f) }), J.V3(x, y, z), J.V3(J.HALF_PI, rot, 0), BOIS_SOMBRE);
        // The collider base is one unit below the hull, so it still blocks when the terrain is
        // lower than y.
        J.obstacle(x, z, 1.1f, 1, y - 1);
    }
    /// <summary>
    /// The trunk tapers over 2.3e. Canopy ellipsoid 0 sits on the axis at 3e. The other four sit
    /// 0.9e out at 2.5e, spaced 1.26 rad apart, which is about a fifth of a turn.
    /// </summary>
    static void pommier(float x, float z, float e)
    {
        float b = C_monde.hauteur(x, z), yaw = rr() * J.TAU;
        pt(2, J.PROFIL(8, 3, new float[][] { J.K(0.0f, 0.22f * e, 0.22f * e, 0.22f * e), J.K(1.4f * e, 0.15f * e, 0.15f * e, 0.15f * e), J.K(2.3f * e, 0.1f * e, 0.1f * e, 0.1f * e) }), J.V3(x, b - 0.05f, z), J.V3(0.08f, yaw, 0.05f), J.RVB(0.36f, 0.28f, 0.20f));
        for (int i = 0; i < 5; i++)
        {
            float a = yaw + i * 1.26f, of = (i != 0) ? 0.9f * e : 0; float yy = b + ((i != 0) ? 2.5f : 3) * e;
            pt(9, J.c_ellipsoide(1.2f * e, 0.9f * e, 1.2f * e, 10), J.V3(x + J.cosf_(a) * of, yy, z + J.sinf_(a) * of), J.V3(0, a, 0), J.RVB(0.30f, 0.45f, 0.20f));
        }
        // Fourteen small lot-6 ellipsoids are scattered 0.6e to 1.6e out and 1.9e to 3.4e high,
        // within the canopy.
        for (int i = 0; i < 14; i++)
        {
            float a = rr() * J.TAU, d = rre(0.6f, 1.6f) * e;
            pt(6, J.c_ellipsoide(0.09f, 0.10f, 0.09f, 8), J.V3(x + J.cosf_(a) * d, b + rre(1.9f, 3.4f) * e, z + J.sinf_(a) * d), J.V3(0, 0, 0), J.RVB(1, 1, 1));
        }
        J.obstacle(x, z, 0.4f * e, 4 * e, b);
    }
    /// <summary>
    /// A broken column has its shaft height cut to 35–80% before anything is placed, and loses its
    /// capital. The collider height follows the shortened h.
    /// </summary>
    static void colonne(float x, float z, float h, v3 c, bool brisee)
    {
        float b = C_monde.hauteur(x, z);
        if (brisee) h *= rre(0.35f, 0.8f);
        pt(11, J.c_boite(J.V3(0.9f, 0.35f, 0.9f)), J.V3(x, b + 0.12f, z), J.V3(0, 0, 0), c);
        pt(11, J.c_cylindre(0.3f, 0.34f, h, 12, true), J.V3(x, b + h / 2 + 0.2f, z), J.V3(rre(-0.02f, 0.02f), 0, rre(-0.02f, 0.02f)), c);
        if (!brisee) pt(11, J.c_boite(J.V3(0.8f, 0.3f, 0.8f)), J.V3(x, b + h + 0.32f, z), J.V3(0, 0, 0), c);
        J.obstacle(x, z, 0.45f, h + 0.4f, b);
    }
    /// <summary>
    /// The wall is cut into segments of about 1.2 units, with at least one even for a very short
    /// wall.
    /// </summary>
    static void mur_ruine(float x0, float z0, float x1, float z1, float h, float ep, v3 c)
    {
        float dx = x1 - x0, dz = z1 - z0, n = J.sqrtf_(dx * dx + dz * dz), yaw = J.atan2f_(dx, dz);
        int seg = J.MAX(1, (int)(n / 1.2f));
        for (int i = 0; i < seg; i++)
        {
            // hh varies between about 0.32h and 1.05h. The sine of the segment index and its x
            // gives a jagged outline that repeats for the same position.
            float t = (i + 0.5f) / seg, x = x0 + dx * t, z = z0 + dz * t, hh = h * (0.4f + 0.6f * J.absf(J.sinf_(i * 1.7f + x))) * rre(0.8f, 1.05f), b = C_monde.hauteur(x, z);
            // The box is hh+0.6 tall and centred at b+hh/2-0.3, so 0.6 is buried and the top is at
            // b+hh. Its length n/seg+0.02 overlaps neighbouring segments slightly. The colour
            // drifts up to 30% toward granite.
            pt(11, J.c_boite(J.V3(ep, hh + 0.6f, n / seg + 0.02f)), J.V3(x, b + hh / 2 - 0.3f, z), J.V3(0, yaw, 0), J.lerp3(c, GRANIT, rr() * 0.30f));
            // The collider uses the larger of thickness and segment length. For example, the
            // abbey's 26-unit side walls get 21 segments of about 1.24, giving a radius of about
            // 0.74.
            J.obstacle(x, z, J.maxf(ep, n / seg) * 0.6f, hh, b);
        }
    }

    /// <summary>
    /// All pieces are placed from the anchor (X,Z). The wheel hub and the pond are recorded for
    /// animation, not placed as static decor.
    /// </summary>
    static void moulin()
    {
        float X = 470, Z = -540; C_ville.ville_maison(X + 8, Z + 6, 0, -1, 9, 7, 2, 0x128b);
        pos_roue = P(X + 13.4f, Z + 6, 2.3f); rot_roue = 0;
        // A static axle block marks the hub. The spinning wheel itself is drawn each frame by
        // regions_dessiner at the same pos_roue.
        pt(2, J.c_boite(J.V3(3.2f, 0.3f, 0.3f)), pos_roue, J.V3(0, 0, 0), BOIS_SOMBRE);
        mare(X + 16, Z + 9, 6);
        for (int i = 0; i < 4; i++) sac_grain(X + 2 + i * 0.7f, Z + 2.2f + (i & 1) * 0.5f);
        caisse(X + 1, Z + 10, 0.9f); caisse(X + 2.2f, Z + 10.6f, 0.7f);
        pt(2, J.c_boite(J.V3(1.6f, 0.5f, 2.8f)), P(X - 4, Z - 4, 0.5f), J.V3(0.6f, 0.4f, 0.3f), BOIS);
        pt(2, J.c_cylindre(0.55f, 0.55f, 0.1f, 12, true), P(X - 3, Z - 6, 0.5f), J.V3(J.HALF_PI, 0.3f, 0), BOIS_SOMBRE);
        J.obstacle(X - 4, Z - 4, 1.4f, 1.2f, C_monde.hauteur(X - 4, Z - 4));

        // A workers' camp 50 units south of the mill: five tents on a radius of 11, a central
        // fire, scattered crates, and a fence arc from 0.4 to 2.6 rad that leaves the rest of the
        // circle open.
        float cx = X + 30, cz = Z - 50;
        for (int i = 0; i < 5; i++)
        {
            float a = i * J.TAU / 5 + 0.3f;
            tente(cx + J.cosf_(a) * 11, cz + J.sinf_(a) * 11, (i & 1) != 0 ? J.RVB(0.42f, 0.30f, 0.20f) : J.RVB(0.50f, 0.38f, 0.26f), rre(0.85f, 1.05f));
        }
        feu(cx, cz);
        for (int i = 0; i < 4; i++) caisse(cx + rre(-6, 6), cz + rre(-6, 6), rre(0.6f, 0.9f));
        palissade(cx, cz, 18, 0.4f, 2.6f, 2.4f);
        // Three drying frames, each two poles with a thin board between them, in a row 6 units
        // north of the fire.
        for (int i = 0; i < 3; i++)
        {
            float x = cx - 8 + i * 2.2f, z = cz + 6;
            for (int s = -1; s <= 1; s += 2) pt(2, J.c_cylindre(0.05f, 0.05f, 2.0f, 6, true), P(x + s * 0.8f, z, 1.0f), J.V3(0, 0, 0), BOIS_SOMBRE);
            pt(0, J.c_boite(J.V3(1.4f, 1.3f, 0.04f)), P(x, z, 1.2f), J.V3(0, 0.2f, 0), J.RVB(0.55f, 0.40f, 0.28f));
            J.obstacle(x, z, 0.9f, 2, C_monde.hauteur(x, z));
        }
    }
    /// <summary>
    /// The quarry is built from (X,Z): a rock face, loose blocks, a winch, and a camp 50 units
    /// south.
    /// </summary>
    static void carriere()
    {
        float X = -480, Z = -540;
        for (int i = 0; i < 14; i++)
        {
            // Angles start at 0.471 and step 0.13, so the 14 rocks cover about 0.47 to 2.16 rad on
            // a radius of 26. Limestone and granite alternate.
            float a = 0.47123894f + i * 0.13f;
            rocher(X - 30 + J.cosf_(a) * 26, Z - 40 + J.sinf_(a) * 26, rre(1.8f, 2.8f), rre(2.2f, 3.6f), ((i & 1) != 0) ? CALCAIRE : GRANIT);
        }
        for (int i = 0; i < 8; i++)
        {
            float x = X - 20 + rre(-10, 10), z = Z - 30 + rre(-8, 8), b = C_monde.hauteur(x, z);
            pt(11, J.c_boite(J.V3(rre(1, 1.6f), rre(0.7f, 1.0f), rre(1, 1.8f))), J.V3(x, b + 0.45f, z), J.V3(0, rr() * J.TAU, 0), CALCAIRE);
            J.obstacle(x, z, 0.9f, 1, b);
        }
        // Two posts leaning ±0.25 rad hold a horizontal drum turned HALF_PI about z. One collider
        // covers the whole winch.
        float x0 = X - 8, z0 = Z - 22, b0 = C_monde.hauteur(x0, z0);
        for (int s = -1; s <= 1; s += 2) pt(2, J.c_cylindre(0.10f, 0.12f, 4.2f, 6, true), J.V3(x0 + s * 1.2f, b0 + 2, z0), J.V3(0, 0, s * 0.25f), BOIS);
        pt(2, J.c_cylindre(0.25f, 0.25f, 2.6f, 10, true), J.V3(x0, b0 + 3.4f, z0), J.V3(0, 0, J.HALF_PI), BOIS_SOMBRE);
        J.obstacle(x0, z0, 1.4f, 4, b0);

        float cx = X - 30, cz = Z - 50;
        for (int i = 0; i < 6; i++) { float a = i * J.TAU / 6; tente(cx + J.cosf_(a) * 10, cz + J.sinf_(a) * 10, (i & 1) != 0 ? J.RVB(0.50f, 0.45f, 0.38f) : J.RVB(0.38f, 0.42f, 0.50f), rre(0.9f, 1.15f)); }
        feu(cx, cz);
        banniere(cx + 3, cz + 2, 5.5f, J.RVB(0.22f, 0.30f, 0.55f), J.RVB(0.92f, 0.92f, 0.90f));
        banniere(cx - 4, cz - 3, 5.5f, J.RVB(0.22f, 0.30f, 0.55f), J.RVB(0.92f, 0.92f, 0.90f));
        for (int i = 0; i < 5; i++) caisse(cx + rre(-6, 6), cz + rre(-6, 6), rre(0.6f, 0.9f));
        // Tool rack: a bar 1.2 high with four lot-5 handles leaning against it, all sharing the
        // 0.5 yaw.
        float tx = cx + 6, tz = cz - 4, th = C_monde.hauteur(tx, tz);
        pt(2, J.c_boite(J.V3(2.2f, 0.1f, 0.1f)), J.V3(tx, th + 1.2f, tz), J.V3(0, 0.5f, 0), BOIS);
        for (int i = 0; i < 4; i++) pt(5, J.c_boite(J.V3(0.05f, 1.1f, 0.05f)), J.V3(tx - 0.8f + i * 0.5f, th + 0.6f, tz), J.V3(0, 0.5f, 0.15f), J.RVB(0.40f, 0.32f, 0.22f));
        J.obstacle(tx, tz, 1.1f, 1.3f, th);
    }
    static void abbaye()
    {
        // The nave is a W by L rectangle centred at (cx,cz), with its length along z.
        float X = 380, Z = -740, L = 26, W = 11;
        float cx = X + 20, cz = Z - 30;
        mur_ruine(cx - W / 2, cz + L / 2, cx - W / 2, cz - L / 2, 6.5f, 0.9f, CALCAIRE);
        mur_ruine(cx + W / 2, cz + L / 2, cx + W / 2, cz - L / 2, 6.5f, 0.9f, CALCAIRE);
        mur_ruine(cx - W / 2, cz - L / 2, cx + W / 2, cz - L / 2, 8, 0.9f, CALCAIRE);
        // The front (+z) wall is built in two runs that stop at cx±1.6, leaving a 3.2-wide
        // doorway. The block at 6.2 spans it as a lintel.
        mur_ruine(cx - W / 2, cz + L / 2, cx - 1.6f, cz + L / 2, 9, 0.9f, CALCAIRE);
        mur_ruine(cx + 1.6f, cz + L / 2, cx + W / 2, cz + L / 2, 9, 0.9f, CALCAIRE);
        pt(11, J.c_boite(J.V3(4.2f, 1.2f, 1.0f)), P(cx, cz + L / 2, 6.2f), J.V3(0, 0, 0), CALCAIRE);
        for (int i = 0; i < 5; i++)
        {
            // Left columns are broken at odd i and right ones at even i, so each facing pair has
            // exactly one broken column.
            colonne(cx - 2.6f, cz + L / 2 - 4 - i * 4.2f, 6, CALCAIRE, (i % 2) != 0);
            colonne(cx + 2.6f, cz + L / 2 - 4 - i * 4.2f, 6, CALCAIRE, ((i + 1) % 2) != 0);
        }
        // The altar stands 3 units inside the back wall, with a violet glow 1.5 above it.
        float ax = cx, az = cz - L / 2 + 3, ah = C_monde.hauteur(ax, az);
        pt(11, J.c_boite(J.V3(2.4f, 1.0f, 1.2f)), J.V3(ax, ah + 0.4f, az), J.V3(0.05f, 0.1f, 0.12f), MARBRE);
        J.obstacle(ax, az, 1.2f, 1.1f, ah);
        lueur(J.V3(ax, ah + 1.5f, az), J.RVB(0.6f, 0.3f, 0.9f), 9, 1.2f);
        float tx = cx + W / 2 + 4, tz = cz + L / 2 - 3, th = C_monde.hauteur(tx, tz);
        pt(11, J.c_boite(J.V3(4, 7, 4)), J.V3(tx, th + 3.2f, tz), J.V3(0, 0.05f, 0.06f), CALCAIRE);
        J.obstacle(tx, tz, 2.6f, 7, th);
        for (int i = 0; i < 6; i++) rocher(tx + rre(-5, 5), tz + rre(-5, 5), rre(0.5f, 1), rre(0.4f, 0.8f), CALCAIRE);

        // cimetière
        for (int i = 0; i < 14; i++)
        {
            // Candidate graves within 4 of (X,Z) are skipped, so there can be fewer than 14. A
            // skipped grave still uses two rr draws but not its rotation draws, which changes the
            // sequence for all later placements.
            float x = X + rre(-14, 6), z = Z + rre(-6, 10), b = C_monde.hauteur(x, z);
            if (J.dist2d(x, z, X, Z) < 4) continue;
            pt(9, J.c_boite(J.V3(0.6f, 0.9f, 0.14f)), J.V3(x, b + 0.35f, z), J.V3(rre(-0.2f, 0.2f), rre(-0.3f, 0.3f), rre(-0.15f, 0.15f)), CALCAIRE);
            pt(9, J.c_boite(J.V3(0.15f, 0.6f, 0.1f)), J.V3(x, b + 0.95f, z), J.V3(0, 0, 0), CALCAIRE);
        }
    }
    static void tourbiere()
    {
        float X = -470, Z = -1100;
        // Four ponds, all registered for animated water.
        mare(X + 18, Z + 14, 7); mare(X - 22, Z + 6, 5); mare(X + 6, Z - 24, 6); mare(X - 14, Z - 18, 4);
        for (int i = 0; i < 16; i++)
        {
            // Dead trees are placed in a ring 14 to 40 from the centre, leaving the camp area
            // clear.
            float a = rr() * J.TAU, d = rre(14, 40);
            arbre_mort(X + J.cosf_(a) * d, Z + J.sinf_(a) * d, rre(0.9f, 1.3f));
        }
        float cx = X, cz = Z;
        for (int i = 0; i < 4; i++) { float a = i * J.TAU / 4 + 0.6f; tente(cx + J.cosf_(a) * 8, cz + J.sinf_(a) * 8, (i & 1) != 0 ? J.RVB(0.20f, 0.18f, 0.22f) : VIOLET, 1.0f); }
        feu(cx, cz);
        banniere(cx + 2.5f, cz - 3, 5.5f, VIOLET, J.RVB(0.05f, 0.05f, 0.06f));
        // A standing stone 30 units east carries a lot-12 plaque on its face, offset 0.29 forward
        // and turned with the same 0.4 yaw.
        float mx = cx + 30, mz = cz + 4, mh = C_monde.hauteur(mx, mz);
        pt(1, J.c_boite(J.V3(0.9f, 3.2f, 0.6f)), J.V3(mx, mh + 1.4f, mz), J.V3(0.04f, 0.4f, 0.03f), GRANIT);
        J.obstacle(mx, mz, 0.6f, 3, mh);
        pt(12, J.c_boite(J.V3(0.5f, 0.5f, 0.02f)), J.V3(mx + 0.12f, mh + 2.2f, mz + 0.29f), J.V3(0, 0.4f, 0), J.RVB(1, 1, 1));
    }
    static void carrefour_bedoier()
    {
        // A post and crossbar at the crossroads. The fire is placed by absolute coordinates, which
        // are (X+4, Z+6).
        float X = -14, Z = -794, h = C_monde.hauteur(X, Z);
        pt(2, J.c_boite(J.V3(0.25f, 3.2f, 0.25f)), J.V3(X, h + 1.5f, Z), J.V3(0, 0.3f, 0), BOIS_SOMBRE);
        pt(2, J.c_boite(J.V3(1.4f, 0.22f, 0.22f)), J.V3(X, h + 2.4f, Z), J.V3(0, 0.3f, 0), BOIS_SOMBRE);
        J.obstacle(X, Z, 0.3f, 3, h);
        feu(-10, -788);
    }
    static void bac()
    {
        float X = -300, Z = -1470; hutte(X + 9, Z + 4, 2.2f, -J.HALF_PI);
        // The jetty runs 20 units along -z at height 0.05, and the boat is moored near its far
        // end.
        ponton(X - 4, Z - 2, X - 4, Z - 22, 0.05f);
        barque(X - 6, Z - 20, 0.1f, -0.2f);
        // Two lantern posts 3.2 apart. Each has a lot-6 lantern at the top and a warm glow.
        for (int i = 0; i < 2; i++)
        {
            float x = X - 5.6f + i * 3.2f, z = Z - 3, b = C_monde.hauteur(x, z);
            pt(2, J.c_cylindre(0.05f, 0.06f, 3, 6, true), J.V3(x, b + 1.5f, z), J.V3(0, 0, 0), BOIS_SOMBRE);
            pt(6, J.c_boite(J.V3(0.22f, 0.3f, 0.22f)), J.V3(x, b + 3.05f, z), J.V3(0, 0, 0), J.RVB(1, 1, 1));
            lueur(J.V3(x, b + 3, z), J.RVB(1, 0.75f, 0.35f), 7, 1.1f);
            J.obstacle(x, z, 0.2f, 3, b);
        }
        for (int i = 0; i < 4; i++) caisse(X + 5 + rre(-2, 2), Z - 2 + rre(-2, 2), rre(0.5f, 0.8f));
    }
    static void ruines_noyees()
    {
        float X = -70, Z = -1540;
        mur_ruine(X - 14, Z + 8, X - 4, Z + 12, 2.6f, 0.7f, GRANIT);
        mur_ruine(X + 6, Z - 10, X + 16, Z - 4, 2.2f, 0.7f, GRANIT);
        mur_ruine(X - 8, Z - 16, X - 18, Z - 8, 1.8f, 0.7f, GRANIT);
        for (int i = 0; i < 3; i++)
        {
            float x = X + rre(-20, 20), z = Z + rre(-20, 20), b = C_monde.hauteur(x, z);
            // The same hull profile as barque, but rotated -HALF_PI and set 0.2 above the terrain,
            // so these boats lie capsized on the ground.
            pt(2, J.PROFIL(10, 2, new float[][] { J.K(-1.8f, 0.05f, 0.05f, 0.05f), J.K(-1.2f, 0.50f, 0.32f, 0.50f), J.K(1.0f, 0.55f, 0.35f, 0.55f), J.K(1.8f, 0.05f, 0.05f, 0.05f) }), J.V3(x, b + 0.2f, z), J.V3(-J.HALF_PI, rr() * J.TAU, 0), BOIS_GRIS);
            J.obstacle(x, z, 1.1f, 1, b);
        }
        for (int i = 0; i < 10; i++)
        {
            float a = rr() * J.TAU, d = rre(10, 34);
            arbre_mort(X + J.cosf_(a) * d, Z + J.sinf_(a) * d, rre(0.8f, 1.2f));
        }
        // Up to six wisp anchors at 1.2 above the terrain, one every sixth of a turn. The
        // nb_follets guard keeps the total within the array's 10 slots.
        for (int i = 0; i < 6 && nb_follets < 10; i++)
        {
            float a = i * J.TAU / 6, d = rre(8, 24);
            feux_follets[nb_follets++] = P(X + J.cosf_(a) * d, Z + J.sinf_(a) * d, 1.2f);
        }
    }
    static void lac_brume()
    {
        float X = 430, Z = -1530;
        // Huts come from lac_brume_H, offset from (X,Z) with the stored yaw. Only the radius is
        // random.
        for (int i = 0; i < 6; i++) hutte(X + lac_brume_H[i, 0], Z + lac_brume_H[i, 1], rre(2.0f, 2.6f), lac_brume_H[i, 2]);
        ponton(X - 6, Z + 4, X - 24, Z + 2, 0.07f);
        ponton(X - 4, Z - 14, X - 20, Z - 22, 0.07f);
        barque(X - 22, Z + 6, 1.4f, -0.2f);
        barque(X - 26, Z - 16, 2.2f, -0.2f);
        // Three net frames of two poles with a thin panel, in a row 4 units north of the centre.
        for (int i = 0; i < 3; i++)
        {
            float x = X + 2 + i * 3, z = Z + 4;
            for (int s = -1; s <= 1; s += 2) pt(2, J.c_cylindre(0.05f, 0.05f, 2.4f, 6, true), P(x + s * 1.1f, z, 1.2f), J.V3(0, 0, 0), BOIS_GRIS);
            pt(3, J.c_boite(J.V3(2.1f, 1.5f, 0.02f)), P(x, z, 1.3f), J.V3(0, 0.3f, 0), J.RVB(0.6f, 0.58f, 0.5f));
            J.obstacle(x, z, 1.2f, 2.4f, C_monde.hauteur(x, z));
        }
        float cx = X + 4, cz = Z - 4;
        feu(cx, cz);
        for (int i = 0; i < 3; i++) caisse(cx + 4 + rre(-2, 2), cz + 6 + rre(-2, 2), rre(0.5f, 0.75f));
    }
    static void tor()
    {
        float X = 40, Z = -1720;
        // The tower is a square with half-side 3.2 and height 13. The wall slabs are 0.8 thick and
        // extend 0.5 below the terrain.
        float b = C_monde.hauteur(X, Z), demi_cote = 3.2f, H = 13;
        for (int i = 0; i < 4; i++)
        {
            // Face i sits at (sin ang, cos ang)·demi_cote, so i = 0 is the +z face. That is the
            // face replaced by the doorway below.
            float ang = i * J.PI / 2, cs = J.sinf_(ang), cc = J.cosf_(ang);
            if (i == 0)
            {
                // face sud percée : deux piliers + linteau
                pt(11, J.c_boite(J.V3(1.6f, H, 0.8f)), J.V3(X - 2.4f, b + H / 2 - 0.5f, Z + demi_cote), J.V3(0, 0, 0), CALCAIRE);
                pt(11, J.c_boite(J.V3(1.6f, H, 0.8f)), J.V3(X + 2.4f, b + H / 2 - 0.5f, Z + demi_cote), J.V3(0, 0, 0), CALCAIRE);
                // The two piers are 1.6 wide at ±2.4, leaving a 3.2 gap. The lintel above runs
                // from b+4.1 to the top, so the opening is about 4.1 high.
                pt(11, J.c_boite(J.V3(3.4f, H - 4.6f, 0.8f)), J.V3(X, b + 4.6f + (H - 4.6f) / 2 - 0.5f, Z + demi_cote), J.V3(0, 0, 0), CALCAIRE);
                continue;
            }
            pt(11, J.c_boite(J.V3(2 * demi_cote + 0.8f, H, 0.8f)), J.V3(X + cs * demi_cote, b + H / 2 - 0.5f, Z + cc * demi_cote), J.V3(0, ang, 0), CALCAIRE);
        }
        // Colliders go on the four corners at 1.2·demi_cote (about 3.84 out), three along the -z
        // wall and one on each side wall. None sits mid +z face, so the doorway stays walkable.
        for (int i = 0; i < 4; i++) { float a = i * J.PI / 2 + 0.7853982f; J.obstacle(X + J.sinf_(a) * demi_cote * 1.2f, Z + J.cosf_(a) * demi_cote * 1.2f, 1.2f, H, b); }
        for (int i = 0; i < 3; i++) J.obstacle(X + (i - 1) * 2.4f, Z - demi_cote, 1, H, b);
        for (int s = -1; s <= 1; s += 2) J.obstacle(X + s * demi_cote, Z, 1, H, b);
        // A flat lot-8 disc inside the tower, lit by a pale glow 2.5 above the floor.
        pt(8, J.c_cylindre(0.6f, 0.6f, 0.02f, 16, true), J.V3(X, b + 0.06f, Z), J.V3(0, 0, 0), J.RVB(1, 1, 1));
        lueur(J.V3(X, b + 2.5f, Z), J.RVB(0.85f, 0.95f, 1), 10, 1.6f);

        // A hermit's corner 68 units north of the tower: a hut facing π, a blossoming tree (white
        // lot-0 clumps around a tapered trunk), and a fire.
        float hx = X + 6, hz = Z + 68;
        hutte(hx + 4, hz + 2, 2, J.PI);
        float ex = hx - 4, ez = hz, eh = C_monde.hauteur(ex, ez);
        pt(2, J.PROFIL(8, 3, new float[][] { J.K(0.0f, 0.18f, 0.18f, 0.18f), J.K(1.2f, 0.12f, 0.12f, 0.12f), J.K(2.2f, 0.06f, 0.06f, 0.06f) }), J.V3(ex, eh, ez), J.V3(0.15f, 0, 0.1f), J.RVB(0.34f, 0.28f, 0.22f));
        for (int i = 0; i < 6; i++) pt(0, J.c_ellipsoide(0.7f, 0.5f, 0.7f, 8), J.V3(ex + rre(-0.8f, 0.8f), eh + rre(1.8f, 2.6f), ez + rre(-0.8f, 0.8f)), J.V3(0, 0, 0), J.RVB(0.92f, 0.90f, 0.88f));
        J.obstacle(ex, ez, 0.4f, 3, eh);
        feu(hx + 1, hz - 3);
    }
    static void jardins()
    {
        float X = -470, Z = -1790;
        for (int i = 0; i < 16; i++)
        {
            float a = i * J.TAU / 16;
            // Sixteen marble columns on a radius of 16. Columns with i % 3 == 1 (i = 1, 4, 7, 10,
            // 13) are broken.
            colonne(X + J.cosf_(a) * 16, Z + J.sinf_(a) * 16, 5.5f, MARBRE, (i % 3) == 1);
        }
        float b = C_monde.hauteur(X, Z);
        pt(11, J.c_cylindre(2.2f, 2.5f, 0.9f, 16, true), J.V3(X, b + 0.3f, Z), J.V3(0, 0, 0), MARBRE);
        // The basin surface is a lot-12 disc just under the rim at b+0.76, with a violet glow
        // above it.
        pt(12, J.c_cylindre(1.9f, 1.9f, 0.02f, 16, true), J.V3(X, b + 0.76f, Z), J.V3(0, 0, 0), J.RVB(1, 1, 1));
        J.obstacle(X, Z, 2.5f, 1, b);
        lueur(J.V3(X, b + 1.6f, Z), J.RVB(0.75f, 0.35f, 1), 12, 1.8f);
        for (int i = 0; i < 18; i++)
        {
            float a = rr() * J.TAU, d = rre(22, 58), x = X + J.cosf_(a) * d, z = Z + J.sinf_(a) * d;
            // A tree whose spot has terrain below -0.15 is skipped, so fewer than 18 may appear.
            // Its angle and distance draws are still consumed.
            if (C_monde.hauteur(x, z) < -0.15f) continue;
            pommier(x, z, rre(0.9f, 1.2f));
        }
        for (int i = 0; i < 6; i++)
        {
            float a = i * J.TAU / 6 + 0.25f;
            float x = X + J.cosf_(a) * 30, z = Z + J.sinf_(a) * 30, y = C_monde.hauteur(x, z);
            pt(1, J.c_boite(J.V3(0.8f, 2.6f, 0.5f)), J.V3(x, y + 1.1f, z), J.V3(0.03f, a, 0.02f), GRANIT);
            // Each stone's lot-12 plaque is pushed 0.26 outward along the radius and turned
            // HALF_PI, so it lies on the outward face.
            pt(12, J.c_boite(J.V3(0.4f, 1.6f, 0.02f)), J.V3(x + J.cosf_(a) * 0.26f, y + 1.3f, z + J.sinf_(a) * 0.26f), J.V3(0, a + J.HALF_PI, 0), J.RVB(1, 1, 1));
            J.obstacle(x, z, 0.6f, 2.6f, y);
        }
        float kx = X - 14, kz = Z - 26;
        for (int i = 0; i < 4; i++) colonne(kx + ((i & 1) != 0 ? 3 : -3), kz + ((i & 2) != 0 ? 3 : -3), 4.5f, MARBRE, false);
        float ky = C_monde.hauteur(kx, kz);
        // The kiosk roof is a four-sided profile rotated π/4, so its edges line up with the square
        // of columns at ±3.
        pt(10, J.PROFIL(4, 2, new float[][] { J.K(0.0f, 4.6f, 4.6f, 4.6f), J.K(2.2f, 0.1f, 0.1f, 0.1f) }), J.V3(kx, ky + 5.1f, kz), J.V3(0, 0.7853982f, 0), J.RVB(0.42f, 0.25f, 0.55f));
        tente(X + 74, Z + 46, J.RVB(0.85f, 0.85f, 0.88f), 1.1f);
        banniere(X + 70, Z + 40, 5, J.RVB(0.88f, 0.88f, 0.90f), J.RVB(0.70f, 0.08f, 0.06f));
        feu(X + 66, Z + 46);
    }
    static void ile_sanctuaire()
    {
        float X = 0, Z = -1930;
        float b = C_monde.hauteur(X, Z);
        // A causeway of slabs every 1.3 units from Z+18 to Z+80, about 48 slabs. The height is
        // clamped to at least -0.3, so slabs over low ground stay near the surface instead of
        // following it down.
        for (float z = Z + 18; z < Z + 80; z += 1.3f)
        {
            float y = J.maxf(C_monde.hauteur(X, z), -0.3f);
            pt(11, J.c_boite(J.V3(4.6f, 0.30f, 1.2f)), J.V3(X + rre(-0.1f, 0.1f), y, z), J.V3(0, rre(-0.04f, 0.04f), 0), J.lerp3(GRANIT, J.RVB(0.35f, 0.45f, 0.42f), rr() * 0.5f));
        }
        for (int i = 0; i < 9; i++)
        {
            float a = i * J.TAU / 9 + 0.15f;
            // i = 0 is at angle 0.15, which points almost exactly +z, toward the causeway.
            // Skipping it leaves the ring open where the causeway arrives.
            if (i == 0) continue; // arrivée dégagée
            float x = X + J.sinf_(a) * 13, z = Z + J.cosf_(a) * 13, y = C_monde.hauteur(x, z);
            pt(9, J.c_boite(J.V3(1.2f, 4.2f, 0.8f)), J.V3(x, y + 1.8f, z), J.V3(0.04f, a, 0.03f), J.RVB(0.42f, 0.52f, 0.48f));
            J.obstacle(x, z, 0.8f, 4, y);
        }
        // le sanctuaire lui-même
        pt(11, J.c_cylindre(4.2f, 4.6f, 0.6f, 20, true), J.V3(X, b + 0.1f, Z), J.V3(0, 0, 0), J.RVB(0.40f, 0.48f, 0.46f));
        for (int i = 0; i < 2; i++) pt(11, J.c_boite(J.V3(0.8f, 4.2f, 0.8f)), J.V3(X + (i != 0 ? 1.9f : -1.9f), b + 2.4f, Z), J.V3(0, 0, 0), J.RVB(0.40f, 0.48f, 0.46f));
        pt(11, J.c_boite(J.V3(4.6f, 0.8f, 0.9f)), J.V3(X, b + 4.6f, Z), J.V3(0, 0, 0), J.RVB(0.40f, 0.48f, 0.46f));
        // The lot-12 strip on the lintel's front face is pushed 0.46 in +z, just past the 0.9-deep
        // lintel.
        pt(12, J.c_boite(J.V3(3.2f, 0.12f, 0.02f)), J.V3(X, b + 4.4f, Z + 0.46f), J.V3(0, 0, 0), J.RVB(1, 1, 1));
        for (int i = 0; i < 2; i++) J.obstacle(X + (i != 0 ? 1.9f : -1.9f), Z, 0.6f, 4.5f, b);
        lueur(J.V3(X, b + 2, Z + 1), J.RVB(0.6f, 0.3f, 1), 9, 1.6f);
    }

    public static void regions_construire()
    {
        // Only the counters are reset. Old array contents are overwritten as builders append, and
        // rng_r continues from its current state.
        nb_feux = nb_lueurs = nb_mares = nb_follets = 0;
        moulin();
        carriere();
        abbaye();
        tourbiere();
        carrefour_bedoier();
        bac();
        ruines_noyees();
        lac_brume();
        tor();
        jardins();
        ile_sanctuaire();
        // The flame is a ten-sided profile 0.7 tall that narrows to a point. regions_dessiner
        // stretches it vertically each frame to make it flicker.
        m_flamme = J.envoyer(J.PROFIL(10, 4, new float[][] { J.K(0.0f, 0.22f, 0.22f, 0.22f), J.K(0.25f, 0.18f, 0.18f, 0.18f), J.K(0.70f, 0.01f, 0.01f, 0.01f) }));
        Materiau fl = J.mat_simple(J.RVB(1, 0.55f, 0.1f)); fl.alpha = 0.85f; fl.sans_eclairage = true; fl.sans_ombre_portee = true; fl.emission = J.RVB(2.4f, 0.55f, 0.02f);
        mt_flamme = J.nouveau_mat(fl);
        // The unit-radius water disc is shared by every pond and scaled by each Mare.r.
        m_eau = J.envoyer(J.c_cylindre(1.0f, 1.0f, 0.02f, 28, true));
        Materiau mte = J.mat_simple(J.RVB(0.08f, 0.12f, 0.10f)); mte.alpha = 0.88f; mte.eau = true; mte.sans_ombre_portee = true;
        mt_eau = J.nouveau_mat(mte);
        m_portail = J.envoyer(J.c_boite(J.V3(3.0f, 3.6f, 0.04f)));
        Materiau pt2 = J.mat_peint(J.RVB(0.5f, 0.3f, 1), 1.2f, 0.6f); pt2.alpha = 0.75f; pt2.sans_eclairage = true; pt2.sans_ombre_portee = true; pt2.emission = J.RVB(0.9f, 0.5f, 1.8f);
        mt_portail = J.nouveau_mat(pt2);
        Construction roue = new Construction();
        // Twelve spokes at radius 2.0 and twelve rim pieces at 2.2, offset 0.7 in x. Both are
        // rotated about x by their angle, so the wheel lies in the YZ plane. Each temporary piece
        // is released right after it is added.
        for (int i = 0; i < 12; i++)
        {
            float a = i * J.TAU / 12;
            Construction rayon = J.c_boite(J.V3(0.12f, 0.9f, 1.4f));
            J.c_ajouter(roue, rayon, J.m4_trs(J.V3(0, J.cosf_(a) * 2.0f, J.sinf_(a) * 2.0f), J.V3(a, 0, 0), J.V3(1, 1, 1)), BOIS);
            J.c_liberer(rayon);
            Construction jante = J.c_boite(J.V3(0.1f, 0.12f, 1.0f));
            J.c_ajouter(roue, jante, J.m4_trs(J.V3(0.7f, J.cosf_(a) * 2.2f, J.sinf_(a) * 2.2f), J.V3(a, 0, 0), J.V3(1, 1, 1)), BOIS_SOMBRE);
            J.c_liberer(jante);
        }
        m_roue = J.envoyer(roue);
        Materiau mr = J.mat_simple(J.RVB(1, 1, 1)); mr.surface = 2; mr.repere_objet = true;
        mt_roue = J.nouveau_mat(mr);

        m_feu_follet = J.envoyer(J.c_ellipsoide(0.12f, 0.12f, 0.12f, 8));
        Materiau mf = J.mat_simple(J.RVB(0.5f, 1, 0.7f)); mf.sans_eclairage = true; mf.sans_ombre_portee = true; mf.emission = J.RVB(1.2f, 3, 1.6f); mf.alpha = 0.85f;
        mt_feu_follet = J.nouveau_mat(mf);
    }

    /// <summary>
    /// Must run after regions_construire. The lights it adds share J.scene.feux with any other
    /// writer, up to 12 in total. Within this method, fires claim slots first, then glows, then
    /// wisps.
    /// </summary>
    public static void regions_dessiner()
    {
        if (m_flamme == null) return;
        float t = (float)J.temps_jeu;
        v3 bl = J.RVB(1, 1, 1);
        v3 cam = J.scene.cam_pos;
        for (int i = 0; i < nb_feux; i++)
        {
            float dd = J.dist2d(cam.x, cam.z, feux[i].x, feux[i].z);
            if (dd > 120) continue;
            // Flames within 120 are drawn with a vertical scale between 0.8 and 1.15. Each fire
            // uses its own frequency (6 + 1.3i) and phase, so neighbouring fires do not flicker in
            // step.
            J.dessiner(m_flamme, mt_flamme, J.m4_trs(feux[i], J.V3(0, 0, 0), J.V3(1, 0.8f + 0.35f * J.absf(J.sinf_(t * (6 + i * 1.3f) + i)), 1)), bl);
            // Only fires within 50 emit light, placed 0.6 above the base with range 12. The orange
            // colour is scaled by 2.0 to 2.8 over time.
            if (dd < 50 && J.scene.nb_feux < 12) { ref Lumiere L = ref J.scene.feux[J.scene.nb_feux++]; L.pos = J.add3(feux[i], J.V3(0, 0.6f, 0)); L.col = J.mul3(J.RVB(1, 0.32f, 0.07f), 2.4f + 0.4f * J.sinf_(t * 11 + i)); L.portee = 12; }
        }
        for (int i = 0; i < nb_lueurs; i++)
        {
            // Glows within 55 are considered. Once the scene holds 12 lights the loop stops, since
            // no later glow could be added.
            if (J.dist2d(cam.x, cam.z, lueurs[i].p.x, lueurs[i].p.z) >= 55) continue;
            if (J.scene.nb_feux >= 12) break;
            // Brightness is force times a factor between 0.8 and 1.0, with a per-glow phase.
            ref Lumiere L = ref J.scene.feux[J.scene.nb_feux++]; L.pos = lueurs[i].p; L.col = J.mul3(lueurs[i].c, lueurs[i].force * (0.9f + 0.1f * J.sinf_(t * 1.7f + i))); L.portee = lueurs[i].portee;
        }
        for (int i = 0; i < nb_mares; i++)
        {
            if (J.dist2d(cam.x, cam.z, mares[i].p.x, mares[i].p.z) >= 200) continue;
            // Ponds are drawn out to 200, farther than any other element here.
            J.dessiner(m_eau, mt_eau, J.m4_trs(mares[i].p, J.V3(0, 0, 0), J.V3(mares[i].r, 1, mares[i].r)), bl);
        }
        if (J.dist2d(cam.x, cam.z, pos_roue.x, pos_roue.z) < 150)
            J.dessiner(m_roue, mt_roue, J.m4_mul(J.m4_translation(pos_roue), J.m4_mul(J.m4_rot_y(rot_roue), J.m4_rot_x(t * 0.6f))), bl);
        for (int i = 0; i < nb_follets; i++)
        {
            if (J.dist2d(cam.x, cam.z, feux_follets[i].x, feux_follets[i].z) > 90) continue;
            // Each wisp drifts on an orbit of amplitude 2.5 horizontally and 0.4 vertically around
            // its anchor. The frequencies and phases vary per index.
            v3 p = J.add3(feux_follets[i], J.V3(J.sinf_(t * 0.7f + i * 2.1f) * 2.5f, 0.4f * J.sinf_(t * 1.9f + i), J.cosf_(t * 0.5f + i * 1.3f) * 2.5f));
            J.dessiner(m_feu_follet, mt_feu_follet, J.m4_trs(p, J.V3(0, 0, 0), J.V3(1, 1, 1)), bl);
            // Only wisps with index 0 to 2 emit light, each with range 5.
            if (i < 3 && J.scene.nb_feux < 12) { ref Lumiere L = ref J.scene.feux[J.scene.nb_feux++]; L.pos = p; L.col = J.RVB(0.3f, 0.9f, 0.5f); L.portee = 5; }
        }
        // The portal position is the sanctuary's (X,Z) from ile_sanctuaire, recomputed from the
        // terrain every frame. Its height pulses between 0.7 and 1.0.
        v3 pp = P(0, -1930, 2.2f);
        if (J.dist2d(cam.x, cam.z, pp.x, pp.z) < 120)
            J.dessiner(m_portail, mt_portail, J.m4_trs(pp, J.V3(0, 0, 0), J.V3(1, 0.85f + 0.15f * J.sinf_(t * 2.1f), 1)), bl);
    }

    // (x, z, rayon) des emprises bâties
    static readonly (float, float, float)[] BATI = {
        (478, -534, 14), (500, -590, 22), (-510, -585, 34), (390, -760, 32), (-470, -1100, 14),
        (-12, -792, 8), (-300, -1480, 26), (-70, -1540, 12), (430, -1530, 34), (40, -1720, 14), (46, -1652, 10),
        (-470, -1790, 26), (-400, -1746, 10), (0, -1930, 30), (0, -1880, 8)
    };
    /// <summary>
    /// Each entry holds centre x, z, radius, tint, maximum blend strength, and the layer index
    /// passed to C_monde.sol_couche.
    /// </summary>
    static readonly (float, float, float, v3, float, int)[] regions_sol_TACHES = {
        // poussière de chantier du moulin, pierraille de la carrière
        (500, -590, 20, J.RVB(0.40f, 0.32f, 0.22f), 0.8f, 1),
        (476, -536, 12, J.RVB(0.42f, 0.36f, 0.26f), 0.6f, 1),
        (-505, -582, 32, J.RVB(0.56f, 0.53f, 0.47f), 0.8f, 5),
        // herbe piétinée de l'abbaye, tourbe et brume
        (400, -770, 18, J.RVB(0.46f, 0.43f, 0.38f), 0.6f, 2),
        (-470, -1100, 36, J.RVB(0.18f, 0.17f, 0.14f), 0.65f, 6),
        (438, -1530, 24, J.RVB(0.40f, 0.36f, 0.28f), 0.6f, 1),
        (-470, -1790, 20, J.RVB(0.62f, 0.62f, 0.58f), 0.55f, 5),
        (40, -1720, 9, J.RVB(0.50f, 0.48f, 0.44f), 0.6f, 1)
    };

    /// <summary>
    /// Returns false if the point lies within radius + marge of any BATI circle. For example,
    /// (490,-534) with marge 0 is 12 from (478,-534), which is less than 14, so the result is
    /// false.
    /// </summary>
    public static bool regions_libre(float x, float z, float marge)
    {
        for (int i = 0; i < BATI.Length; i++) if (J.dist2d(x, z, BATI[i].Item1, BATI[i].Item2) < BATI[i].Item3 + marge) return false;
        return true;
    }
    public static bool regions_herbe(float x, float z)
    {
        // pas d'herbe drue sur les dalles ni dans les zones bâties
        if (J.dist2d(x, z, 500, -590) < 16 || J.dist2d(x, z, -510, -590) < 14 || J.dist2d(x, z, -470, -1100) < 11) return false;
        if (J.dist2d(x, z, 438, -1530) < 22 || J.dist2d(x, z, 40, -1720) < 8 || J.dist2d(x, z, 0, -1930) < 9) return false;
        return true;
    }
    /// <summary>
    /// Points at or beyond a patch's radius are skipped. Inside, lisser over the radius and 55% of
    /// it gives the blend, and the entry's strength scales it. Patches apply in table order, each
    /// blending the already-tinted colour, so a later overlapping patch wins. c is left unchanged
    /// and false is returned when no patch covers the point.
    /// </summary>
    public static bool regions_sol(float x, float z, ref v3 c)
    {
        bool touche = false;
        for (int i = 0; i < regions_sol_TACHES.Length; i++)
        {
            float d = J.dist2d(x, z, regions_sol_TACHES[i].Item1, regions_sol_TACHES[i].Item2);
            if (d >= regions_sol_TACHES[i].Item3) continue;
            float k = regions_sol_TACHES[i].Item5 * J.lisser(regions_sol_TACHES[i].Item3, regions_sol_TACHES[i].Item3 * 0.55f, d);
            c = J.lerp3(c, regions_sol_TACHES[i].Item4, k);
            C_monde.sol_couche(regions_sol_TACHES[i].Item6, k);
            touche = true;
        }
        return touche;
    }
    public static string regions_nom(float x, float z)
    {
        // Tests run in order and the first circle containing the point wins. A point outside every
        // circle gets null.
        if (J.dist2d(x, z, 485, -560) < 70) return "Le moulin de la Rivière Rouge";
        if (J.dist2d(x, z, -500, -570) < 70) return "La carrière des Saxons";
        if (J.dist2d(x, z, 390, -755) < 55) return "L'abbaye de Saint-Aaron";
        if (J.dist2d(x, z, -470, -1100) < 55) return "La tourbière aux corbeaux";
        if (J.dist2d(x, z, -300, -1480) < 45) return "Le bac de Barinthe";
        if (J.dist2d(x, z, -70, -1540) < 50) return "Les ruines noyées";
        if (J.dist2d(x, z, 430, -1530) < 60) return "Lac-Brume";
        if (J.dist2d(x, z, 480, -1770) < 55) return "La roselière des brumes";
        if (J.dist2d(x, z, 40, -1720) < 75) return "Le Tor";
        if (J.dist2d(x, z, -470, -1790) < 70) return "Les jardins de Morgane";
        if (J.dist2d(x, z, 0, -1930) < 70) return "L'île du Sanctuaire";
        return null;
    }
}
