public static partial class C_monde
{
    /// <summary>
    /// Builds the first camp around a fire at (160, 124). Each ring of props is placed by angle and
    /// radius around the centre and sits on the ground height read from hauteur. Solid props are
    /// also passed to J.obstacle with a radius and height that follow their size. The flame points,
    /// flame mesh, flame material and pos_feu set here are left in fields for other code to use.
    /// </summary>
    static void construire_camp()
    {
        // The tents, hearth, palisade, clutter and signpost are all offsets from cx, cz and h_c.
        // The palisade gap is different: it aims at the fixed point (64, 52), so it does not move
        // with the centre.
        float cx = 160f, cz = 124f;
        float h_c = hauteur(cx, cz);
        v3 bois_fonce = J.RVB(0.42f, 0.29f, 0.17f);

        /* huit tentes pointues autour du feu */
        for (int i = 0; i < 8; i++ )
        {
            // The 0.4 offset turns the whole ring. For example, i = 0 gives a = 0.4, so tx ≈ 160 +
            // 0.921 × 17 ≈ 175.7 and tz ≈ 124 + 0.389 × 17 ≈ 130.6.
            float a = i * J.TAU / 8f + 0.4f;
            float tx = cx + J.cosf_(a) * 17f, tz = cz + J.sinf_(a) * 17f;
            // Each tent reads its own ground height, so on a slope the tents follow the terrain
            // instead of the height at the fire.
            float hh = hauteur(tx, tz);
            // Even and odd tents alternate between the two cloth colours, so the eight tents give
            // four of each.
            v3 couleur_tente = (i % 2 == 0) ? J.RVB(0.55f, 0.17f, 0.10f) : J.RVB(0.45f, 0.33f, 0.18f);
            /* toile conique ouverte : base large, point en haut */
            poser_trs(3, J.PROFIL(7, 4,
             new float[][] { J.K(0f, 1.6f, 1.6f, 1.6f, 0f), J.K(0.9f, 1.15f, 1.15f, 1.15f, 0f), J.K(1.9f, 0.50f, 0.50f, 0.50f, 0f), J.K(2.4f, 0.06f, 0.06f, 0.06f, 0f) }), J.V3(tx, hh - 0.05f, tz), J.V3(0f, rnd() * J.TAU, 0f), J.V3(1f, 1f, 1f), couleur_tente);
            /* mat de faiteau */
            poser_trs(2, J.c_cylindre(0.04f, 0.05f, 1.0f, 6, true), J.V3(tx, hh + 2.6f, tz), J.V3(0f, 0f, 0.15f), J.V3(1f, 1f, 1f), bois_fonce);
            // The footprint radius 1.6 matches the cone's widest profile radius. The height 2.5
            // sits just above the profile's top key at 2.4.
            J.obstacle(tx, tz, 1.6f, 2.50f, hh);
        }

        /* bûches du foyer */
        for (int k = 0; k < 6; k++)
        {
            // Six logs sit 60° apart, 0.30 from the centre. The yaw -a turns each log with its
            // angle, and the 1.1 tilt about z leans it.
            float a = k * J.TAU / 6f;
            poser_trs(2, J.c_cylindre(0.08f, 0.10f, 1.0f, 6, true), J.V3(cx + J.cosf_(a) * 0.30f, h_c + 0.18f, cz + J.sinf_(a) * 0.30f), J.V3(0f, -a, 1.1f), J.V3(1f, 1f, 1f), J.RVB(0.3f, 0.2f, 0.12f));
        }

        /* un cercle de pierres grises autour du foyer */
        for (int k = 0; k < 9; k++)
        {
            float a = k * J.TAU / 9f;
            // The fixed seeds 600 to 608 give each hearth stone its own shape without drawing from
            // rng. At radius 0.75 the stones ring the logs at 0.30.
            poser_trs(1, J.c_roc(0.18f, 0.12f, 0.15f, (uint)(600 + k), 0.5f), J.V3(cx + J.cosf_(a) * 0.75f, h_c + 0.05f, cz + J.sinf_(a) * 0.75f), J.V3(0f, a, 0f), J.V3(1f, 1f, 1f), GRIS_PIERRE);
        }

        /* flammes : quatre positions au-dessus du foyer, leur maillage et leur matériau lumineux */
        for (int i = 0; i < 4; i++)
        {
            // (i % 2) and the integer division i / 2 each give 0 or 1. The four points therefore
            // form a 2×2 grid at ±0.06 around the centre: i = 0 gives (-0.06, -0.06) and i = 3
            // gives (+0.06, +0.06).
            pos_flammes[i] = J.V3(cx + (i % 2) * 0.12f - 0.06f, h_c + 0.15f, cz + (i / 2) * 0.12f - 0.06f);
        }

        // One flame mesh is uploaded and kept in m_flamme. This method draws no flames itself; it
        // only fills positions and the shared mesh and material.
        m_flamme = J.envoyer(J.PROFIL(10, 4,
         new float[][] { J.K(0f, 0.22f, 0.22f, 0.22f, 0f), J.K(0.25f, 0.18f, 0.18f, 0.18f, 0f), J.K(0.7f, 0.01f, 0.01f, 0.01f, 0f)}));
        // The flame material is 85% opaque and unlit. It casts no shadow and gets a strong orange
        // emission, with a red channel value of 2.4.
        Materiau mat_flamme = J.mat_simple(J.RVB(1.0f, 0.55f, 0.10f));
        mat_flamme.alpha = 0.85f;
        mat_flamme.sans_eclairage = true;
        mat_flamme.sans_ombre_portee = true;
        mat_flamme.emission = J.RVB(2.4f, 0.55f, 0.02f);
        mt_flamme = J.nouveau_mat(mat_flamme);

        // pos_feu is 1.2 above the hearth ground, well above the flame points at 0.15.
        pos_feu = J.V3(cx, h_c + 1.2f, cz);

        // The hearth obstacle radius 0.9 covers both the log ring at 0.30 and the stone ring at
        // 0.75.
        J.obstacle(cx, cz, 0.9f, 1.0f, h_c);

        /* palissade de pieux tout autour, ouverte du côté du chemin */
        float a_var = J.atan2f_(52f - cz, 64f - cx);
        // The 92 posts are spaced TAU/92 ≈ 0.068 rad apart on a circle of about 34 around the
        // camp.
        for (int i = 0; i < 92; i++)
        {
            float a = i * J.TAU / 92f;
            // Posts within 0.35 rad of a_var, as measured by angle_vers, are skipped. This 0.7 rad
            // window leaves an opening about ten posts wide, facing the point (64, 52).
            if (J.absf(J.angle_vers(a, a_var)) < 0.35f) continue;
            // Jittering the radius by ±0.4 and the height by 1.6 to 2.4 keeps the fence from
            // looking regular.
            float r = 34f + rnd_entre(-0.4f, 0.4f);
            float x = cx + J.cosf_(a) * r, z = cz + J.sinf_(a) * r;
            float h = hauteur(x, z), haut = rnd_entre(1.6f, 2.4f);
            // The profile stays about 0.13 wide up to haut - 0.35, then narrows to a 0.01 point at
            // haut. The small random x/z tilts lean each stake, and the base is sunk 0.10 into the
            // ground.
            poser_trs(2, J.PROFIL(7, 2, new float[][] { J.K(0f, 0.13f, 0.13f, 0.13f, 0f), J.K(haut - 0.35f, 0.12f, 0.12f, 0.12f, 0f), J.K(haut, 0.01f, 0.01f, 0.01f, 0f)}), J.V3(x, h - 0.10f, z), J.V3(rnd_entre(-0.12f, 0.12f), 0f, rnd_entre(-0.12f, 0.12f)), J.V3(1f, 1f, 1f), bois_fonce);
            J.obstacle(x, z, 0.25f, haut, h);
        }

        /* chaudrons, barriques et tonnelets couchés */
        for (int k = 0; k < 14; k++)
        {
            // The radius is uniform in 6 to 24 rather than area-uniform, so items cluster more
            // toward the inner part of that band.
            float a = rnd() * J.TAU;
            float r = rnd_entre(6f, 24f);
            float x = cx + J.cosf_(a) * r, z = cz + J.sinf_(a) * r;
            float h = hauteur(x, z);
            // The first four iterations make cauldrons and the remaining ten make boxes. Positions
            // are random and are not checked with gene.
            if (k < 4)
            {   /* chaudron : un ventre arrondi et sa bordure */
                poser_trs(2, J.PROFIL(14, 3,
          new float[][] { J.K(0f, 0.30f, 0.30f, 0.30f, 0f), J.K(0.45f, 0.36f, 0.36f, 0.36f, 0f), J.K(0.9f, 0.30f, 0.30f, 0.30f, 0f)}), J.V3(x, h, z), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), bois_fonce);
                // The rim sits at height 0.45, the height of the profile's widest key. Its radius
                // of 0.37 is just above that key's 0.36.
                poser_trs(5, J.c_cylindre(0.37f, 0.37f, 0.05f, 14, true), J.V3(x, h + 0.45f, z), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.25f, 0.25f, 0.27f));
                J.obstacle(x, z, 0.4f, 0.9f, h);
            }
            else
            {
                /* barrique / tonnelet couché */
                poser_trs(2, J.c_boite(J.V3(0.8f, 0.7f, 0.8f)), J.V3(x, h + 0.35f, z), J.V3(0f, rnd() * J.TAU, 0f), J.V3(1f, 1f, 1f), bois_fonce);
                J.obstacle(x, z, 0.55f, 0.7f, h);
            }
        }

        /* panonceau de Messire Loth */
        float px = cx + 4f, pz = cz - 3f;
        float hp = hauteur(px, pz);
        // The pole is raised by half its 3.2 length. The knob at 3.35 and the plaque at 2.5 are
        // placed from the same ground height hp.
        poser_trs(2, J.c_cylindre(0.14f, 0.18f, 3.2f, 8, true), J.V3(px, hp + 1.6f, pz), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), bois_fonce);
        poser_trs(0, J.c_ellipsoide(0.20f, 0.18f, 0.22f, 16), J.V3(px, hp + 3.35f, pz), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.9f, 0.86f, 0.74f));
        poser_trs(3, J.c_boite(J.V3(0.6f, 0.9f, 0.03f)), J.V3(px + 0.35f, hp + 2.5f, pz), J.V3(0f, 0.2f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.55f, 0.17f, 0.10f));
        // A single footprint of 0.30 covers the pole. The plaque, offset by 0.35, falls outside
        // it.
        J.obstacle(px, pz, 0.30f, 3.4f, hp);
    }

    /// <summary>
    /// Returns true when (x, z) is closer than o.r + marge to any entry in J.obstacles, tested with
    /// a strict &lt;. An empty list gives false. For example, an entry with r = 1.6 at distance 3
    /// and marge 2 gives 3 &lt; 3.6, so the result is true.
    /// </summary>
    static bool gene(float x, float z, float marge)
    {
        // This is a linear scan over the first n entries. Its cost grows with every obstacle
        // listed.
        for (int i = 0; i < J.obstacles.n; i++)
        {
            Obstacle o = J.obstacles.d[i];
            if (J.dist2d(x, z, o.x, o.z) < o.r + marge) return true;
        }
        return false;
    }

    /// <summary>
    /// Places one random rock of radius r and height h on the ground and pairs it with an obstacle.
    /// </summary>
    static void rocher(float x, float z, float r, float h, v3 couleur)
    {
        float hh = hauteur(x, z);
        // hasard_u32 takes rng by reference, so each call draws a new seed and moves rng forward.
        // The rock is raised by 0.3 h and given a random yaw plus small tilts of up to 0.3 rad.
        poser_trs(1, J.c_roc(r, h, r * rnd_entre(0.75f, 1.1f), J.hasard_u32(ref rng), 0.55f), J.V3(x, hh + h * 0.3f, z), J.V3(rnd() * 0.3f, rnd() * J.TAU, rnd() * 0.3f), J.V3(1f, 1f, 1f), couleur);
        // The footprint is 85% of r and the height is 130% of h. For example, r = 1.0 and h = 1.0
        // give 0.85 and 1.3.
        J.obstacle(x, z, r * 0.85f, h * 1.3f, hh);
    }

    /// <summary>
    /// Places a scaled dead trunk with four short branches and one obstacle.
    /// </summary>
    static void arbre_mort(float x, float z)
    {
        // taille scales the trunk, the branches and the obstacle together. rot turns the whole
        // tree.
        float hh = hauteur(x, z), taille = rnd_entre(0.8f, 1.2f), rot = rnd() * J.TAU;
        v3 gris = J.RVB(0.33f, 0.28f, 0.24f);
        poser_trs(2, J.PROFIL(8, 3,
         new float[][] { J.K(0f, 0.32f, 0.32f, 0.32f, 0f), J.K(0.5f, 0.20f, 0.20f, 0.20f, 0f), J.K(3.6f, 0.12f, 0.12f, 0.12f, 0f), J.K(4.4f, 0.03f, 0.03f, 0.03f, 0f)}), J.V3(x, hh - 0.1f, z), J.V3(0.05f, rot, 0.04f), J.V3(taille, taille, taille), gris);
        for (int k = 0; k < 4; k++)
        {
            // The branches step 1.7 rad apart from rot, which spreads the four around the trunk.
            // Their heights are 1.8 to 3.4 scaled by taille.
            float a = rot + k * 1.7f, haut = rnd_entre(1.8f, 3.4f) * taille;
            poser_trs(2, J.c_cylindre(0.03f, 0.07f, rnd_entre(1.0f, 1.8f), 6, true), J.V3(x + J.cosf_(a) * 0.5f, hh + haut + 0.3f, z + J.sinf_(a) * 0.5f), J.V3(0f, -a, 0.9f), J.V3(taille, taille, taille), gris);
        }
        // With taille = 1 the footprint is 0.35 and the height is 4.
        J.obstacle(x, z, 0.35f * taille, 4f * taille, hh);
    }

    /* la lande du Val : bruyère et herbe rase, quelques blocs ; l'entrée des catacombes et ses deux torches ;
       le camp des brigands et son feu ; la tanière du bois des loups */
    static void construire_lande()
    {
        // Grass and heather instances are collected into separate tables, one per material group.
        Tab<Instance> t_herbe = new Tab<Instance>(), t_bruyere = new Tab<Instance>();
        for (int i = 0; i < 16000; i++)
        {
            // sqrt(rnd()) spreads points evenly over the area of the disc of radius 68 around (36,
            // 272). For example, rnd = 0.25 gives d = 34.
            float a = rnd() * J.TAU, d = J.sqrtf_(rnd()) * 68f;
            float x = 36f + J.cosf_(a) * d, z = 272f + J.sinf_(a) * d;
            // On a path, only 10% of samples survive.
            if (sur_chemin(x, z) && rnd() < 0.9f) continue;
            if (J.dist2d(x, z, 48f, 328f) < 8f) continue;          /* rien dans la bouche des catacombes */
            float hh = hauteur(x, z), e = rnd_entre(0.6f, 1.15f);
            Instance ins = new Instance();
            ins.modele = J.m4_trs(J.V3(x, hh, z), J.V3(0f, rnd() * J.TAU, 0f), J.V3(e, e * rnd_entre(0.8f, 1.2f), e));
            // Noise at scale 0.05 splits the heath into patches. Where fbm2 exceeds -0.05, 70% of
            // samples become heather; everything else becomes grass.
            bool b = J.fbm2(x * 0.05f, z * 0.05f, 41, 3) > -0.05f && rnd() < 0.7f;
            v3 c = b ? J.hsv(0.86f + rnd() * 0.08f, 0.12f, 0.8f + rnd() * 0.25f)      /* bruyère en touffes */
                     : J.mul3(J.RVB(0.85f, 0.8f, 0.58f), 0.65f + rnd() * 0.3f);       /* herbe rase, roussie */
            ins.couleur = J.V4(c.x, c.y, c.z, 1f);
            (b ? t_bruyere : t_herbe).Ajout(ins);
        }
        // Both groups use a white base colour, so each instance's colour field gives the tint.
        Materiau mat = J.mat_simple(J.RVB(1f, 1f, 1f)); mat.vegetal = 3;
        mat.double_face = true; mat.sans_ombre_portee = true;
        mat.enveloppe = 0.8f; mat.translucide = 0.3f; mat.vent = 0.1f; mat.rugosite = 0.8f;
        g_herbe_lande = J.groupe_creer(J.envoyer(touffe_cartes(0.7f, 0.42f)), J.nouveau_mat(mat), t_herbe.d, t_herbe.n);
        // mat_b starts from mat's settings and then changes only vegetal, vent and translucide.
        // Heather therefore sways less than the grass (0.04 against 0.1).
        Materiau mat_b = mat.Clone(); mat_b.vegetal = 5; mat_b.vent = 0.04f; mat_b.translucide = 0.15f;
        g_bruyere = J.groupe_creer(J.envoyer(touffe_cartes(0.6f, 0.38f)), J.nouveau_mat(mat_b), t_bruyere.d, t_bruyere.n);
        // Makes 40 attempts at a rock. Rejected attempts are not retried, so fewer than 40 rocks
        // may appear.
        for (int i = 0; i < 40; i++)
        {   /* des blocs gris sur la lande */
            float a = rnd() * J.TAU, d = rnd_entre(12f, 62f);
            float x = 36f + J.cosf_(a) * d, z = 272f + J.sinf_(a) * d;
            // Rocks stay off wide paths and at least 14 from the catacomb mouth. gene also keeps
            // them 3 beyond the radius of any listed obstacle.
            if (sur_chemin_large(x, z) || J.dist2d(x, z, 48f, 328f) < 14f || gene(x, z, 3f)) continue;
            rocher(x, z, rnd_entre(0.6f, 1.6f), rnd_entre(0.5f, 1.2f), GRIS_PIERRE);
        }

        /* l'entrée des catacombes : un tertre de roche, deux montants, un linteau et la bouche noire, face au sud */
        float cap = J.atan2f_(-12f, -56f), hc = hauteur(48f, 328f);
        v3 roche = J.RVB(0.42f, 0.41f, 0.39f), bois = J.RVB(0.32f, 0.22f, 0.14f);
        // These points come from devant_caverne with the first argument at -4.5, 0.3 and -0.3 and
        // the second at 0. Props are set with yaw cap from them.
        v3 tertre = devant_caverne(-4.5f, 0f), linteau = devant_caverne(0.3f, 0f), bouche = devant_caverne(-0.3f, 0f);
        poser_trs(1, J.c_roc(6f, 4.2f, 4.5f, 961, 0.45f), J.V3(tertre.x, hc - 0.4f, tertre.z), J.V3(0f, cap, 0f), J.V3(1f, 1f, 1f), roche);
        // Five entries step the second argument through -4.8 to 4.8 and pull the first from -4.5
        // out to -5.5 at the ends.
        for (int i = -2; i <= 2; i++)
        {
            v3 o = devant_caverne(-(4.5f + J.absf(i) * 0.5f), i * 2.4f);
            J.obstacle(o.x, o.z, 3f, 4f, hc);
        }
        // s = -1 and s = +1 give the two stone uprights at ±1.4. Their fixed seeds are 964 and
        // 966.
        for (int s = -1; s <= 1; s += 2)
        {
            v3 m = devant_caverne(0.3f, s * 1.4f);
            poser_trs(1, J.c_roc(0.55f, 1.6f, 0.6f, (uint)(965 + s), 0.3f), J.V3(m.x, m.y + 1.2f, m.z), J.V3(0f, cap, s * 0.04f), J.V3(1f, 1f, 1f), GRIS_PIERRE);
            J.obstacle(m.x, m.z, 0.6f, 2.8f, m.y);
        }
        poser_trs(1, J.c_roc(2.1f, 0.5f, 0.7f, 968, 0.3f), J.V3(linteau.x, hc + 2.9f, linteau.z), J.V3(0.03f, cap, 0f), J.V3(1f, 1f, 1f), roche);
        // The black ellipsoid stands for the open mouth. Its centre is 0.6 above hc.
        poser_trs(7, J.c_ellipsoide(1.1f, 2f, 0.9f, 18), J.V3(bouche.x, hc + 0.6f, bouche.z), J.V3(0f, cap, 0f), J.V3(1f, 1f, 1f), J.RVB(0f, 0f, 0f));
        for (int k = 0; k < 2; k++)
        {   /* les deux torches : leur flamme (plus petite) est dessinée avec celles de la lande */
            v3 t = devant_caverne(1.6f, k == 0 ? -2.4f : 2.4f);
            poser_trs(2, J.c_cylindre(0.04f, 0.06f, 1.8f, 6, true), J.V3(t.x, t.y + 0.9f, t.z), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), bois);
            poser_trs(5, J.c_cylindre(0.12f, 0.07f, 0.18f, 8, true), J.V3(t.x, t.y + 1.85f, t.z), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.25f, 0.25f, 0.27f));
            // The torch flame point sits 1.9 above the torch base. The same vector goes into slots
            // 4 and 5 of pos_flammes_lande, after the four fire points filled at 0 to 3 below.
            pos_torches_caverne[k] = J.V3(t.x, t.y + 1.9f, t.z);
            pos_flammes_lande[4 + k] = pos_torches_caverne[k];
            J.obstacle(t.x, t.z, 0.15f, 1.9f, t.y);
        }
        /* le poteau du panneau (le texte est une étiquette du HUD) */
        v3 sg = devant_caverne(2.6f, 5f);
        poser_trs(2, J.c_cylindre(0.06f, 0.07f, 1.5f, 6, true), J.V3(sg.x, sg.y + 0.75f, sg.z), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), bois);
        poser_trs(2, J.c_boite(J.V3(0.9f, 0.45f, 0.05f)), J.V3(sg.x, sg.y + 1.35f, sg.z), J.V3(0f, cap, 0f), J.V3(1f, 1f, 1f), J.RVB(0.45f, 0.33f, 0.2f));
        J.obstacle(sg.x, sg.z, 0.2f, 1.5f, sg.y);

        /* le camp des brigands : cinq tentes basses autour du feu, des caisses et des tonneaux */
        float cx = -224f, cz = -104f, h_c = hauteur(cx, cz);
        // Five tents sit on radius 11, 72° apart, with the ring turned by 0.3 rad.
        for (int i = 0; i < 5; i++)
        {
            float a = i * J.TAU / 5f + 0.3f;
            float tx = cx + J.cosf_(a) * 11f, tz = cz + J.sinf_(a) * 11f, hh = hauteur(tx, tz);
            v3 toile = i % 2 == 0 ? J.RVB(0.42f, 0.38f, 0.26f) : J.RVB(0.30f, 0.33f, 0.22f);
            poser_trs(3, J.PROFIL(6, 3, new float[][] { J.K(0f, 1.5f, 1.5f, 1.5f, 0f), J.K(0.9f, 1.0f, 1.0f, 1.0f, 0f), J.K(2.1f, 0.05f, 0.05f, 0.05f, 0f) }), J.V3(tx, hh - 0.05f, tz), J.V3(0f, rnd() * J.TAU, 0f), J.V3(1f, 1f, 1f), toile);
            // The footprint 1.5 matches the profile's base radius. The height 2.1 matches its top
            // key.
            J.obstacle(tx, tz, 1.5f, 2.1f, hh);
        }
        for (int k = 0; k < 6; k++)
        {   /* bûches du foyer */
            float a = k * J.TAU / 6f;
            poser_trs(2, J.c_cylindre(0.08f, 0.10f, 1.0f, 6, true), J.V3(cx + J.cosf_(a) * 0.30f, h_c + 0.18f, cz + J.sinf_(a) * 0.30f), J.V3(0f, -a, 1.1f), J.V3(1f, 1f, 1f), J.RVB(0.3f, 0.2f, 0.12f));
        }
        for (int k = 0; k < 8; k++)
        {   /* un cercle de pierres autour du foyer */
            float a = k * J.TAU / 8f;
            poser_trs(1, J.c_roc(0.18f, 0.12f, 0.15f, (uint)(980 + k), 0.5f), J.V3(cx + J.cosf_(a) * 0.75f, h_c + 0.05f, cz + J.sinf_(a) * 0.75f), J.V3(0f, a, 0f), J.V3(1f, 1f, 1f), GRIS_PIERRE);
        }
        // This uses the same 2×2 grid at ±0.06 as the first camp, written into slots 0 to 3 of
        // pos_flammes_lande.
        for (int i = 0; i < 4; i++) pos_flammes_lande[i] = J.V3(cx + (i % 2) * 0.12f - 0.06f, h_c + 0.15f, cz + (i / 2) * 0.12f - 0.06f);
        pos_feu_brigands = J.V3(cx, h_c + 1.2f, cz);
        J.obstacle(cx, cz, 0.9f, 1.0f, h_c);
        for (int k = 0; k < 6; k++)
        {   /* caisses et tonneaux du butin */
            float a = rnd() * J.TAU, r = rnd_entre(4f, 8f);
            float x = cx + J.cosf_(a) * r, z = cz + J.sinf_(a) * r, hh = hauteur(x, z);
            // Even k places a box raised 0.3 and odd k a cylinder raised 0.4, so there are three
            // of each.
            poser_trs(2, k % 2 == 0 ? J.c_boite(J.V3(0.7f, 0.6f, 0.7f)) : J.c_cylindre(0.32f, 0.32f, 0.8f, 10, true), J.V3(x, hh + (k % 2 == 0 ? 0.3f : 0.4f), z), J.V3(0f, rnd() * J.TAU, 0f), J.V3(1f, 1f, 1f), J.RVB(0.36f, 0.25f, 0.15f));
            J.obstacle(x, z, 0.5f, 0.8f, hh);
        }

        /* le bois des loups : une tanière de rochers */
        for (int i = 0; i < 7; i++)
        {
            // Angles i × 0.8 plus up to 0.3 run from 0 to about 5.1 rad. The seven rocks form an
            // open horseshoe around (208, -156) at radius 9 to 16.
            float a = i * 0.8f + rnd() * 0.3f, r = rnd_entre(9f, 16f);
            float x = 208f + J.cosf_(a) * r, z = -156f + J.sinf_(a) * r;
            if (sur_chemin_large(x, z)) continue;
            rocher(x, z, rnd_entre(1.2f, 2.2f), rnd_entre(0.9f, 1.8f), GRIS_PIERRE);
        }
    }

    /// <summary>
    /// Fills the wasteland band with ferns and grass, then adds trees, rocks, a stone arc, a log
    /// and bones. A felon camp and a mausoleum with its garden follow. The flame, fire and light
    /// positions are kept in fields.
    /// </summary>
    static void construire_gaste()
    {
        v3 gris = J.RVB(0.42f, 0.42f, 0.40f), gris_fonce = J.RVB(0.32f, 0.32f, 0.31f), bois_fonce = J.RVB(0.30f, 0.21f, 0.13f);

        /* lande : herbes et fougères par milliers, étalées sur tout le gaste */
        Tab<Instance> t_fougere = new Tab<Instance>(), t_herbe = new Tab<Instance>();
        // 150000 samples are drawn uniformly over x from -770 to 770 and z from -1170 to -440.
        for (int i = 0; i < 150000; i++ )
        {
            float x = rnd_entre(-770f, 770f), z = rnd_entre(-1170f, -440f);
            if (sur_chemin(x, z) && rnd() < 0.9f) continue;          /* presque rien sur les chemins */
            // Samples are kept out of a radius of 20 around the felon camp centre and 24 around
            // the mausoleum.
            if (J.dist2d(x, z, 170f, -835f) < 20f) continue;
            if (J.dist2d(x, z, -20f, -995f) < 24f) continue;                     /* ni au mausolée */
            float hh = hauteur(x, z);
            Instance ins = new Instance();
            // Every third index is a fern. Rejection depends only on position, so about a third of
            // the kept samples are ferns.
            if (i % 3 == 0)
            {   /* fougère */
                float k = rnd_entre(0.9f, 1.7f);
                ins.modele = J.m4_trs(J.V3(x, hh, z), J.V3(0f, rnd() * J.TAU, 0f), J.V3(k, k * rnd_entre(0.8f, 1.3f), k));
                v3 c = J.mul3(J.RVB(0.55f, 0.85f, 0.50f), 0.7f + rnd() * 0.3f);
                ins.couleur = J.V4(c.x, c.y, c.z, 1f);
                t_fougere.Ajout(ins);
            }
            else
            {
                /* herbe du gaste */
                float k = rnd_entre(0.6f, 1.1f);
                ins.modele = J.m4_trs(J.V3(x, hh, z), J.V3(0f, rnd() * J.TAU, 0f), J.V3(k, k * 0.9f, k));
                v3 c = J.mul3(J.RVB(0.62f, 0.72f, 0.50f), 0.6f + rnd() * 0.25f);
                ins.couleur = J.V4(c.x, c.y, c.z, 1f);
                t_herbe.Ajout(ins);
            }
        }
        Materiau mat_herbe_gaste = J.mat_simple(J.RVB(1f, 1f, 1f));
        mat_herbe_gaste.vegetal = 3; mat_herbe_gaste.double_face = true; mat_herbe_gaste.sans_ombre_portee = true;
        mat_herbe_gaste.enveloppe = 0.8f; mat_herbe_gaste.translucide = 0.3f; mat_herbe_gaste.vent = 0.05f;
        mat_herbe_gaste.rugosite = 0.8f;
        g_herbe_gaste = J.groupe_creer(J.envoyer(touffe_cartes(0.75f, 0.45f)), J.nouveau_mat(mat_herbe_gaste), t_herbe.d, t_herbe.n);
        // mat_fo copies the grass settings, then lowers vent and raises translucide for the ferns.
        Materiau mat_fo = mat_herbe_gaste.Clone();
        mat_fo.vegetal = 2; mat_fo.vent = 0.03f; mat_fo.translucide = 0.4f;
        g_fougeres = J.groupe_creer(J.envoyer(touffe_cartes(1.3f, 0.7f)), J.nouveau_mat(mat_fo), t_fougere.d, t_fougere.n);

        /* quelques arbres morts et rochers gris éparpillés */
        for (int i = 0; i < 700; i++ )
        {
            // The sampling rectangle is 20 wider on each side than the grass band.
            float x = rnd_entre(-790f, 790f), z = rnd_entre(-1190f, -420f);
            // A spot must pass libre, lie off wide paths and be 2 clear of every listed obstacle.
            if (!libre(x, z) || sur_chemin_large(x, z) || gene(x, z, 2f)) continue;
            // Even indices make trees and odd indices make rocks. Among the rocks, odd i divisible
            // by 3 (3, 9, 15…) get the dark grey, about one rock in three.
            if (i % 2 == 0) arbre_mort(x, z);
            else rocher(x, z, rnd_entre(0.7f, 1.8f), rnd_entre(0.6f, 1.3f), i % 3 != 0 ? gris : gris_fonce);
        }

        /* un petit cromlech de menhirs */
        for (int i = 0; i < 9; i++)
        {
            // a runs from -1.1 to +1.1 in nine steps of 0.275. x = -183 - 8cos(a) places every
            // stone west of the centre, from x ≈ -191 at a = 0 to ≈ -186.6 at the ends. z spans
            // about ±12.5, giving an arc open to the east.
            float a = -1.1f + i * 0.275f;
            rocher(-183f - J.cosf_(a) * 8f, -715f + J.sinf_(a) * 14f, rnd_entre(1.6f, 2.3f), rnd_entre(1.3f, 2.1f), i % 2 != 0 ? gris : gris_fonce);
        }

        /* un tronc abattu en travers, à mi-chemin */
        float xc = -173f, zc = -731f, hc = hauteur(xc, zc);
        // The HALF_PI pitch lays the 6.5-long cylinder flat, and the 0.7 yaw turns it.
        poser_trs(2, J.c_cylindre(0.42f, 0.50f, 6.5f, 10, true), J.V3(xc, hc + 0.42f, zc), J.V3(J.HALF_PI, 0.7f, 0.05f), J.V3(1f, 1f, 1f), J.RVB(0.32f, 0.25f, 0.18f));
        // Three circles of radius 0.6 spaced about 2.06 apart, along the diagonal (±1.3, ∓1.6),
        // cover the length of the log.
        J.obstacle(xc - 1.3f, zc + 1.6f, 0.6f, 1f, hc);
        J.obstacle(xc, zc, 0.6f, 1f, hc);
        J.obstacle(xc + 1.3f, zc - 1.6f, 0.6f, 1f, hc);

        /* crânes et ossements d'anciens gobelins */
        for (int i = 0; i < 16; i++)
        {
            // The bones scatter within 10 of (-165, -715). Indices 0, 4, 8 and 12 are skulls and
            // the other twelve are bones. No obstacles are added for them.
            float a = rnd() * J.TAU, r = rnd_entre(0.5f, 10f);
            float x = -165f + J.cosf_(a) * r, z = -715f + J.sinf_(a) * r;
            if (i % 4 == 0)
            {   /* crâne blanchi */
                poser_trs(0, J.c_ellipsoide(0.12f, 0.10f, 0.13f, 10), J.V3(x, hauteur(x, z) + 0.08f, z), J.V3(0f, rnd() * J.TAU, 0.4f), J.V3(1f, 1f, 1f), J.RVB(0.84f, 0.80f, 0.68f));
            }
            else
            {
                /* fragments d'os, blanchis */
                poser_trs(0, J.c_cylindre(0.03f, 0.035f, rnd_entre(0.3f, 0.55f), 6, true), J.V3(x, hauteur(x, z) + 0.03f, z), J.V3(J.HALF_PI, rnd() * J.TAU, 0f), J.V3(1f, 1f, 1f), J.RVB(0.84f, 0.80f, 0.68f));
            }
        }

        /* ---- le camp des felons : même facture que le premier camp ---- */
        {
            float cx = 170f, cz = -835f;
            float h_c = hauteur(cx, cz);
            v3 mauve_sombre = J.RVB(0.10f, 0.09f, 0.11f);
            // Seven tents sit on radius 16. The pole is raised to hh + 3.2, near the 2.8 top of
            // the cone, and the pennant is offset by 0.26.
            for (int i = 0; i < 7; i++)
            {   /* sept tentes de toile sombre autour du feu */
                float a = i * J.TAU / 7f + 0.4f;
                float tx = cx + J.cosf_(a) * 16f, tz = cz + J.sinf_(a) * 16f;
                float hh = hauteur(tx, tz);
                v3 toile = (i % 2 == 0) ? J.RVB(0.24f, 0.12f, 0.30f) : mauve_sombre;
                poser_trs(3, J.PROFIL(12, 4, new float[][] { J.K(0f, 1.9f, 1.9f, 1.9f, 0f), J.K(1.1f, 1.85f, 1.85f, 1.85f, 0f), J.K(1.25f, 1.6f, 1.6f, 1.6f, 0f), J.K(2.8f, 0.08f, 0.08f, 0.08f, 0f) }), J.V3(tx, hh - 0.05f, tz), J.V3(0f, rnd() * J.TAU, 0f), J.V3(1f, 1f, 1f), toile);
                poser_trs(2, J.c_cylindre(0.04f, 0.05f, 1.2f, 6, true), J.V3(tx, hh + 3.2f, tz), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), bois_fonce);
                poser_trs(3, J.c_boite(J.V3(0.5f, 0.22f, 0.02f)), J.V3(tx + 0.26f, hh + 3.6f, tz), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.45f, 0.14f, 0.55f));
                J.obstacle(tx, tz, 1.9f, 2.8f, hh);
            }
            for (int k = 0; k < 6; k++)
            {   /* bûches du foyer */
                float a = k * J.TAU / 6f;
                poser_trs(2, J.c_cylindre(0.08f, 0.10f, 1.0f, 6, true), J.V3(cx + J.cosf_(a) * 0.30f, h_c + 0.18f, cz + J.sinf_(a) * 0.30f), J.V3(0f, -a, 1.1f), J.V3(1f, 1f, 1f), J.RVB(0.26f, 0.18f, 0.10f));
            }
            for (int k = 0; k < 8; k++)
            {   /* un cercle de pierres grises autour du foyer */
                float a = k * J.TAU / 8f;
                poser_trs(1, J.c_roc(0.18f, 0.12f, 0.15f, (uint)(700 + k), 0.5f), J.V3(cx + J.cosf_(a) * 0.75f, h_c + 0.05f, cz + J.sinf_(a) * 0.75f), J.V3(0f, a, 0f), J.V3(1f, 1f, 1f), GRIS_PIERRE);
            }
            // The four flame points use the same 2×2 grid at ±0.06, here written into
            // pos_flammes_felons.
            for (int i = 0; i < 4; i++) pos_flammes_felons[i] = J.V3(cx + (i % 2) * 0.12f - 0.06f, h_c + 0.15f, cz + (i / 2) * 0.12f - 0.06f);

            pos_feu_felons = J.V3(cx, h_c + 1.2f, cz);
            J.obstacle(cx, cz, 0.9f, 1.0f, h_c);

            /* un gibet de bois : deux montants, une traverse, des cordes pendantes et une toile sombre */
            float gx = cx + 3.5f, gz = cz + 2.5f, hg = hauteur(gx, gz);
            // The uprights sit at gx ± 0.9. The crossbar rotated HALF_PI about z lies flat across
            // them, and its length of 2.0 spans the 1.8 gap.
            for (int s = -1; s <= 1; s += 2)
                poser_trs(2, J.c_cylindre(0.05f, 0.06f, 1.5f, 6, true), J.V3(gx + s * 0.9f, hg + 0.75f, gz), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), bois_fonce);
            poser_trs(2, J.c_cylindre(0.04f, 0.04f, 2.0f, 6, true), J.V3(gx, hg + 1.3f, gz), J.V3(0f, 0f, J.HALF_PI), J.V3(1f, 1f, 1f), bois_fonce);
            for (int s = 0; s < 4; s++)   /* cordes */
            {
                // The four ropes hang at gx - 0.6, -0.2, +0.2 and +0.6. Each one and its tip share
                // the -0.12 tilt about x.
                float sx = gx - 0.6f + s * 0.4f;
                poser_trs(2, J.c_cylindre(0.025f, 0.025f, 2.6f, 6, true), J.V3(sx, hg + 1.25f, gz + 0.1f), J.V3(-0.12f, 0f, 0f), J.V3(1f, 1f, 1f), bois_fonce);
                poser_trs(5, J.PROFIL(6, 2, new float[][] { J.K(0f, 0.03f, 0.03f, 0.03f, 0f), J.K(0.2f, 0.002f, 0.002f, 0.002f, 0f) }), J.V3(sx, hg + 2.55f, gz - 0.06f), J.V3(-0.12f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.5f, 0.5f, 0.55f));
            }
            poser_trs(3, J.c_ellipsoide(0.30f, 0.42f, 0.03f, 18), J.V3(gx + 0.5f, hg + 0.55f, gz + 0.25f), J.V3(-0.25f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.08f, 0.07f, 0.09f));
            J.obstacle(gx, gz, 1.1f, 1.5f, hg);

            /* un étendard : un mât, une bannière sombre et son emblème */
            float ex = cx - 3f, ez = cz + 3.5f, he = hauteur(ex, ez);
            poser_trs(2, J.c_cylindre(0.06f, 0.07f, 4.5f, 8, true), J.V3(ex, he + 2.25f, ez), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), bois_fonce);
            poser_trs(3, J.c_boite(J.V3(1f, 1.5f, 0.02f)), J.V3(ex + 0.52f, he + 3.6f, ez), J.V3(0f, 0.2f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.06f, 0.05f, 0.07f));
            poser_trs(3, J.c_cylindre(0.3f, 0.3f, 0.026f, 20, true), J.V3(ex + 0.52f, he + 3.7f, ez + 0.01f), J.V3(J.HALF_PI, 0.2f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.50f, 0.15f, 0.62f));
            poser_trs(3, J.c_cylindre(0.25f, 0.25f, 0.03f, 20, true), J.V3(ex + 0.62f, he + 3.74f, ez + 0.03f), J.V3(J.HALF_PI, 0.2f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.06f, 0.05f, 0.07f));
            J.obstacle(ex, ez, 0.2f, 4.5f, he);

            /* palissade de pieux tout autour, ouverte du côté du chemin */
            float a_var = J.atan2f_(-800f - cz, 0f - cx);
            // 80 posts sit on radius 30. The 0.4 window around the direction to (0, -800) skips
            // about ten of them.
            for (int i = 0; i < 80; i++)
            {
                float a = i * J.TAU / 80f;
                if (J.absf(J.angle_vers(a, a_var)) < 0.4f) continue;
                float r = 30f + rnd_entre(-0.4f, 0.4f);
                float x = cx + J.cosf_(a) * r, z = cz + J.sinf_(a) * r;
                float h = hauteur(x, z), haut = rnd_entre(1.8f, 2.6f);
                poser_trs(2, J.PROFIL(7, 2, new float[][] { J.K(0f, 0.14f, 0.14f, 0.14f, 0f), J.K(haut - 0.4f, 0.13f, 0.13f, 0.13f, 0f), J.K(haut, 0.01f, 0.01f, 0.01f, 0f)}), J.V3(x, h - 0.10f, z), J.V3(rnd_entre(-0.12f, 0.12f), 0f, rnd_entre(-0.12f, 0.12f)), J.V3(1f, 1f, 1f), J.RVB(0.28f, 0.20f, 0.13f));
                J.obstacle(x, z, 0.25f, haut, h);
            }
        }
        /* le mausolée : un tertre, son entrée et son jardin */
        {
            float mx = -20f, mz = -995f;
            /* l'axe vers le chemin, et le tertre couvert d'herbe adossé à l'entrée */
            float cdx = 0f - mx, cdz = -800f - mz, cl = J.sqrtf_(cdx * cdx + cdz * cdz);
            // This normalises the direction to the path point (0, -800). The vector (20, 195) has
            // length ≈ 196.0, giving cdx ≈ 0.102 and cdz ≈ 0.995.
            cdx /= cl; cdz /= cl;
            // (cpx, cpz) is that direction turned 90°. ccap = atan2(cdx, cdz) measures the angle
            // from +z, which is why the bushes below take x from sin and z from cos.
            float cpx = -cdz, cpz = cdx, ccap = J.atan2f_(cdx, cdz);
            float hm = hauteur(mx, mz);
            // The mound is pushed 2 back from the path and sunk 0.6 into the ground.
            poser_trs(9, J.c_roc(7.5f, 3.6f, 6.5f, 911, 0.25f), J.V3(mx - cdx * 2f, hm - 0.60f, mz - cdz * 2f), J.V3(0f, ccap, 0f), J.V3(1f, 1f, 1f), J.RVB(0.30f, 0.44f, 0.20f));
            // Five circles fan along the perpendicular in steps of 2.6. Each sits 2.5 back, plus
            // 0.4 per step from the middle, so together they follow the mound's back curve.
            for (int i = -2; i <= 2; i++)
                J.obstacle(mx - cdx * (2.5f + J.absf(i) * 0.4f) + cpx * i * 2.6f, mz - cdz * (2.5f + J.absf(i) * 0.4f) + cpz * i * 2.6f, 3.2f, 3.5f, hm);
            /* l'entrée : deux montants de pierre, un linteau, une plaque et l'ouverture noire */
            float sx = mx + cdx * 3.4f, sz = mz + cdz * 3.4f, hs = hauteur(sx, sz);
            // The uprights sit 1.25 either side of the entrance point, which lies 3.4 toward the
            // path.
            for (int s = -1; s <= 1; s += 2)   /* montants de part et d'autre */
            {
                poser_trs(1, J.c_roc(0.55f, 1.5f, 0.6f, (uint)(920 + s), 0.3f), J.V3(sx + cpx * s * 1.25f, hs + 1.2f, sz + cpz * s * 1.25f), J.V3(0f, ccap, s * 0.03f), J.V3(1f, 1f, 1f), gris);
                J.obstacle(sx + cpx * s * 1.25f, sz + cpz * s * 1.25f, 0.6f, 2.6f, hs);
            }
            poser_trs(1, J.c_roc(1.9f, 0.45f, 0.65f, 925, 0.3f), J.V3(sx, hs + 2.75f, sz), J.V3(0.04f, ccap, 0.02f), J.V3(1f, 1f, 1f), gris_fonce);
            poser_trs(8, J.c_boite(J.V3(1f, 0.08f, 0.02f)), J.V3(sx + cdx * 0.62f, hs + 2.75f, sz + cdz * 0.62f), J.V3(0f, ccap, 0f), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
            // The dark opening sits 0.45 behind the entrance line. Its obstacle, 0.9 back, blocks
            // the way in.
            poser_trs(7, J.c_ellipsoide(1.0f, 1.9f, 0.9f, 18), J.V3(sx - cdx * 0.45f, hs + 0.5f, sz - cdz * 0.45f), J.V3(0f, ccap, 0f), J.V3(1f, 1f, 1f), J.RVB(0f, 0f, 0f));
            J.obstacle(sx - cdx * 0.9f, sz - cdz * 0.9f, 1.0f, 2.5f, hs);
            /* le jardin : un cercle de pierres dressées, ouvert dans l'axe du chemin */
            float jx = mx + cdx * 14f, jz = mz + cdz * 14f;
            // Eleven stones on a radius-10 circle lie 14 toward the path.
            for (int i = 0; i < 11; i++)
            {
                float a = i * J.TAU / 11f + 0.2f;
                // These angles use atan2(z, x), matching the cos/sin placement below. Stones
                // within 0.3 rad of the path direction or its opposite are skipped, opening the
                // circle at both ends of the axis.
                if (J.absf(J.angle_vers(a, J.atan2f_(cdz, cdx))) < 0.3f ||
                 J.absf(J.angle_vers(a, J.atan2f_(-cdz, -cdx))) < 0.3f ) continue;
                float hx = jx + J.cosf_(a) * 10f, hz = jz + J.sinf_(a) * 10f;
                float hh = hauteur(hx, hz), haut = rnd_entre(2.2f, 3.0f);
                poser_trs(1, J.c_roc(0.5f, haut * 0.55f, 0.35f, (uint)(930 + i), 0.5f), J.V3(hx, hh + haut / 2f - 0.3f, hz), J.V3(rnd_entre(-0.06f, 0.06f), -a, rnd_entre(-0.06f, 0.06f)), J.V3(1f, 1f, 1f), gris);
                // Each white plaque is moved 0.32 toward the circle's centre and turned with yaw
                // -a like its stone.
                poser_trs(8, J.c_boite(J.V3(0.06f, haut * 0.45f, 0.38f)), J.V3(hx - J.cosf_(a) * 0.32f, hh + haut / 2f, hz - J.sinf_(a) * 0.32f), J.V3(0f, -a, 0f), J.V3(1f, 1f, 1f), J.RVB(1f, 1f, 1f));
                J.obstacle(hx, hz, 0.6f, haut, hh);
            }
            /* à côté du jardin : un pot, une tige penchée et sa feuille */
            float kx = jx + cpx * 3.5f, kz = jz + cpz * 3.5f, hk = hauteur(kx, kz);
            poser_trs(2, J.c_cylindre(0.50f, 0.6f, 0.8f, 12, true), J.V3(kx, hk + 0.30f, kz), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.36f, 0.28f, 0.20f));
            poser_trs(2, J.c_cylindre(0.025f, 0.030f, 1.2f, 8, true), J.V3(kx + 0.15f, hk + 1.2f, kz), J.V3(0f, 0f, -0.3f), J.V3(1f, 1f, 1f), J.RVB(0.30f, 0.36f, 0.18f));
            poser_trs(5, J.c_ellipsoide(0.015f, 0.22f, 0.16f, 14), J.V3(kx, hk + 0.75f, kz), J.V3(0f, 0.4f, -0.3f), J.V3(1f, 1f, 1f), J.RVB(0.55f, 0.72f, 0.5f));
            J.obstacle(kx, kz, 0.65f, 0.8f, hk);
            /* la petite lueur au milieu du jardin */
            pos_lueur_chapelle = J.V3(jx, hauteur(jx, jz) + 1.6f, jz);
            /* des buissons en arc derrière le tertre */
            for (int i = 0; i < 9; i++)
            {
                // ccap + PI points away from the path. The nine bushes spread ±1.32 rad around
                // that back direction at radius 6.8 to 8.2.
                float a = ccap + J.PI + (i - 4) * 0.33f, r = rnd_entre(6.8f, 8.2f);
                float hx = mx + J.sinf_(a) * r, hz = mz + J.cosf_(a) * r;
                // Any bush closer than 2.5 to the entrance point is skipped.
                if (J.dist2d(hx, hz, sx, sz) < 2.5f) continue;
                float hh = hauteur(hx, hz), e = rnd_entre(0.7f, 1.1f);
                poser_trs(9, J.c_roc(0.9f, 0.75f, 0.9f, (uint)(950 + i), 0.6f), J.V3(hx, hh + 0.35f * e, hz), J.V3(0f, rnd() * J.TAU, 0f), J.V3(e, e, e), J.RVB(0.10f, 0.25f, 0.10f));
                // The three berries per bush are scattered and raised by the same scale e as the
                // bush.
                for (int s = 0; s < 3; s++)   /* des baies rouges */
                    poser_trs(0, J.c_ellipsoide(0.045f, 0.045f, 0.045f, 6), J.V3(hx + rnd_entre(-0.5f, 0.5f) * e, hh + (0.55f + rnd() * 0.4f) * e, hz + rnd_entre(-0.5f, 0.5f) * e), J.V3(0f, 0f, 0f), J.V3(1f, 1f, 1f), J.RVB(0.75f, 0.05f, 0.04f));
            }
        }
    }
}
