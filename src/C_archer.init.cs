public static partial class C_archer {
    /// <summary>
    /// Builds the arrow from three parts: a 0.8-long shaft raised by half its length, a pointed
    /// five-sided head at 0.84, and fletching near the base. Each temporary part is freed right
    /// after its last c_ajouter.
    /// </summary>
    static Construction fleche_maillage() {
        Construction c = new Construction(), k;
        k = J.c_cylindre(0.012f, 0.012f, 0.8f, 5, true);
        J.c_ajouter(c, k, J.m4_translation(J.V3(0, 0.4f, 0)), J.RVB(0.79f, 0.71f, 0.54f)); J.c_liberer(k);
        k = J.c_cylindre(0.0f, 0.03f, 0.09f, 5, true);
        J.c_ajouter(c, k, J.m4_translation(J.V3(0, 0.84f, 0)), J.RVB(0.47f, 0.48f, 0.50f)); J.c_liberer(k);
        k = J.c_boite(J.V3(0.004f, 0.14f, 0.06f));
        J.c_ajouter(c, k, J.m4_translation(J.V3(0, 0.08f, 0)), J.RVB(0.71f, 0.27f, 0.18f));
        // The same fletching box is added a second time, turned a quarter turn about Y to make a
        // cross, so k can only be freed after this second add.
        J.c_ajouter(c, k, J.m4_trs(J.V3(0, 0.08f, 0), J.V3(0, J.PI / 2f, 0), J.V3(1, 1, 1)), J.RVB(0.71f, 0.27f, 0.18f)); J.c_liberer(k);
        return c;
    }
    // ---------- mise en place, le monde construit ----------------
    // Flèche, colonne d'éclat et piège, le corps du joueur, son niveau, son équipement, sa caméra et sa place.
    public static void archer_init() {
        // collecte_suspendre returns the previous setting, and that value is restored once the
        // meshes are sent. A caller that had already suspended collection therefore keeps it
        // suspended.
        bool precedent = J.collecte_suspendre(true);
        m_fleche = J.envoyer(fleche_maillage());
        m_colonne = J.envoyer(J.c_cylindre(0.55f, 0.55f, 3f, 24, false));
        m_piege_base = J.envoyer(J.c_cylindre(0.26f, 0.28f, 0.04f, 20, true));
        // Trap tooth: a four-sided cone 0.11 tall, raised by 0.055 (half its height) before it is
        // sent.
        Construction dent = new Construction(), k = J.c_cylindre(0f, 0.022f, 0.11f, 4, true);
        J.c_ajouter(dent, k, J.m4_translation(J.V3(0, 0.055f, 0)), J.RVB(1, 1, 1)); J.c_liberer(k);
        m_piege_dent = J.envoyer(dent);
        J.collecte_suspendre(precedent);
        mt_fleche = J.mat_simple(J.RVB(1, 1, 1));
        mt_piege = J.mat_simple(J.RVB(0.50f, 0.51f, 0.55f)); mt_piege.brillant = true;
        mt_colonne = J.mat_simple(J.RVB(1f, 0.8f, 0.4f)); mt_colonne.emission = J.RVB(1f, 0.6f, 0.2f);
        // The glow column's alpha starts at 0.
        mt_colonne.sans_eclairage = true; mt_colonne.sans_ombre_portee = true; mt_colonne.double_face = true; mt_colonne.alpha = 0f;
        archer_appliquer_apparence();
        archer_maj_equipement();
        archer_fixer_niveau(J.archer.niveau, J.archer.xp);
        // A saved camera distance is kept only when it is positive, but the field of view is
        // always reset to 50.
        if (J.archer.cam_dist <= 0f) J.archer.cam_dist = 6f;
        J.archer.fov = 50f;
        // archer_point_depart fills cap through ref, and that heading goes to archer_teleporter
        // along with the returned point.
        float cap = 0f;
        archer_teleporter(archer_point_depart(ref cap), cap);
    }
    // ---------- mains réelles (doigts de C_silhouette) ----------------
    static void construire_main(int parent, v3 poignet, float cote, float serre, Materiau peau) {
        // The wrist pivot is scaled by 1.07. Its Y turn depends on the side: positive cote gives
        // -π/2, and anything else gives 1.05. Each finger piece is then recorded in C.nd_mains.
        int h = J.mo_pivot(C.mo, parent, poignet);
        J.N(C.mo, h).ech = J.V3(1.07f, 1.07f, 1.07f);
        J.N(C.mo, h).rot.y = cote > 0 ? -J.PI / 2f : 1.05f;
        System.Collections.Generic.List<int> pcs = new System.Collections.Generic.List<int>();
        C_silhouette.mo_main_pieces(C.mo, h, cote, serre, peau, pcs);
        foreach (int p in pcs) noter(C.nd_mains, p);
    }
    // ---------- trois reliefs -------------
    static float bosse_a(float u, float u0, float l) {
        // The angle difference is wrapped into [-π, π]. For example, u=3 and u0=-3 give d≈-0.28
        // rather than 6.
        float d = u - u0;
        while (d > J.PI) d -= J.TAU; while (d < -J.PI) d += J.TAU;
        // Raised-cosine bump: 1 at the centre, 0.5 at d=l/2, and 0 from |d|≥l onward.
        float m = J.absf(d) / l; return m < 1f ? 0.5f + 0.5f * J.cosf_(m * J.PI) : 0f;
    }
    static float relief_torse_archer(float y, float u, object d) {
        // d must be a boxed float. Above 0.5, the base torso relief is returned without the added
        // bumps.
        float k = C_silhouette.relief_torse(y, u, d); if ((float)d > 0.5f) return k;
        for (int s = 0; s < 2; s++) {          // seins
            float ss = s == 0 ? -1f : 1f;
            // Bumps are mirrored at u=±0.6 on the front and at π±0.75 on the back.
            k += 0.040f * bosse_a(u, ss * 0.6f, 0.42f) * J.gauss((y - 0.47f) / 0.065f);
            k += 0.025f * bosse_a(u, J.PI + ss * 0.75f, 0.45f) * J.gauss((y - 0.50f) / 0.09f);
            // côtes fines
            k += 0.012f * bosse_a(u, ss * 0.22f, 0.18f) * (J.gauss((y - 0.30f) / 0.03f) + J.gauss((y - 0.22f) / 0.03f) + 0.7f * J.gauss((y - 0.14f) / 0.03f));
        }
        // Subtracted, so this carves a groove.
        k -= 0.014f * bosse_a(u, 0f, 0.55f) * J.gauss((y - 0.385f) / 0.025f);   // sillon épigastrique
        return k;
    }
    static float relief_bras_archer(float y, float u, object d) {
        // Starts at 1, with muscle bumps centred near y=-0.14 (front) and y=-0.10 (back), plus two
        // side bumps at y=0.
        return 1f + 0.10f * bosse_a(u, 0.25f, 0.6f) * J.gauss((y + 0.14f) / 0.06f)      // biceps
                  + 0.08f * bosse_a(u, J.PI, 0.6f) * J.gauss((y + 0.10f) / 0.08f)       // triceps
                  + 0.06f * bosse_a(u, J.PI / 2f, 0.8f) * J.gauss((y + 0.0f) / 0.05f)
                  + 0.06f * bosse_a(u, -J.PI / 2f, 0.8f) * J.gauss((y + 0.0f) / 0.05f);
    }
    static float relief_jupe(float y, float u, object d) {
        // The weights 0.7 and 0.3 sum to 1, so the bracket stays in [0,1]. The folds add at most
        // 0.035 times the J.lisser factor.
        return 1f + 0.035f * J.lisser(0f, -0.3f, y) *
               (0.5f + 0.5f * (0.7f * J.sinf_(u * 11f + 0.4f) + 0.3f * J.sinf_(u * 5f + 2.1f)));
    }
}
