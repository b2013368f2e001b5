public static partial class C_monde
{
	/// <summary>
	/// Scatters marsh vegetation by rejection sampling: each of 230000 random points in x
	/// −780..780, z −1990..−1250 is tested and either dropped or sorted by terrain height into lily
	/// pads, reeds or tall grass. Dead trees and rocks follow, then the marsh water mesh and
	/// material.
	/// </summary>
	private static void construire_avalon()
	{
		Tab<Instance> roseaux = new Tab<Instance>();
		Tab<Instance> herbe = new Tab<Instance>();
		Tab<Instance> lys = new Tab<Instance>();
		for (int essai = 0; essai < 230000; essai++)
		{
			float x = rnd_entre(-780f, 780f), z = rnd_entre(-1990f, -1250f);
			// Above z = −1390 only an 80-wide strip centred on x = −300 is kept; below it the
			// whole width is used.
			if (z > -1390f && J.absf(x - -300f) > 40f) continue;
			float y = hauteur(x, z);
			// Points on a path survive only 5% of the time, so paths stay mostly bare.
			if (sur_chemin(x, z) && rnd() < 0.95f) continue;
			if (!C_lieux.lieux_herbe(x, z)) continue;
			// Height sets the kind: y below −0.7 gives lily pads, −0.7 up to about 0.1 gives
			// reeds, and anything higher gives grass with 55% odds. For example, y = 0.5 with
			// rnd() = 0.7 adds nothing.
			Instance inst; inst = new Instance();
			if (y < -0.7f)
			{
				// Nénuphars : rosettes plates
				if (rnd() > 0.04f) continue;
				float ech = rnd_entre(0.6f, 1.3f);
				// Pads are set at the fixed height −0.338 rather than at the terrain height, and
				// they are scaled only in x and z.
				inst.modele = J.m4_trs(J.V3(x, -0.338f, z), J.V3(0, rnd() * J.TAU, 0), J.V3(ech, 1f, ech));
				v3 teinte = J.mul3(J.RVB(0.5f, 0.75f, 0.4f), 0.7f + rnd() * 0.3f);
				inst.couleur = J.V4(teinte.x, teinte.y, teinte.z, 1f);
				lys.Ajout(inst);
			}
			else if (y < 0.099999994f)
			{
				// Roseaux le long des berges
				float ech = rnd_entre(0.8f, 1.5f);
				// Reeds are squeezed to 80% across their height, so each clump is taller than it
				// is wide.
				inst.modele = J.m4_trs(J.V3(x, y, z), J.V3(0, rnd() * J.TAU, 0), J.V3(ech * 0.8f, ech, ech * 0.8f));
				v3 teinte = J.mul3(J.lerp3(J.RVB(0.6f, 0.68f, 0.38f), J.RVB(0.78f, 0.7f, 0.42f), rnd()), 0.75f + rnd() * 0.25f);
				inst.couleur = J.V4(teinte.x, teinte.y, teinte.z, 1f);
				roseaux.Ajout(inst);
			}
			else if (rnd() <= 0.55f)
			{
				// Herbe haute des prairies humides
				float ech = rnd_entre(0.6f, 1.1f);
				inst.modele = J.m4_trs(J.V3(x, y, z), J.V3(0, rnd() * J.TAU, 0), J.V3(ech, ech * 0.9f, ech));
				v3 teinte = J.mul3(J.RVB(0.72f, 0.72f, 0.5f), 0.6f + rnd() * 0.3f);
				inst.couleur = J.V4(teinte.x, teinte.y, teinte.z, 1f);
				herbe.Ajout(inst);
			}
		}
		// Every instance list becomes one group: one uploaded mesh, one material and the whole
		// array. The grass tufts reuse the reed material, and the reeds get a clone with more wind
		// and translucency.
		Materiau mat_roseau = J.mat_simple(J.RVB(1f, 1f, 1f)); mat_roseau.vegetal = 3;
		mat_roseau.double_face = true; mat_roseau.sans_ombre_portee = true;
		mat_roseau.enveloppe = 0.8f; mat_roseau.translucide = 0.3f; mat_roseau.vent = 0.06f;
		mat_roseau.rugosite = 0.8f;
		g_herbe_marais = J.groupe_creer(J.envoyer(touffe_cartes(0.75f, 0.5f)), J.nouveau_mat(mat_roseau), herbe.d, herbe.n);
		Materiau mat_roseau_haut = mat_roseau.Clone(); mat_roseau_haut.vent = 0.11f; mat_roseau_haut.translucide = 0.4f;
		g_roseaux = J.groupe_creer(J.envoyer(touffe_cartes(0.45f, 1.7f)), J.nouveau_mat(mat_roseau_haut), roseaux.d, roseaux.n);
		Materiau mat_lys = J.mat_peint(J.RVB(1f, 1f, 1f), 3f, 0.25f);
		mat_lys.sans_ombre_portee = true; mat_lys.rugosite = 0.4f;
		// Lily pads are a 9-sided disc 0.01 thick.
		g_nenuphars = J.groupe_creer(J.envoyer(J.c_cylindre(0.32f, 0.32f, 0.01f, 9, true)), J.nouveau_mat(mat_lys), lys.d, lys.n);
		// Arbres morts et rochers
		v3 pierre = J.RVB(0.46f, 0.47f, 0.46f);
		// Of the 520 tries that pass the tests, the ones whose k is a multiple of 3 become rocks
		// and the rest become dead trees. The strip above z = −1390 gets none.
		for (int k = 0; k < 520; k++)
		{
			float x = rnd_entre(-790f, 790f), z = rnd_entre(-2000f, -1250f);
			if (z > -1390f || !libre(x, z) || sur_chemin_large(x, z) || gene(x, z, 2f)) continue;
			if (k % 3 != 0) arbre_mort(x, z);
			else rocher(x, z, rnd_entre(0.6f, 1.4f), rnd_entre(0.5f, 1.1f), pierre);
		}
		// Only the water mesh and its material are stored here. The box is 1820 by 930 and is not
		// placed by this method.
		m_eau_marais = J.envoyer(J.c_boite(J.V3(1820f, 0.02f, 930f)));
		Materiau mat_eau_marais = J.mat_simple(J.RVB(0.05f, 0.09f, 0.08f));
		mat_eau_marais.alpha = 0.92f; mat_eau_marais.eau = true; mat_eau_marais.sans_ombre_portee = true;
		mt_eau_marais = J.nouveau_mat(mat_eau_marais);
	}

	// Le Gorre : herbe, bruyère, arbres morts et rochers
	private static void construire_gorre()
	{
		Tab<Instance> herbe = new Tab<Instance>();
		Tab<Instance> bruyere = new Tab<Instance>();
		// Same sampling scheme as the marsh, for the band z −2800..−2050 with a corridor at x =
		// 330. Noise then splits each point between heather, bare ground and grass.
		for (int essai = 0; essai < 200000; essai++)
		{
			float x = rnd_entre(-780f, 780f), z = rnd_entre(-2800f, -2050f);
			if (z > -2210f && J.absf(x - 330f) > 40f) continue;
			float y = hauteur(x, z);
			// Keeps a 13-unit margin on each side of the river's centre line, riviere_z(x).
			if (J.absf(z - riviere_z(x)) < 13f) continue;
			if (!C_lieux.lieux_herbe(x, z)) continue;
			if (sur_chemin(x, z) && rnd() < 0.93f) continue;
			// The rock pass below calls fbm2 with the same arguments, so rocks fall on the same
			// noise patches.
			float t = J.fbm2(x * 0.04f, z * 0.04f, 57, 3);
			Instance inst; inst = new Instance();
			// When t > 0.12 but the heather roll fails, the else-if below sees t > −0.25 and the
			// point becomes grass. Where t < −0.25, 80% of points are left empty.
			if (t > 0.12f && rnd() < 0.6f)
			{
				float e = rnd_entre(0.6f, 1.15f);
				inst.modele = J.m4_trs(J.V3(x, y, z), J.V3(0, rnd() * J.TAU, 0), J.V3(e, e * rnd_entre(0.8f, 1.2f), e));
				v3 t2 = J.hsv(0.88f + rnd() * 0.08f, 0.1f, 0.8f + rnd() * 0.25f);
				inst.couleur = J.V4(t2.x, t2.y, t2.z, 1f);
				bruyere.Ajout(inst);
			}
			else if (t < -0.25f && rnd() < 0.8f) continue;
			else
			{
				float e = rnd_entre(0.55f, 1.05f);
				inst.modele = J.m4_trs(J.V3(x, y, z), J.V3(0, rnd() * J.TAU, 0), J.V3(e, e * 0.75f, e));
				v3 t2 = J.mul3(J.lerp3(J.RVB(0.95f, 1f, 0.72f), J.RVB(1.1f, 1.02f, 0.78f), rnd()), 0.68f + rnd() * 0.25f);
				inst.couleur = J.V4(t2.x, t2.y, t2.z, 1f);
				herbe.Ajout(inst);
			}
		}
		Materiau mat = J.mat_simple(J.RVB(1f, 1f, 1f)); mat.vegetal = 3;
		mat.double_face = true; mat.sans_ombre_portee = true;
		mat.enveloppe = 0.8f; mat.translucide = 0.3f; mat.vent = 0.12f;
		mat.rugosite = 0.8f;
		g_herbe_gorre = J.groupe_creer(J.envoyer(touffe_cartes(0.75f, 0.5f)), J.nouveau_mat(mat), herbe.d, herbe.n);
		// Heather uses a clone with vegetal 5 and less wind, on a smaller tuft card.
		Materiau mat_b = mat.Clone(); mat_b.vegetal = 5; mat_b.vent = 0.04f; mat_b.translucide = 0.15f;
		g_bruyere_gorre = J.groupe_creer(J.envoyer(touffe_cartes(0.6f, 0.38f)), J.nouveau_mat(mat_b), bruyere.d, bruyere.n);
		// Arbres morts et rochers
		v3 pierre = J.RVB(0.5f, 0.5f, 0.49f), sombre = J.RVB(0.38f, 0.38f, 0.37f);
		// A try with k divisible by 7 gives a dead tree. Otherwise a rock appears when noise is
		// low (t < −0.15) or k is divisible by 3, and other tries place nothing. Odd k picks the
		// light stone, even k the dark.
		for (int k = 0; k < 900; k++)
		{
			float x = rnd_entre(-790f, 790f), z = rnd_entre(-2810f, -2060f);
			if (z > -2210f && J.absf(x - 330f) > 40f) continue;
			if (!libre(x, z) || sur_chemin_large(x, z) || gene(x, z, 2f)) continue;
			float t = J.fbm2(x * 0.04f, z * 0.04f, 57, 3);
			if (k % 7 == 0) arbre_mort(x, z);
			else if (t < -0.15f || k % 3 == 0) rocher(x, z, rnd_entre(0.7f, 2.2f), rnd_entre(0.5f, 1.6f), k % 2 != 0 ? pierre : sombre);
		}
		// Rives de la rivière : quelques blocs épars près de l'eau
		for (int k = 0; k < 70; k++)
		{
			// Picks x in −550..−250 but skips within 8 of x = −400.
			float x = -400f + rnd_entre(-150f, 150f);
			if (J.absf(x - -400f) < 8f) continue;
			float rz = riviere_z(x);
			// Odd k puts the block north of the river and even k south, 11 to 15 from its centre.
			float signe = (k & 1) != 0 ? 1 : -1;
			float z = rz + signe * rnd_entre(11f, 15f);
			float hy = hauteur(x, z);
			// Blocks are sunk 1.5 below the ground and tilted by at most 0.2 on x and z.
			poser_trs(1, J.c_roc(rnd_entre(1.5f, 3.2f), rnd_entre(2.5f, 5f), rnd_entre(1.4f, 2.6f), J.hasard_u32(ref C_monde.rng), 0.5f),
				J.V3(x, hy - 1.5f, z), J.V3(rnd() * 0.2f, rnd() * J.TAU, rnd() * 0.2f), J.V3(1, 1, 1), sombre);
		}
	}

	// Le sud : herbe, bruyère, herbe sèche, arbres morts et rochers
	private static void construire_sud()
	{
		Tab<Instance> herbe = new Tab<Instance>();
		Tab<Instance> bruyere = new Tab<Instance>();
		Tab<Instance> seche = new Tab<Instance>();
		// Covers z −4420..−2860 in two bands split at z = −3640. The northern band has grass and
		// heather; the southern band has only sparse dry grass.
		for (int essai = 0; essai < 260000; essai++)
		{
			float x = rnd_entre(-780f, 780f), z = rnd_entre(-4420f, -2860f);
			bool norgales = z > -3640f;
			// Each band keeps its top strip only near a corridor: north of −3020 within 40 of x =
			// −200, north of −3830 within 40 of x = 250.
			if (!(norgales ? z > -3020f && J.absf(x - -200f) > 40f
				: z > -3830f && J.absf(x - 250f) > 40f)) continue;
			float y = hauteur(x, z);
			// The north needs y ≥ 0.8, while the south accepts down to −0.7.
			if (y < (norgales ? 0.8f : -0.70000005f)) continue;
			if (!C_lieux.lieux_herbe(x, z)) continue;
			if (sur_chemin(x, z) && rnd() < 0.93f) continue;
			Instance inst; inst = new Instance();
			if (norgales)
			{
				// Noise with seed 83 sends about 55% of the points above 0.18 to heather; all
				// other northern points become grass.
				float t = J.fbm2(x * 0.035f, z * 0.035f, 83, 3);
				if (t > 0.18f && rnd() < 0.55f)
				{
					float e = rnd_entre(0.6f, 1.15f);
					inst.modele = J.m4_trs(J.V3(x, y, z), J.V3(0, rnd() * J.TAU, 0), J.V3(e, e * rnd_entre(0.8f, 1.2f), e));
					v3 t2 = J.hsv(0.88f + rnd() * 0.08f, 0.1f, 0.8f + rnd() * 0.25f);
					inst.couleur = J.V4(t2.x, t2.y, t2.z, 1f);
					bruyere.Ajout(inst);
				}
				else
				{
					float e = rnd_entre(0.6f, 1.15f);
					inst.modele = J.m4_trs(J.V3(x, y, z), J.V3(0, rnd() * J.TAU, 0), J.V3(e, e * rnd_entre(0.8f, 1.2f), e));
					v3 t2 = J.hsv(0.18f + rnd() * 0.1f, 0.1f, 0.85f + rnd() * 0.25f);
					inst.couleur = J.V4(t2.x, t2.y, t2.z, 1f);
					herbe.Ajout(inst);
				}
			}
			else
			{
				// le reste : herbe sèche éparse
				if (rnd() > 0.35f) continue;
				float e = rnd_entre(0.5f, 1f);
				inst.modele = J.m4_trs(J.V3(x, y, z), J.V3(0, rnd() * J.TAU, 0), J.V3(e, e * 0.7f, e));
				v3 t2 = J.mul3(J.lerp3(J.RVB(1.1f, 0.98f, 0.7f), J.RVB(0.9f, 0.86f, 0.75f), rnd()), 0.6f + rnd() * 0.2f);
				inst.couleur = J.V4(t2.x, t2.y, t2.z, 1f);
				seche.Ajout(inst);
			}
		}
		Materiau mat = J.mat_simple(J.RVB(1f, 1f, 1f)); mat.vegetal = 3;
		mat.double_face = true; mat.sans_ombre_portee = true;
		mat.enveloppe = 0.8f; mat.translucide = 0.35f; mat.vent = 0.14f;
		mat.rugosite = 0.8f;
		g_herbe_n5 = J.groupe_creer(J.envoyer(touffe_cartes(0.75f, 0.55f)), J.nouveau_mat(mat), herbe.d, herbe.n);
		Materiau mat_b = mat.Clone(); mat_b.vegetal = 5; mat_b.vent = 0.04f; mat_b.translucide = 0.15f;
		g_bruyere_n5 = J.groupe_creer(J.envoyer(touffe_cartes(0.6f, 0.38f)), J.nouveau_mat(mat_b), bruyere.d, bruyere.n);
		// Dry grass uses a third clone with low translucency and little wind.
		Materiau mat_s = mat.Clone(); mat_s.translucide = 0.1f; mat_s.vent = 0.05f;
		g_herbe_t6 = J.groupe_creer(J.envoyer(touffe_cartes(0.7f, 0.42f)), J.nouveau_mat(mat_s), seche.d, seche.n);
		// Arbres morts et rochers
		v3 pierre = J.RVB(0.5f, 0.5f, 0.49f), sombre = J.RVB(0.38f, 0.38f, 0.37f), sable = J.RVB(0.46f, 0.44f, 0.4f);
		// The same band and corridor tests as above. In the north, k divisible by 9 gives a dead
		// tree, even k gives a rock (pale unless k is divisible by 3) and odd k gives nothing. In
		// the south, two thirds of the tries give dead trees and the rest give sandy rocks.
		for (int k = 0; k < 1600; k++)
		{
			float x = rnd_entre(-790f, 790f), z = rnd_entre(-4430f, -2870f);
			bool norgales = z > -3640f;
			if (!(norgales ? z > -3020f && J.absf(x - -200f) > 40f
				: z > -3830f && J.absf(x - 250f) > 40f)) continue;
			if (!libre(x, z) || sur_chemin_large(x, z) || gene(x, z, 2f)) continue;
			// In the north, low ground (below 0.6) gets no trees or rocks.
			if (hauteur(x, z) < 0.6f && norgales) continue;
			if (norgales)
			{
				if (k % 9 == 0) arbre_mort(x, z);
				else if (k % 2 == 0) rocher(x, z, rnd_entre(0.7f, 2f), rnd_entre(0.5f, 1.5f), k % 3 != 0 ? pierre : sombre);
			}
			else
			{
				if (k % 3 != 2) arbre_mort(x, z);
				else rocher(x, z, rnd_entre(0.6f, 1.8f), rnd_entre(0.4f, 1.2f), sable);
			}
		}
	}

	// La côte : herbe, ajoncs et rochers
	private static void construire_douvres()
	{
		Tab<Instance> herbe = new Tab<Instance>();
		Tab<Instance> ajonc = new Tab<Instance>();
		// Covers the coast, z −5230..−4480 with a corridor at x = −100 above z = −4640. Every kept
		// point becomes gorse or grass.
		for (int essai = 0; essai < 200000; essai++)
		{
			float x = rnd_entre(-780f, 780f), z = rnd_entre(-5230f, -4480f);
			float y0;
			if (z > -4640f && J.absf(x - -100f) > 40f) continue;
			// Only points at least 6 units on the −x side of cote7_x(z) are kept.
			if (x > cote7_x(z) - 6f) continue;
			y0 = hauteur(x, z);
			if (y0 < 0.8f) continue;
			if (!C_lieux.lieux_herbe(x, z)) continue;
			if (sur_chemin(x, z) && rnd() < 0.93f) continue;
			// Within 60 of (−120, −5130), 80% of points are dropped, thinning the cover there.
			if (J.dist2d(x, z, -120f, -5130f) < 60f && rnd() < 0.8f) continue;
			Instance inst; inst = new Instance();
			// herbe ou ajoncs
			float e = rnd_entre(0.6f, 1.15f);
			// The transform is built before the type is chosen, so gorse and grass share the same
			// size range.
			inst.modele = J.m4_trs(J.V3(x, y0, z), J.V3(0, rnd() * J.TAU, 0), J.V3(e, e * rnd_entre(0.8f, 1.2f), e));
			// Gorse needs noise above 0.28 and then a 50% roll; everything else becomes grass.
			if (J.fbm2(x * 0.04f, z * 0.04f, 113, 2) > 0.28f && rnd() < 0.5f)
			{
				v3 t2 = J.hsv(0.13f + rnd() * 0.03f, 0.55f, 0.95f + rnd() * 0.2f);
				inst.couleur = J.V4(t2.x, t2.y, t2.z, 1f);
				ajonc.Ajout(inst);
			}
			else
			{
				v3 t2 = J.hsv(0.22f + rnd() * 0.08f, 0.12f, 0.9f + rnd() * 0.25f);
				inst.couleur = J.V4(t2.x, t2.y, t2.z, 1f);
				herbe.Ajout(inst);
			}
		}
		Materiau mat = J.mat_simple(J.RVB(1f, 1f, 1f)); mat.vegetal = 3;
		mat.double_face = true; mat.sans_ombre_portee = true;
		mat.enveloppe = 0.8f; mat.translucide = 0.35f; mat.vent = 0.16f;
		mat.rugosite = 0.8f;
		g_herbe_d7 = J.groupe_creer(J.envoyer(touffe_cartes(0.78f, 0.55f)), J.nouveau_mat(mat), herbe.d, herbe.n);
		Materiau mat_b = mat.Clone(); mat_b.vegetal = 5; mat_b.vent = 0.05f; mat_b.translucide = 0.15f;
		g_ajonc_d7 = J.groupe_creer(J.envoyer(touffe_cartes(0.7f, 0.5f)), J.nouveau_mat(mat_b), ajonc.d, ajonc.n);
		// Rochers : clairs près de la côte, gris ailleurs
		v3 ruine = J.RVB(0.86f, 0.85f, 0.8f), gris = J.RVB(0.5f, 0.5f, 0.49f);
		for (int k = 0; k < 900; k++)
		{
			float x = rnd_entre(-790f, 790f), z = rnd_entre(-5240f, -4490f);
			if (z > -4640f && J.absf(x - -100f) > 40f) continue;
			if (!libre(x, z) || sur_chemin_large(x, z) || gene(x, z, 2f)) continue;
			if (hauteur(x, z) < 0.8f) continue;
			// Within 130 of the coast line, rocks are pale, larger (up to 2.2 wide and 1.6 tall)
			// and all kept. Elsewhere only tries with k divisible by 3 survive.
			bool c7 = x > cote7_x(z) - 130f;
			if (!c7 && k % 3 != 0) continue;
			float y = hauteur(x, z);
			float sx = rnd_entre(0.6f, c7 ? 2.2f : 1.4f), sy = rnd_entre(0.4f, c7 ? 1.6f : 1f);
			// Raised by a quarter of the rock's height so less of it is buried.
			v3 pos = J.V3(x, y + sy * 0.25f, z);
			poser_trs(1, J.c_roc(sx, sy, sx * rnd_entre(0.7f, 1.1f), J.hasard_u32(ref C_monde.rng), 0.5f),
				pos, J.V3(rnd() * 0.3f, rnd() * J.TAU, rnd() * 0.3f), J.V3(1, 1, 1), c7 ? ruine : gris);
			// Adds a collision obstacle sized from the same sx and sy, so the player cannot walk
			// through the rock.
			J.obstacle(x, z, sx * 0.85f, sy * 1.3f, y);
		}
	}

	/* Apparitions : sangliers autour de l'archer, gobelins autour de leur camp. */
	private static void apparaitre_sanglier()
	{
		// Up to 60 tries on a ring 18 to 45 from the archer; the first point that passes every
		// test spawns one boar. If all tries fail, nothing spawns.
		for (int essai = 0; essai < 60; essai++)
		{
			float a = hasard() * J.TAU, k = hasard_entre(18f, 45f);
			float x = J.archer.pos.x + J.cosf_(a) * k, z = J.archer.pos.z + J.sinf_(a) * k;
			// Keeps the point inside |x| ≤ 795 and z ≤ 395, and at least 48 from the goblin camp
			// at (160, 124).
			if (J.absf(x) > 795f || z > 395f) continue;
			if (hauteur(x, z) < -0.40000004f) continue;
			if (J.dist2d(x, z, 160f, 120f + 4f) < 48f) continue;
			v3 pos = J.V3(x, hauteur(x, z), z);
			if (C_monde.monde_gaste(x, z) > 0.2f) continue;
			if (C_monde.monde_dans_chateau(x, z, 8f)) continue;
			if (C_monde.gene(x, z, 1.2f)) continue;
			C_ennemis.ennemi_creer(C_ennemis.SANGLIER, pos, J.V3(0f, 0f, 0f));
			return;
		}
	}

	private static void apparaitre_gobelin()
	{
		// Up to 40 tries on a ring 5 to 26 around (160, 124), at least 12 from the archer. The
		// camp passed to ennemi_creer is exactly that centre, which is what renouveler_gobelins
		// and compter_pres match against.
		for (int essai = 0; essai < 40; essai++)
		{
			float a = hasard() * J.TAU, k = hasard_entre(5f, 26f);
			float x = 160f + J.cosf_(a) * k, z = 120f + 4f + J.sinf_(a) * k;
			if (C_monde.gene(x, z, 0.8f)) continue;
			if (J.dist2d(x, z, J.archer.pos.x, J.archer.pos.z) < 12f) continue;
			C_ennemis.ennemi_creer(C_ennemis.GOBELIN, J.V3(x, hauteur(x, z), z), J.V3(160f, hauteur(160f, 120f + 4f), 120f + 4f));
			return;
		}
	}

	/// <summary>
	/// Boars more than DISTANCE_OUBLI from the archer are deactivated and their model freed, unless
	/// they are charging. The ones kept are counted, and at most one new boar is spawned per call.
	/// </summary>
	private static void renouveler_sangliers()
	{
		int nb = 0;
		for (int k = 0; k < J.MAX_ENNEMIS; k++)
		{
			Ennemi e = J.ennemis[k];
			if (!J.ennemi_vivant(e) || e.espece != C_ennemis.SANGLIER) continue;
			if (J.dist2d(e.pos.x, e.pos.z, J.archer.pos.x, J.archer.pos.z) > DISTANCE_OUBLI && e.etat != C_ennemis.E_CHARGE)
			{ e.actif = false; J.mo_liberer(e.mo); }
			else nb++;
		}
		if (nb < MAX_SANGLIERS) apparaitre_sanglier();
	}

	/// <summary>
	/// Counts live non-elite goblins whose camp lies within 1 of (160, 124), which matches the camp
	/// apparaitre_gobelin assigns. At most one goblin is added per call.
	/// </summary>
	private static void renouveler_gobelins()
	{
		int nb = 0;
		for (int k = 0; k < J.MAX_ENNEMIS; k++)
			if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].espece == C_ennemis.GOBELIN && !J.ennemis[k].elite
				&& J.dist2d(J.ennemis[k].camp.x, J.ennemis[k].camp.z, 160f, 120f + 4f) < 1f) nb++;
		if (nb < MAX_GOBELINS) apparaitre_gobelin();
	}

	/// <summary>
	/// The length of the first dimension of CAMPS, i.e. the number of configured camps.
	/// </summary>
	private static int NB_CAMPS => C_monde.CAMPS.GetLength(0);

	/// <summary>
	/// Counts live, non-instance, non-elite enemies of the camp's species whose camp point lies
	/// within 1 of the camp centre; apparaitre_camp assigns exactly that centre.
	/// </summary>
	private static int compter_camp(int k)
	{
		CampSup c = CAMPS[k];
		int nb = 0;
		for (int i = 0; i < J.MAX_ENNEMIS; i++)
		{
			Ennemi e = J.ennemis[i];
			if (!J.ennemi_vivant(e) || e.instance || e.elite) continue;
			if (e.espece != c.espece) continue;
			if (J.dist2d(e.camp.x, e.camp.z, c.x, c.z) < 1f) nb++;
		}
		return nb;
	}

	/// <summary>
	/// Writes to stderr each camp below its max, with its count, and each chief number from 1 to 39
	/// that has no live enemy.
	/// </summary>
	public static void monde_camps_rapport()
	{
		for (int k = 0; k < NB_CAMPS; k++)
		{
			int nb = compter_camp(k);
			if (nb >= CAMPS[k].max) continue;
			J.fprintf(J.stderr, "camp « %s » (%.0f %.0f) : %d / %d\n", new object[] { CAMPS[k].nom, CAMPS[k].x, CAMPS[k].z, nb, CAMPS[k].max });
		}
		for (int c = 1; c < 40; c++)
		{
			bool vu = false;
			for (int k = 0; k < J.MAX_ENNEMIS; k++)
				if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].chef == c) vu = true;
			if (!vu) J.fprintf(J.stderr, "chef absent : n° %d\n", new object[] { c });
		}
	}

	/// <summary>
	/// Up to 40 tries in the camp's rmin..rmax ring; the first good point spawns one enemy, and a
	/// null result from ennemi_creer ends the call.
	/// </summary>
	private static void apparaitre_camp(int k)
	{
		CampSup c = CAMPS[k];
		for (int essai = 0; essai < 40; essai++)
		{
			float a = hasard() * J.TAU, r = hasard_entre(c.rmin, c.rmax);
			float x = c.x + J.cosf_(a) * r, z = c.z + J.sinf_(a) * r;
			if (C_monde.gene(x, z, 0.9f)) continue;
			if (J.dist2d(x, z, J.archer.pos.x, J.archer.pos.z) < 14f) continue;
			// South of z = −2020, spawns keep the same 13-unit river margin as the vegetation.
			if (z < -2020f && J.absf(z - riviere_z(x)) < 13f) continue;
			Ennemi e = C_ennemis.ennemi_creer(c.espece, J.V3(x, hauteur(x, z), z), J.V3(c.x, hauteur(c.x, c.z), c.z));
			if (e == null) return;
			// Picks a level between niv_min and niv_max. For example, with 3..5 the span is 3 and
			// hasard() = 0.5 gives 3 + 1 = 4. The modulo brings a product equal to the span back
			// to niv_min.
			C_ennemis.ennemi_fixer_niveau(e, c.niv_min + (int)(hasard() * (c.niv_max - c.niv_min + 1)) % (c.niv_max - c.niv_min + 1));
			C_ennemis.ennemi_teinter(e, c.teinte);
			e.nom_special = c.nom;
			// A non-unit scale is stored on the enemy and also written to node 0 of its model.
			if (c.echelle != 1f)
			{
				e.echelle = c.echelle;
				J.N(e.mo, 0).ech = J.V3(c.echelle, c.echelle, c.echelle);
			}
			return;
		}
	}

	/// <summary>
	/// Index 0 is unused; chiefs 1 to 39 start at 3, counted down by dt in maj_chefs.
	/// </summary>
	private static float[] minuteurs_chefs_init()
	{
		float[] m = new float[40];
		for (int c = 1; c < 40; c++) m[c] = 3f;
		return m;
	}

	private static void apparaitre_lande(int espece)
	{
		// The camp centre depends on the species, and any species not named falls back to (−224,
		// −104). Radii are doubled: bears 6..18, grey wolves 3..10, others 5..22.
		float cx = espece == C_ennemis.LOUP_GRIS ? 208f : espece == C_ennemis.OURS ? -165f : espece == C_ennemis.CHEVALIER ? 170f : -224f;
		float cz = espece == C_ennemis.LOUP_GRIS ? -156f : espece == C_ennemis.OURS ? -715f : espece == C_ennemis.CHEVALIER ? -835f : -104f;
		float rmin = (espece == C_ennemis.OURS ? 3f : espece == C_ennemis.LOUP_GRIS ? 1.5f : 2.5f) * 2f, rmax = (espece == C_ennemis.OURS ? 9f : espece == C_ennemis.LOUP_GRIS ? 5f : 11f) * 2f;
		for (int essai = 0; essai < 40; essai++)
		{
			float a = hasard() * J.TAU, r = hasard_entre(rmin, rmax);
			float x = cx + J.cosf_(a) * r, z = cz + J.sinf_(a) * r;
			// Bears need a clearance of 2 instead of 0.8.
			if (C_monde.gene(x, z, espece == C_ennemis.OURS ? 2f : 0.8f)) continue;
			if (J.dist2d(x, z, J.archer.pos.x, J.archer.pos.z) < 14f) continue;
			C_ennemis.ennemi_creer(espece, J.V3(x, hauteur(x, z), z), J.V3(cx, hauteur(cx, cz), cz));
			return;
		}
	}

	/// <summary>
	/// Unlike compter_camp, this accepts any camp point within radius r of the centre.
	/// </summary>
	private static int compter_pres(int espece, float cx, float cz, float r)
	{
		int nb = 0;
		for (int k = 0; k < J.MAX_ENNEMIS; k++)
		{
			Ennemi e = J.ennemis[k];
			if (J.ennemi_vivant(e) && !e.instance && e.espece == espece && !e.elite
				&& J.dist2d(e.camp.x, e.camp.z, cx, cz) < r) nb++;
		}
		return nb;
	}

	private static int compter(int espece)
	{
		int nb = 0;
		for (int k = 0; k < J.MAX_ENNEMIS; k++)
		{
			Ennemi e = J.ennemis[k];
			if (J.ennemi_vivant(e) && !e.instance && e.espece == espece && !e.elite) nb++;
		}
		return nb;
	}

	/* Point devant la caverne, en avance et de côté. */
	internal static v3 devant_caverne(float avance, float cote)
	{
		// Normalises the direction (−12, −56), whose length is about 57.27, to roughly (−0.21,
		// −0.98). avance moves along it from (48, 328) and cote moves along its perpendicular. For
		// example, avance 9 and cote 0 give about (46.1, 319.2).
		float dx = -12f, dz = -56f;
		float l = J.sqrtf_(dx * dx + dz * dz);
		dx /= l; dz /= l;
		float x = 48f + dx * avance - dz * cote, z = 328f + dz * avance + dx * cote;
		return J.V3(x, hauteur(x, z), z);
	}

	private static int compter_garde()
	{
		int nb = 0;
		for (int k = 0; k < J.MAX_ENNEMIS; k++)
		{
			Ennemi e = J.ennemis[k];
			if (!J.ennemi_vivant(e) || e.instance || e.elite || (e.espece != C_ennemis.SQUELETTE && e.espece != C_ennemis.SQUELETTE_ARCHER)) continue;
			// Guards get devant_caverne(9, 0) as their camp, about 9 from (48, 328), so the radius
			// of 30 includes them.
			if (J.dist2d(e.camp.x, e.camp.z, 48f, 328f) < 30f) nb++;
		}
		return nb;
	}

	/* La garde de la caverne : cinq places, jamais sous les yeux de l'archer. */
	private static void apparaitre_garde()
	{
		// Slots come from apparaitre_garde_places as (avance, cote) pairs. A slot is taken if any
		// live non-instance enemy is within 1.5 of it, and it is skipped within 18 of the archer.
		// The first usable slot ends the call, even if creation fails.
		for (int k = 0; k < GARDE_CAVERNE; k++)
		{
			v3 p = devant_caverne(apparaitre_garde_places[k, 0], apparaitre_garde_places[k, 1]);
			bool pris = false;
			for (int j = 0; j < J.MAX_ENNEMIS; j++)
				if (J.ennemi_vivant(J.ennemis[j]) && !J.ennemis[j].instance && J.dist2d(J.ennemis[j].pos.x, J.ennemis[j].pos.z, p.x, p.z) < 1.5f) pris = true;
			if (pris) continue;
			if (J.dist2d(p.x, p.z, J.archer.pos.x, J.archer.pos.z) < 18f) continue;
			// Slots 0, 1 and 4 get melee skeletons at level 9, or 10 for slot 4; the other slots
			// get skeleton archers. The heading atan2(−12, −56) uses the same direction as
			// devant_caverne.
			Ennemi e = C_ennemis.ennemi_creer(k >= 2 && k != 4 ? C_ennemis.SQUELETTE_ARCHER : C_ennemis.SQUELETTE, p, devant_caverne(9f, 0f));
			if (e != null)
			{
				C_ennemis.ennemi_fixer_niveau(e, k == 4 ? 10 : 9);
				e.cap = J.atan2f_(-12f, -56f); e.etat = C_ennemis.E_IDLE_HOSTILE;
			}
			return;
		}
	}

	/* La chapelle : un point à quatorze pas du centre. */
	private static v3 chapelle_cercle()
	{
		// The offset has length about 196.02, so the point is about (−18.57, 0, −981.07). y is 0
		// and is replaced by the terrain height in maj_chefs.
		float dx = 20f, dz = 195f;
		float l = J.sqrtf_(dx * dx + dz * dz);
		return J.V3(-20f + dx / l * 14f, 0f, -995f + dz / l * 14f);
	}

	// Le camp de chaque chef, où il revient
	private static v3 camp_du_chef(int c)
	{
		// Chief 4 and any number not listed fall to the default, a point 4.5 in front of the cave.
		switch (c)
		{
		case 1: return J.V3(161.5f, 0f, 121.5f);
		case 2: return J.V3(209f, 0f, -155f);
		case 3: return J.V3(-221.5f, 0f, -106f);
		case 5: return chapelle_cercle();
		case 6: return J.V3(432f, 0f, -133f);
		case 7: return J.V3(-514f, 0f, -60f);
		case 8: return J.V3(-564f, 0f, -932f);
		case 9: return J.V3(582f, 0f, -964f);
		case 10: return J.V3(504f, 0f, -596f);
		case 11: return J.V3(-516f, 0f, -598f);
		case 12: return J.V3(404f, 0f, -776f);
		case 13: return J.V3(-478f, 0f, -1110f);
		case 14: return J.V3(490f, 0f, -1784f);
		case 15: return J.V3(-480f, 0f, -1810f);
		case 16: return J.V3(596f, 0f, -2304f);
		case 17: return J.V3(-538f, 0f, -2249f);
		case 18: return J.V3(-222f, 0f, -2340f);
		case 19: return J.V3(505f, 0f, -2454.06f);
		case 20: return J.V3(-397f, 0f, -2466.44f);
		case 21: return J.V3(-463f, 0f, -2648f);
		case 22: return J.V3(-548f, 0f, -3160f);
		case 23: return J.V3(398f, 0f, -3336f);
		case 24: return J.V3(-57f, 0f, -3277f);
		case 25: return J.V3(-520f, 0f, -3454f);
		case 26: return J.V3(110f, 0f, -3478f);
		case 27: return J.V3(-278f, 0f, -3524f);
		case 28: return J.V3(-370f, 0f, -3906f);
		case 29: return J.V3(-406f, 0f, -3956f);
		case 30: return J.V3(-560f, 0f, -4096f);
		case 31: return J.V3(36f, 0f, -4090f);
		case 32: return J.V3(-260f, 0f, -4255f);
		case 33: return J.V3(544f, 0f, -4304f);
		case 34: return J.V3(440f, 0f, -5090f);
		case 35: return J.V3(-518f, 0f, -5106f);
		case 36: return J.V3(480f, 0f, -4610f);
		case 37: return J.V3(216f, 0f, -4958f);
		case 38: return J.V3(6f, 0f, -5010f);
		case 39: return J.V3(-130f, 0f, -5150f);
		default: return devant_caverne(4.5f, 0f);  /* devant la caverne */
		}
	}

	/// <summary>
	/// A chief that is alive keeps its timer at RETOUR_CHEF. An absent one counts down and respawns
	/// once the timer reaches zero and the archer is at least 12 from its camp. While the archer
	/// stays close, the timer stays at or below zero, so the chief returns as soon as the archer
	/// leaves.
	/// </summary>
	private static void maj_chefs(float dt)
	{
		for (int c = 1; c < 40; c++)
		{
			bool present = false;
			for (int k = 0; k < J.MAX_ENNEMIS; k++)
				if (J.ennemi_vivant(J.ennemis[k]) && J.ennemis[k].chef == c && !J.ennemis[k].instance) present = true;
			if (present) { minuteur_chefs[c] = RETOUR_CHEF; continue; }
			v3 camp = camp_du_chef(c);
			camp.y = hauteur(camp.x, camp.z);
			if ((minuteur_chefs[c] -= dt) > 0f) continue;
			if (J.dist2d(J.archer.pos.x, J.archer.pos.z, camp.x, camp.z) < 12f) continue;
			minuteur_chefs[c] = RETOUR_CHEF;
			// Chief 4 is sent to the guard point in front of the cave, and chiefs 4 and 5 start
			// hostile, each facing along its own offset direction.
			Ennemi e = C_ennemis.ennemi_creer_elite(c, camp, c == 4 ? devant_caverne(9f, 0f) : camp);
			if (e != null && c == 4) { e.cap = J.atan2f_(-12f, -56f); e.etat = C_ennemis.E_IDLE_HOSTILE; }
			if (e != null && c == 5) { e.cap = J.atan2f_(20f, 195f); e.etat = C_ennemis.E_IDLE_HOSTILE; }
		}
	}

	/// <summary>
	/// Tops up every group to its maximum. Each loop is bounded by the shortfall, and a failed
	/// spawn is not retried, so groups may stay short. All chief timers are then reset to 3.
	/// </summary>
	public static void monde_repeupler()
	{
		for (int k = compter(C_ennemis.SANGLIER); k < MAX_SANGLIERS; k++) apparaitre_sanglier();
		for (int k = compter_pres(C_ennemis.GOBELIN, 160f, 120f + 4f, 60f); k < MAX_GOBELINS; k++) apparaitre_gobelin();
		for (int k = compter_pres(C_ennemis.LOUP_GRIS, 208f, -156f, 60f); k < MAX_LOUPS; k++) apparaitre_lande(C_ennemis.LOUP_GRIS);
		for (int k = compter_pres(C_ennemis.BRIGAND, -224f, -104f, 60f); k < MAX_BRIGANDS; k++) apparaitre_lande(C_ennemis.BRIGAND);
		for (int k = 0; k < NB_CAMPS; k++)
			for (int n = compter_camp(k); n < CAMPS[k].max; n++) apparaitre_camp(k);
		for (int k = compter_pres(C_ennemis.OURS, -165f, -715f, 60f); k < MAX_OURS; k++) apparaitre_lande(C_ennemis.OURS);
		for (int k = compter_pres(C_ennemis.CHEVALIER, 170f, -835f, 60f); k < MAX_FELONS; k++) apparaitre_lande(C_ennemis.CHEVALIER);
		for (int k = compter_garde(); k < GARDE_CAVERNE; k++) apparaitre_garde();
		for (int c = 1; c < 40; c++) minuteur_chefs[c] = 3f;
	}
}
