/*
 * Builds the world's vegetation and a few landmarks: grass tufts and seven tree variants made of
 * textured cards, a forest placed band by band towards decreasing z, instanced grass and flowers,
 * and the stone circle, tower and practice targets. construire_foret first gets the forest
 * placement from a binary cache through foret_lire. On a miss it runs foret_placer and then
 * foret_ecrire. After that it builds one mesh per variant. The tree meshes draw only from their
 * own generator rng_veg, reseeded per variant, so they come out the same whether or not the cache
 * was used. Placement draws from the shared rng and registers every tree with obstacle(), so a
 * cache hit must restore both the obstacles and the rng value reached after placement.
 */
using UnityEngine;
using static J;

public static partial class C_monde {

    // Touffe d'herbe : trois cartes croisées (la silhouette de chaque brin est dessinée dans la matière).
    static Construction touffe_cartes(float larg, float haut) {
        // The three cards are 60° apart, at yaw 0.2, 1.25 and 2.29 rad, so seen from above they
        // form a six-pointed star. The sphere centre three units below the foot bends the normals
        // upward and outward.
        Construction c = new Construction();
        for (int k = 0; k < 3; k++) {
            float t = k * PI / 3f + 0.2f;
            v3 dos = V3(cosf_(t) * larg * 0.5f, 0, sinf_(t) * larg * 0.5f);
            v3 au_sol = V3(0, -0.03f, 0);   // légèrement enfoncée : pas de liseré au sol
            carte(c, au_sol, dos, V3(0, haut, 0), V3(0, -3f, 0), 0.85f, 0.55f, 1f);
        }
        return c;
    }

    // Une carte de végétal : un quad de `pied` à `pied + haut`, large de deux `demi_larg`. Ses normales penchent
    // vers la sphère de centre `centre` (courbe 0 : plates, 1 : sphériques). La couleur porte les UV de
    // l'atlas des végétaux (carte_uv : rouge u, vert v) et la lumière (bleu : ombre_pied au pied, ombre_haut en haut).
    static void carte(Construction c, v3 pied, v3 demi_larg, v3 haut, v3 centre, float courbe, float ombre_pied, float ombre_haut) {
        // The card's flat normal is taken from its width and height vectors. It is then turned to
        // face away from `centre`, measured from the card's midpoint (pied + haut/2).
        v3 nf = norm3(cross3(demi_larg, haut));
        bool retourne = dot3(nf, sub3(add3(pied, mul3(haut, 0.5f)), centre)) < 0;
        if (retourne) nf = mul3(nf, -1);
        // The vertex count before this card, so the four vertices appended below are o..o+3 and
        // the triangles can index them.
        uint o = (uint)c.s.n;
        for (int q = 0; q < 4; q++) {
            float u = carte_uv[q, 0], v = carte_uv[q, 1];
            // u in [0,1] maps to -1..+1 times demi_larg across the width. v = 0 sits at pied +
            // haut (the top) and v = 1 at pied. For example, u = 1, v = 0 gives pied + demi_larg +
            // haut.
            v3 p = add3(add3(pied, mul3(demi_larg, u * 2 - 1)), mul3(haut, 1 - v));
            // Each vertex normal blends the flat normal with the radial direction from `centre` by
            // `courbe` and is renormalised. With courbe 0.85, most of the bend is spherical. The
            // blue channel goes from ombre_haut at v = 0 to ombre_pied at v = 1.
            c_sommet(c, p, norm3(lerp3(nf, norm3(sub3(p, centre)), courbe)), V3(u, v, lerpf(ombre_haut, ombre_pied, v)));
        }
        // When the normal was flipped, the winding is reversed too, so the front face of the two
        // triangles stays on the side the normal points to.
        if (retourne) { c_tri(c, o, o + 2, o + 1); c_tri(c, o, o + 3, o + 2); }
        else { c_tri(c, o, o + 1, o + 2); c_tri(c, o, o + 2, o + 3); }
    }

    // Les quatre feuillus : hauteur du fût, rayon du tronc, hauteur et rayons (large, haut) de la couronne, bouquets.
    static readonly float[,] arbre_feuillu_F = {
        { 2.6f, 0.30f, 4.6f, 2.6f, 1.9f, 30 },    // le chêne
        { 3.2f, 0.24f, 5.0f, 1.9f, 2.3f, 28 },    // le hêtre, élancé
        { 2.2f, 0.34f, 4.2f, 3.0f, 1.7f, 32 },    // le châtaignier, large
        { 2.8f, 0.17f, 4.4f, 1.6f, 2.2f, 22 } };  // le bouleau
    // Les trois sapins : hauteur, rayon du tronc, bas des branches, rayon en bas, étages, cartes par étage.
    static readonly float[,] arbre_sapin_F = {
        { 8.2f, 0.26f, 1.2f, 2.4f, 8, 6 },
        { 7.4f, 0.22f, 1.6f, 1.9f, 7, 6 },        // élancé
        { 8.8f, 0.30f, 1.0f, 2.8f, 9, 7 } };      // trapu
    /// <summary>
    /// Keeps the low 24 bits of rng_veg and divides by 2^24, giving a float in [0, 1) with every
    /// step exactly representable. The largest value is 16777215/16777216.
    /// </summary>
    static float rnd_veg() { return (hasard_u32(ref rng_veg) & 0xFFFFFF) / (float)0x1000000; }
    // un axe au hasard, pour tourner les cartes d'un bouquet
    static v3 arbre_axe() { float t = rnd_veg() * TAU, e = (rnd_veg() * 2 - 1) * 1.5f; return V3(cosf_(e) * cosf_(t), sinf_(e), cosf_(e) * sinf_(t)); }

    // Un feuillu, pied à l'origine, haut d'environ 7 m : tronc et branches dans `bois`, bouquets de feuilles
    // (trois cartes croisées chacun) sur la couronne dans `feuillage`.
    static void arbre_feuillu(int variante, Construction bois, Construction feuillage) {
        // Reseeding from the variant makes each variant's mesh identical on every build, whatever
        // the main rng state.
        rng_veg = 101u + (uint)variante * 7919u;
        // ft is the trunk height, r the trunk radius, cy the crown centre height, and rx, ry the
        // horizontal and vertical crown radii, all read from row `variante` of the table.
        float ft = arbre_feuillu_F[variante, 0], r = arbre_feuillu_F[variante, 1], cy = arbre_feuillu_F[variante, 2];
        float rx = arbre_feuillu_F[variante, 3], ry = arbre_feuillu_F[variante, 4];
        v3 centre = V3(0, cy, 0), blanc = V3(1, 1, 1);
        c_ajouter(bois, PROFIL(8, 2, K(0, r * 1.4f, r * 1.4f, r * 1.4f), K(0.5f, r, r, r), K(ft, r * 0.8f, r * 0.8f, r * 0.8f), K(cy + ry * 0.5f, r * 0.3f, r * 0.3f, r * 0.3f)), m4_id(), blanc);
        // Five branches: yaw b·2.4 rad plus up to 1 rad of jitter spreads them around the trunk. A
        // tilt of 0.6 to 1.1 rad around z leans them out from vertical.
        for (int b = 0; b < 5; b++) {   // les maîtresses branches
            float l = rx * (0.7f + rnd_veg() * 0.3f);
            Matrix4x4 m = m4_euler(V3(0, b * 2.4f + rnd_veg(), 0.6f + rnd_veg() * 0.5f));
            // d is the branch direction (the rotated up axis). The attachment point a lies at a
            // random height between the top of the trunk and the crown centre.
            v3 d = m4_dir(m, V3(0, 1, 0)), a = V3(0, ft + rnd_veg() * (cy - ft), 0);
            // The cylinder is placed at a + d·l/2, half its length along d, and oriented by m.
            c_ajouter(bois, c_cylindre(r * 0.15f, r * 0.4f, l, 5, false), m4_mul(m4_translation(add3(a, mul3(d, l * 0.5f))), m), blanc);
        }
        int nb = (int)arbre_feuillu_F[variante, 5];
        for (int b = 0; b < nb; b++) {   // les bouquets : plus sombres au creux et dessous
            // t is the azimuth and e the elevation, within ±1.3 rad. f lies in [0.55, 1]; taking
            // the square root pushes most bunches towards the outer shell of the crown ellipsoid.
            float t = rnd_veg() * TAU, e = (rnd_veg() * 2 - 1) * 1.3f, f = 0.55f + 0.45f * sqrtf_(rnd_veg());
            v3 p = add3(centre, V3(cosf_(e) * cosf_(t) * rx * f, sinf_(e) * ry * f, cosf_(e) * sinf_(t) * rx * f));
            // Shade grows with depth f and with height. At f = 1, e = 1.3 it gives about 0.35 +
            // 0.4 + 0.145 = 0.895. At f = 0.55, e = -1.3 it gives about 0.425. The top of each
            // card is 0.25 brighter, capped at 1.
            float s = 1.2f + rx * 0.25f + rnd_veg() * 0.5f, ombre = 0.35f + 0.4f * f + 0.15f * sinf_(e);
            for (int k = 0; k < 3; k++) {
                // arbre_axe returns a random unit vector with elevation up to ±1.5 rad. The cross
                // product with a second one gives h perpendicular to dl, so each card lies in a
                // random plane.
                v3 dl = arbre_axe(), h = norm3(cross3(dl, arbre_axe()));
                // The foot is moved back by h·s/2 so the card is centred on the bunch point p.
                carte(feuillage, sub3(p, mul3(h, s * 0.5f)), mul3(dl, s * 0.5f), mul3(h, s), centre, 0.85f, ombre, minf(1, ombre + 0.25f));
            }
        }
    }

    // Un sapin, pied à l'origine, haut d'environ 8 m : le fût dans `bois` ; dans `feuillage`, des étages de
    // branches (cartes qui partent du fût et retombent), plus courtes vers la flèche.
    static void arbre_sapin(int variante, Construction bois, Construction feuillage) {
        // Same per-variant reseeding as the broadleaves, with another base value, so a fir's shape
        // depends only on its variant.
        rng_veg = 307u + (uint)variante * 7919u;
        float H = arbre_sapin_F[variante, 0], r = arbre_sapin_F[variante, 1], y0 = arbre_sapin_F[variante, 2], R = arbre_sapin_F[variante, 3];
        int ne = (int)arbre_sapin_F[variante, 4], nc = (int)arbre_sapin_F[variante, 5];
        c_ajouter(bois, PROFIL(7, 2, K(0, r * 1.3f, r * 1.3f, r * 1.3f), K(0.4f, r, r, r), K(H * 0.85f, r * 0.25f, r * 0.25f, r * 0.25f), K(H, 0.02f, 0.02f, 0.02f)), m4_id(), V3(1, 1, 1));
        for (int e = 0; e < ne; e++) {
            // t runs from 0 at the lowest tier to 1 at the top, and ne must be above 1 to avoid
            // dividing by zero. For variant 0 (H 8.2, y0 1.2, ne 8), tiers go from y 1.2 to 7.3,
            // and the branch length re goes from 2.4 down to 0.45, with ±10% jitter.
            float t = e / (ne - 1f), y = lerpf(y0, H - 0.9f, t), re = lerpf(R, 0.45f, t) * (0.9f + rnd_veg() * 0.2f);
            for (int k = 0; k < nc; k++) {
                // Cards are spaced evenly around the trunk with jitter under half a step. Each
                // tier is turned a further 0.7 rad so branches of successive tiers don't stack.
                float a = (k + rnd_veg() * 0.4f) * TAU / nc + e * 0.7f;
                v3 dir = V3(cosf_(a), 0, sinf_(a)), cote = V3(-sinf_(a), 0, cosf_(a));
                // Each card starts at the trunk slightly above the tier height. It reaches out re
                // along dir while dropping re·0.45, with a half width of re·0.45. The normals bend
                // away from a point one unit below the tier.
                carte(feuillage, V3(0, y + re * 0.2f, 0), mul3(cote, re * 0.45f), add3(mul3(dir, re), V3(0, -re * 0.45f, 0)), V3(0, y - 1, 0), 0.7f, 0.4f, 1);
            }
        }
        // The two spire cards lie along x (k = 1) and z (k = 0) and run from H - 1.5 to H + 0.1.
        for (int k = 0; k < 2; k++)   // la flèche : deux cartes croisées
            carte(feuillage, V3(0, H - 1.5f, 0), V3(k * 0.35f, 0, (1 - k) * 0.35f), V3(0, 1.6f, 0), V3(0, H - 2.5f, 0), 0.7f, 0.6f, 1);
    }

    // Le placement de la forêt est gardé dans un fichier, repéré par l'état du hasard au départ.
    static bool foret_lire(string f, Tab<Instance>[] inst) {
        // Any exception, including a truncated or short file, returns false before anything is
        // registered. Obstacles and instances are applied only after the whole file has been read.
        try {
            if (!System.IO.File.Exists(f)) return false;
            using var r = new System.IO.BinaryReader(System.IO.File.OpenRead(f));
            // The first word is the rng value before placement. A different seed means the cached
            // layout belongs to another world, so it is ignored.
            if (r.ReadUInt32() != rng) return false;
            // apres is the rng value after placement, and n is the number of obstacles, each
            // stored as x, z, r, h, y.
            uint apres = r.ReadUInt32(); int n = r.ReadInt32();
            Obstacle[] obs = new Obstacle[n];
            for (int i = 0; i < n; i++) obs[i] = new Obstacle(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            // The number of instance groups must equal the number of variant slots, or the file is
            // rejected.
            int nb = r.ReadInt32(); if (nb != inst.Length) return false;
            var lu = new Instance[nb][];
            // Each group stores its count, then per instance 16 floats of the matrix in indexer
            // order and 4 colour floats, matching foret_ecrire.
            for (int j = 0; j < nb; j++) { int k = r.ReadInt32(); lu[j] = new Instance[k]; for (int i = 0; i < k; i++) { Matrix4x4 mm = default; for (int t = 0; t < 16; t++) mm[t] = r.ReadSingle(); lu[j][i].modele = mm; lu[j][i].couleur = V4(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); } }
            for (int i = 0; i < n; i++) obstacle(obs[i].x, obs[i].z, obs[i].r, obs[i].h, obs[i].y);
            for (int j = 0; j < nb; j++) foreach (Instance ins in lu[j]) inst[j].Ajout(ins);
            // Restoring the post-placement state makes every later draw from rng the same as if
            // foret_placer had run.
            rng = apres;
            return true;
        } catch { return false; }
    }
    /// <summary>
    /// rng0 and n0 are the rng value and obstacle count before placement. Only the obstacles added
    /// since n0 are written, and rng at this moment is the post-placement state. A write error is
    /// swallowed, so the next start simply places again.
    /// </summary>
    static void foret_ecrire(string f, Tab<Instance>[] inst, uint rng0, int n0) {
        try {
            using var w = new System.IO.BinaryWriter(System.IO.File.Create(f));
            w.Write(rng0); w.Write(rng); w.Write(obstacles.n - n0);
            for (int i = n0; i < obstacles.n; i++) { var o = obstacles.d[i]; w.Write(o.x); w.Write(o.z); w.Write(o.r); w.Write(o.h); w.Write(o.y); }
            w.Write(inst.Length);
            for (int j = 0; j < inst.Length; j++) { w.Write(inst[j].n); for (int i = 0; i < inst[j].n; i++) { Instance ins = inst[j].d[i]; for (int t = 0; t < 16; t++) w.Write(ins.modele[t]); w.Write(ins.couleur.x); w.Write(ins.couleur.y); w.Write(ins.couleur.z); w.Write(ins.couleur.w); } }
        } catch { }
    }

    // Forêt 3.2.3 : les arbres, bande après bande, du camp vers le nord.
    static void foret_placer(Tab<Instance>[] inst) {
        // This first band has no attempt cap. The loop runs until 3500 points have passed the
        // spacing and libre tests.
        int arbres = 0;
        while (arbres < 3500) {
            float x = rnd_entre(-820, 820), z = rnd_entre(-390, 420);
            // l is the distance to the nearest edge of the band rectangle, x within ±810 and z
            // between -400 and 410. It steers the fir chance through lisser.
            float l = minf(minf(810 - absf(x), 410 - z), z + 400);
            bool pres = sqrtf_(x * x + z * z) < 32;       // le camp au centre doit rester dégagé
            // A point within 32 of the origin, or not libre, is redrawn.
            if (pres || !libre(x, z)) continue;
            arbres++;
            float y = hauteur(x, z); float s = 0.85f + rnd() * 0.6f; float yaw = rnd() * TAU;
            bool sapin = rnd() < 0.25f + 0.5f * lisser(260, 60, l);
            var ins = new Instance();
            ins.modele = m4_trs(V3(x, y, z), V3(0, yaw, 0), V3(s, s * rnd_entre(0.92f, 1.1f), s));
            if (sapin) {
                v3 col = hsv(0.30f + rnd() * 0.08f, 0.08f, 0.9f + rnd() * 0.15f);
                ins.couleur = V4(col.x, col.y, col.z, 1);
                // Slots 0..NB_FEUILLUS-1 hold broadleaves and the following NB_SAPINS slots hold
                // firs, the same order construire_foret uses to build meshes.
                int variante = NB_FEUILLUS + (int)(hasard_u32(ref rng) % NB_SAPINS);
                inst[variante].Ajout(ins);
                // The obstacle radius and height scale with s: 0.4s by 8s for firs, 0.5s by 7s for
                // broadleaves.
                obstacle(x, z, 0.4f * s, 8 * s, y);
            } else {
                // 8% of broadleaves get one fixed tint; the rest get a random hue in 0.10 to 0.24.
                v3 col = rnd() < 0.08f ? RVB(1.45f, 1f, 0.42f) : hsv(0.10f + rnd() * 0.14f, 0.1f, 0.88f + rnd() * 0.2f);
                ins.couleur = V4(col.x, col.y, col.z, 1);
                int variante = (int)(hasard_u32(ref rng) % NB_FEUILLUS);
                inst[variante].Ajout(ins);
                obstacle(x, z, 0.5f * s, 7 * s, y);
            }
        }
        // Deuxième bande : grille dérobée, chaque point tiré au sort.
        fg_raz();
        // The loop ends after 5000 trees or 80000 attempts, whichever comes first. fg_pres with
        // radius 6.5 against the points recorded by fg_ajout since fg_raz keeps trees apart.
        for (int places = 0, essais = 0; places < 5000 && essais < 80000; essais++) {
            float cx = rnd_entre(-820, 820), cz = rnd_entre(-1220, -410);
            bool pres = fg_pres(cx, cz, 6.5f);
            if (pres || !libre(cx, cz) || sur_chemin_large(cx, cz)) continue;
            // Only z ≤ -570 is kept, so the part of the drawn range between -570 and -410 stays
            // empty.
            if (cz > -570) continue;
            pres = fg_pres(cx, cz, 6.5f);
            if (pres) continue;
            places++;
            fg_ajout(cx, cz);
            float y = hauteur(cx, cz); float s = 0.95f + rnd() * 0.55f; float yaw = rnd() * TAU;
            bool sapin = rnd() < 0.6f;
            var ins = new Instance();
            ins.modele = m4_trs(V3(cx, y, cz), V3(0, yaw, 0), V3(s, s * rnd_entre(0.95f, 1.15f), s));
            if (sapin) {
                v3 col = hsv(0.33f + rnd() * 0.06f, 0.1f, 0.62f + rnd() * 0.12f);
                ins.couleur = V4(col.x, col.y, col.z, 1);
                int variante = NB_FEUILLUS + (int)(hasard_u32(ref rng) % NB_SAPINS);
                inst[variante].Ajout(ins);
                obstacle(cx, cz, 0.4f * s, 8 * s, y);
            } else {
                v3 col = hsv(0.13f + rnd() * 0.08f, 0.22f, 0.58f + rnd() * 0.12f);
                ins.couleur = V4(col.x, col.y, col.z, 1);
                int variante = (int)(hasard_u32(ref rng) % NB_FEUILLUS);
                inst[variante].Ajout(ins);
                obstacle(cx, cz, 0.5f * s, 7 * s, y);
            }
        }
        // Troisième bande : grille plus lâche, hors de l'eau.
        fg_raz();
        for (int places = 0, essais = 0; places < 2600 && essais < 60000; essais++) {
            float cx = rnd_entre(-820, 820), cz = rnd_entre(-2030, -1220);
            bool pres = fg_pres(cx, cz, 7.5f);
            if (pres || !libre(cx, cz) || sur_chemin_large(cx, cz)) continue;
            // Only z ≤ -1380 is kept in this band. Points below height -0.2 or within 24 of (40,
            // -1720) are also skipped.
            if (cz > -1380) continue;
            if (hauteur(cx, cz) < -0.19999999f) continue;        // pas dans l'eau
            if (dist2d(cx, cz, 40, -1720) < 24) continue;
            pres = fg_pres(cx, cz, 7.5f);
            if (pres) continue;
            places++;
            fg_ajout(cx, cz);
            float y = hauteur(cx, cz); float s = 0.80f + rnd() * 0.5f; float yaw = rnd() * TAU;
            var ins = new Instance();
            // Trees here sink 0.1, lean up to ±0.06 rad on x and z, and are 1.15 times wider and
            // 0.80 to 0.95 times as tall.
            ins.modele = m4_trs(V3(cx, y - 0.10f, cz), V3(rnd_entre(-0.06f, 0.06f), yaw, rnd_entre(-0.06f, 0.06f)),
                                V3(s * 1.15f, s * rnd_entre(0.80f, 0.95f), s * 1.15f));
            bool sapin = rnd() < 0.12f;   // pins rares
            v3 col = sapin ? hsv(0.36f, 0.06f, 0.55f + rnd() * 0.1f) : hsv(0.20f + rnd() * 0.06f, 0.05f, 0.7f + rnd() * 0.15f);
            ins.couleur = V4(col.x, col.y, col.z, 1);
            int variante = (int)(sapin ? NB_FEUILLUS + (hasard_u32(ref rng) % NB_SAPINS) : hasard_u32(ref rng) % NB_FEUILLUS);
            inst[variante].Ajout(ins);
            obstacle(cx, cz, 0.45f * s, 7 * s, y);
        }
        // Quatrième bande, avec un bosquet serré autour de (-230, -2330).
        fg_raz();
        for (int places = 0, essais = 0; places < 3400 && essais < 90000; essais++) {
            float x = rnd_entre(-820, 820), z = rnd_entre(-2840, -2030);
            bool dans = dist2d(x, z, -230, -2330) < 95;
            // Every fourth attempt is redrawn inside the grove disc of radius 95. sqrt(rnd())
            // makes the density uniform over the disc's area. Such points are always marked as in
            // the grove.
            if (essais % 4 == 0) { float t = rnd() * TAU; float d = sqrtf_(rnd()) * 95; x = -230 + cosf_(t) * d; z = -2330 + sinf_(t) * d; dans = true; }
            // Spacing is 5 inside the grove and 7 outside.
            if (fg_pres(x, z, dans ? 5f : 7f) || !libre(x, z) || sur_chemin_large(x, z)) continue;
            // Above z = -2200, only a 40-wide corridor either side of x = 330 is allowed.
            if (z > -2200 && absf(x - 330) > 40) continue;
            // This also rejects grove draws that fall outside the band's z range.
            if (z > -2030) continue;
            // Outside the grove, fbm2 noise below -0.08 leaves clearings.
            if (!dans && fbm2(x * 0.006f, z * 0.006f, 71, 2) < -0.08f) continue;
            if (dans && dist2d(x, z, -230, -2330) < 16f) continue;   // le cœur du bosquet reste libre
            float rep = dans ? 5f : 7f;
            bool pres = fg_pres(x, z, rep);
            if (pres) continue;
            places++;
            fg_ajout(x, z);
            float y = hauteur(x, z); float s = 0.9f + rnd() * 0.6f; float yaw = rnd() * TAU;
            bool sapin = rnd() < (dans ? 0.85f : 0.68f);
            var ins = new Instance();
            ins.modele = m4_trs(V3(x, y - 0.05f, z), V3(0, yaw, 0), V3(s, s * rnd_entre(1f, 1.25f), s));
            v3 col = sapin ? hsv(0.35f + rnd() * 0.05f, 0.12f, (dans ? 0.5f : 0.62f) + rnd() * 0.12f) : hsv(0.17f + rnd() * 0.05f, 0.05f, 0.92f + rnd() * 0.15f);
            ins.couleur = V4(col.x, col.y, col.z, 1);
            int variante = (int)(sapin ? NB_FEUILLUS + (hasard_u32(ref rng) % NB_SAPINS) : hasard_u32(ref rng) % NB_FEUILLUS);
            inst[variante].Ajout(ins);
            obstacle(x, z, (sapin ? 0.4f : 0.45f) * s, 8 * s, y);
        }
        // Trois dernières bandes (bande 5, 6, 7) : chacune son bosquet (centre px, pz, rayon pr)
        // et, au-delà de son seuil, un seul couloir d'arbres autour de mi_x.
        for (int bande = 5; bande <= 7; bande++) {
            fg_raz();
            // Per-band parameters: fh is the tree cap, cz0..cz1 the z range, mi_x the corridor
            // centre, seuil the corridor limit, and px, pz, pr the grove. For example, band 5
            // spans z -2830 to -3640 with a grove of radius 165 at (-500, -3430).
            int fh = bande == 6 ? 1700 : bande == 5 ? 3600 : 2600;
            float cz0 = bande == 6 ? -3640 : bande == 5 ? -2830 : -4450, cz1 = bande == 6 ? -4450 : bande == 5 ? -3640 : -5260;
            float mi_x = bande == 6 ? 250 : bande == 5 ? -200 : -100;
            float seuil = bande == 6 ? -3850 : bande == 5 ? -3040 : -4660;
            float px = bande == 6 ? -360 : bande == 5 ? -500 : -330, pz = bande == 6 ? -3900 : bande == 5 ? -3430 : -5070;
            float pr = bande == 6 ? 150 : bande == 5 ? 165 : 125;
            for (int places = 0, essais = 0; places < fh && essais < 90000; essais++) {
                float x = rnd_entre(-820, 820), z = rnd_entre(cz1 - 10, cz0 - 10);
                // One attempt in three is redrawn inside the grove, uniform by area. That can land
                // outside the band, and the z test below removes such points.
                if (essais % 3 == 0) { float t = rnd() * TAU; float d = sqrtf_(rnd()) * pr; x = px + cosf_(t) * d; z = pz + sinf_(t) * d; }
                bool dans = dist2d(x, z, px, pz) < pr;
                if (fg_pres(x, z, dans ? 5.5f : 7.5f) || !libre(x, z) || sur_chemin_large(x, z)) continue;
                // North of seuil + 30, only the corridor within 40 of mi_x keeps trees.
                if (z > seuil + 30f && absf(x - mi_x) > 40) continue;
                if (z > cz0 - 10) continue;
                // The noise threshold differs per band (0.02, 0.12, 0.06 for bands 5, 6, 7).
                // Higher values clear more ground outside the grove.
                if (!dans) { float f2 = fbm2(x * 0.006f, z * 0.006f, 73 + bande, 2); if (f2 < (bande == 6 ? 0.12f : bande == 5 ? 0.02f : 0.06f)) continue; }
                float y = hauteur(x, z);
                // Ground below 0.6 is skipped.
                if (y < 0.6f) continue;    // pas dans les écuelles d'eau
                float rep = dans ? 5.5f : 7.5f;
                bool pres = fg_pres(x, z, rep);
                if (pres) continue;
                places++;
                fg_ajout(x, z);
                float s = 0.95f + rnd() * 0.6f; float yaw = rnd() * TAU;
                // hr is the fir probability. Band 6 is mostly firs inside its grove (0.75) and
                // band 7 has the fewest (0.25 and 0.15).
                float hr0 = rnd(), hr = bande == 6 ? (dans ? 0.75f : 0.3f) : bande == 5 ? (dans ? 0.4f : 0.35f) : (dans ? 0.25f : 0.15f);
                bool sapin = hr0 < hr;
                var ins = new Instance();
                // Outside band 6, broadleaves are widened by 1.15 on x and z.
                ins.modele = m4_trs(V3(x, y - 0.05f, z), V3(0, yaw, 0), V3(s * (bande != 6 && !sapin ? 1.15f : 1), s * rnd_entre(1.0f, 1.2f), s * (bande != 6 && !sapin ? 1.15f : 1)));
                v3 col = bande == 7 ? (sapin ? hsv(0.33f + rnd() * 0.04f, 0.10f, 0.62f + rnd() * 0.12f) : hsv(0.20f + rnd() * 0.08f, 0.14f, 0.80f + rnd() * 0.20f))
                       : bande == 5 ? (sapin ? hsv(0.34f + rnd() * 0.05f, 0.10f, 0.60f + rnd() * 0.14f) : hsv(0.15f + rnd() * 0.10f, 0.12f, 0.78f + rnd() * 0.20f))
                       :              (sapin ? hsv(0.25f, 0.08f, 0.40f + rnd() * 0.12f) : hsv(0.10f + rnd() * 0.05f, 0.30f, 0.48f + rnd() * 0.15f));
                ins.couleur = V4(col.x, col.y, col.z, 1);
                int variante = (int)(sapin ? NB_FEUILLUS + (hasard_u32(ref rng) % NB_SAPINS) : hasard_u32(ref rng) % NB_FEUILLUS);
                inst[variante].Ajout(ins);
                obstacle(x, z, (sapin ? 0.4f : 0.5f) * s, 8 * s, y);
            }
        }
    }

    // Arbres de la Forêt 3.2.3 : placement (lu dans le fichier ou tiré puis écrit), matières, groupes.
    static void construire_foret() {
        // One instance list per variant, broadleaves first, then firs.
        Tab<Instance>[] inst = nouveaux<Tab<Instance>>(NB_FEUILLUS + NB_SAPINS); raz(inst);
        string f = System.IO.Path.Combine(dossier_jeu, "broceliande-foret-3.2.3.bin");
        // rng0 and n0 are captured before placement so the cache records the starting seed and
        // only the obstacles added by it.
        if (!foret_lire(f, inst)) { uint rng0 = rng; int n0 = obstacles.n; foret_placer(inst); foret_ecrire(f, inst, rng0, n0); }
        Materiau mat_bois;
        var m = mat_peint(RVB(0.34f, 0.29f, 0.24f), 2.2f, 0.45f);
        m.bruit_etirement = 0.15f;
        // The remaining fields are set on the descriptor before nouveau_mat creates the material.
        m.repere_objet = true;
        m.rugosite = 0.9f; m.tex=14; m.tex_echelle=1.1f; m.tex_relief=1.3f; m.tex_teinte=0.3f;
        mat_bois = nouveau_mat(m);
        Materiau mat_feuilles;
        var mf = mat_simple(RVB(1, 1, 1));
        mf.vegetal = 1; mf.double_face = true; mf.enveloppe = 0.9f; mf.translucide = 0.6f; mf.vent = 0.012f; mf.rugosite = 0.85f;
        mat_feuilles = nouveau_mat(mf);
        Materiau mat_aiguilles;
        // Needles start from a clone of the leaf settings and change only the vegetal index,
        // translucency, wind and roughness.
        var mp = mf.Clone(); mp.vegetal = 2; mp.translucide = 0.25f; mp.vent = 0.006f; mp.rugosite = 0.8f;
        mat_aiguilles = nouveau_mat(mp);
        for (int k = 0; k < NB_FEUILLUS + NB_SAPINS; k++) {
            Construction cb = new Construction(), cf = new Construction();
            if (k < NB_FEUILLUS) arbre_feuillu(k, cb, cf); else arbre_sapin(k - NB_FEUILLUS, cb, cf);
            // A variant with no placed trees gets no group, and its constructions are released.
            // g_bois[k] and g_feuillage[k] are left unset for it.
            if (inst[k].n == 0) { c_liberer(cb); c_liberer(cf); continue; }
            Instance[] a = new Instance[inst[k].n];
            // The wood group gets copies of the instances with white colour, so the per-tree tint
            // drawn at placement reaches only the foliage, which uses inst[k].d directly.
            for (int i = 0; i < inst[k].n; i++) { a[i] = inst[k].d[i]; a[i].couleur = V4(1, 1, 1, 1); }
            g_bois[k] = groupe_creer(envoyer(cb), mat_bois, a, inst[k].n);
            g_feuillage[k] = groupe_creer(envoyer(cf), k < NB_FEUILLUS ? mat_feuilles : mat_aiguilles, inst[k].d, inst[k].n);
        }
    }

    // Herbe par-dessus la lande : un disque dense autour du camp, puis un semis plus large ;
    // quelques touffes de fleurs parmi elle.
    static void construire_herbe() {
        var herbe = new Tab<Instance>();
        var fleurs = new Tab<Instance>();
        for (int i = 0; i < 190000; i++) {
            float x, z;
            // The first 110000 draws are spread uniformly over a disc of radius 240 around the
            // origin; sqrt keeps the density even over its area.
            if (i < 110000) { float t = rnd() * TAU; float d = sqrtf_(rnd()) * 240; x = cosf_(t) * d; z = sinf_(t) * d; }
            else {
                // The remaining 80000 draws cover the wider rectangle. Points inside the disc are
                // skipped so it isn't seeded twice.
                x = rnd_entre(-780, 780); z = rnd_entre(-370, 380);
                // … hors du disque central, déjà semé.
                if (x*x + z*z < 240f*240f) continue;
            }
            float y = hauteur(x, z);
            // Points below height -0.3, points for which monde_dans_lande returns true, and points
            // where monde_gaste exceeds 0.5 are skipped.
            if (y < -0.3f || monde_dans_lande(x, z) || monde_gaste(x, z) > 0.5f) continue;
            // La ville et les lieux écartent l'herbe de leurs sols.
            if (!C_ville.ville_herbe(x, z)) continue;
            if (!C_lieux.lieux_herbe(x, z)) continue;
            // Les chemins s'éclaircissent : l'herbe y est rare.
            if (sur_chemin(x, z) && rnd() < 0.92f) continue;
            float s = 0.6f + rnd() * 0.7f;
            var ins = new Instance();
            ins.modele = m4_trs(V3(x, y, z), V3(0, rnd() * TAU, 0), V3(s, s * rnd_entre(0.7f, 1.2f), s));
            // 7% of the tufts go to the flower group with a white tint; the others get a random
            // hue in 0.16 to 0.28.
            bool jaune = rnd() < 0.07f;
            v3 col = jaune ? RVB(1.0f, 1.0f, 1.0f) : hsv(0.16f + rnd() * 0.12f, 0.1f, 0.8f + rnd() * 0.3f);
            ins.couleur = V4(col.x, col.y, col.z, 1);
            if (jaune) fleurs.Ajout(ins); else herbe.Ajout(ins);
        }
        var mh = mat_simple(RVB(1, 1, 1));
        mh.vegetal = 3; mh.double_face = true; mh.sans_ombre_portee = true; mh.enveloppe = 0.8f; mh.translucide = 0.35f; mh.vent = 0.09f; mh.rugosite = 0.75f;
        // Grass and flowers share one material setup and differ in the vegetal index and tuft
        // size.
        g_herbe = groupe_creer(envoyer(touffe_cartes(0.75f, 0.5f)), nouveau_mat(mh), herbe.d, herbe.n);
        var mfl = mh.Clone(); mfl.vegetal = 4;
        g_fleurs = groupe_creer(envoyer(touffe_cartes(0.7f, 0.45f)), nouveau_mat(mfl), fleurs.d, fleurs.n);
    }

    // Le cercle de pierres : onze pierres levées autour d'une pierre plate, un mât planté au centre.
    static void construire_cercle() {
		const float r = 10f;
		for (int k = 0; k < 11; k++) {
			// The 11 stones sit evenly on a circle of radius 10 around (64, 52). A yaw of -t turns
			// each one with its position on the ring.
			float t = k / 11f * TAU; float x0 = 64 + cosf_(t) * r; float z0 = 52 + sinf_(t) * r;
			float h0 = 2.6f + rnd() * 1.6f;
			float y0 = hauteur(x0, z0);
			// The stone is raised by half its height minus 0.3, so its base sinks into the ground.
			// It gets a small random tilt on x and z.
			poser_trs(1, c_roc(0.6f, h0 * 0.56f, 0.36f, (uint)(31 + k), 0.6f), V3(x0, y0 + h0 / 2 - 0.3f, z0), V3((rnd()-0.5f)*0.12f, -t, (rnd()-0.5f)*0.12f), V3(1, 1, 1), GRIS_PIERRE);
			obstacle(x0, z0, 0.75f, h0, y0);
		}
		float jy = hauteur(64, 52);
		poser_trs(1, c_roc(1.3f, 1.3f, 1.3f, 77, 0.45f), V3(64, jy + 0.45f, 52), V3(0, 0, 0), V3(1.2f, 0.6f, 1f), GRIS_PIERRE);
		// The flat central stone is scaled to 1.2 by 0.6 by 1 and blocks a radius of 1.4.
		obstacle(64, 52, 1.4f, 1.5f, jy);
		// Sur la pierre : un mât, sa traverse, une tige et une boule au sommet.
		var gui = m4_trs(V3(64, jy + 0.6f, 52), V3(0, 0, 0.06f), V3(1, 1, 1));
		// Each mast piece is positioned in the tilted frame gui, so the whole assembly leans 0.06
		// rad together.
		poser(5, c_boite(V3(0.09f, 1.3f, 0.025f)), m4_mul(gui, m4_translation(V3(0, 0.65f, 0))), RVB(0.86f, 0.87f, 0.88f));
		poser(6, c_boite(V3(0.5f, 0.07f, 0.08f)), m4_mul(gui, m4_translation(V3(0, 1.3f, 0))), RVB(1f, 1f, 1f));
		poser(0, c_cylindre(0.03f, 0.03f, 0.3f, 8, true), m4_mul(gui, m4_translation(V3(0, 1.48f, 0))), RVB(0.23f, 0.14f, 0.09f));
		poser(6, c_ellipsoide(0.06f, 0.06f, 0.06f, 12), m4_mul(gui, m4_translation(V3(0, 1.66f, 0))), RVB(1f, 1f, 1f));
		// The halo point is 2.4 above the ground at the circle's centre.
		pos_halo = V3(64, jy + 2.4f, 52);
    }

    // La tour : cylindre, créneaux épars au sommet, éboulis autour.
    static void construire_tour() {
		float y0 = hauteur(-80, 96);
		// The cylinder is 9 high, centred 4.5 above the ground.
		poser_trs(4, c_cylindre(4.4f, 4.4f + 0.3f, 9, 18, false), V3(-80, y0 + 4.5f, 96), V3(0, 0, 0), V3(1, 1, 1), RVB(0.62f, 0.62f, 0.68f));
		for (int k = 0; k < 18; k++) {
			// Only even slots are considered, and 30% of those are dropped, so at most 9 of the 18
			// battlements remain.
			if (k % 2 == 1 || rnd() < 0.3f) continue;
			float t = k / 18f * TAU;
			float x0 = -80 + cosf_(t) * 4.4f, z0 = 96 + sinf_(t) * 4.4f;
			poser_trs(1, c_boite(V3(1.2f, 1.0f, 0.8f)), V3(x0, y0 + 9.5f, z0), V3(0, -t, 0), V3(1, 1, 1), GRIS_PIERRE);
		}
		for (int k = 0; k < 14; k++) {
			// Rubble lies in a ring 5.4 to 9.4 from the tower axis, each rock at its own ground
			// height plus 0.12.
			float t = rnd() * TAU, rr = 5.4f + rnd() * 4; float x0 = -80 + cosf_(t) * rr, z0 = 96 + sinf_(t) * rr;
			v3 tp = V3(0.6f + rnd(), 0.4f + rnd() * 0.5f, 0.6f + rnd());
			poser_trs(1, c_roc(tp.x*0.55f, tp.y*0.6f, tp.z*0.55f, (uint)(100 + k), 0.5f), V3(x0, hauteur(x0, z0) + 0.12f, z0), V3(rnd(), rnd() * 3, rnd()), V3(1, 1, 1), GRIS_PIERRE);
		}
		// A single obstacle of radius 4.8 and height 10 covers the tower. The rubble gets none.
		obstacle(-80, 96, 4.8f, 10, y0);
    }

    // Une cible d'entraînement : son repère (pied au sol, tournée vers l'origine) et son inverse, pour juger les tirs.
    public struct Cible { public Matrix4x4 t, inv; }
    /// <summary>
    /// Holds six slots; nb_cibles counts how many are filled.
    /// </summary>
    public static Cible[] cibles = new Cible[6];
    public static int nb_cibles;

    // Les six cibles : cinq ronds sur deux montants, chacune enregistrée pour les tirs.
    static void construire_cibles() {
		var bois = RVB(0.42f, 0.29f, 0.18f); var craie = RVB(0.78f, 0.69f, 0.42f); var blanc = RVB(0.91f, 0.86f, 0.69f); var rouge = RVB(0.71f, 0.27f, 0.18f); var jaune = RVB(0.83f, 0.68f, 0.24f);
		v3[] couleurs = { craie, blanc, rouge, blanc, jaune };  // du rond extérieur au centre
		for (int k = 0; k < 6; k++) {
			float x0 = construire_cibles_pos[k, 0], z0 = construire_cibles_pos[k, 1];
			float y0 = hauteur(x0, z0);
			var m = m4_trs(V3(x0, y0, z0), V3(0, atan2f_(-x0, -z0), 0), V3(1, 1, 1));   // tournée vers l'origine
			// Each disc is turned a quarter turn about x to face the front. Each inner ring sits
			// 0.012 further forward, so the smaller rings stay visible over the larger ones. The
			// outer disc is thicker (0.16) and forms the board.
			for (int r = 0; r < 5; r++) poser(0, c_cylindre(construire_cibles_r[r], construire_cibles_r[r], r == 0 ? 0.16f : 0.02f, 32, true), m4_mul(m, m4_trs(V3(0, 1.35f, 0.08f + r * 0.012f), V3(HALF_PI, 0, 0), V3(1, 1, 1))), couleurs[r]);
			// The two posts at x ±0.5 lean in by ±0.125 rad, just behind the board.
			for (int s = 0; s < 2; s++) { float dx = s == 0 ? -0.5f : 0.5f; poser(0, c_boite(V3(0.1f, 1.9f, 0.1f)), m4_mul(m, m4_trs(V3(dx, 0.9f, -0.1f), V3(0, 0, -dx * 0.25f), V3(1, 1, 1))), bois); }
			// The inverse is stored with the frame so hits can be brought into target space. Slots
			// fill from nb_cibles, so the six fit only when it starts at zero.
			cibles[nb_cibles].t = m; cibles[nb_cibles].inv = m4_inverse_affine(m); nb_cibles++;
			obstacle(x0, z0, 0.6f, 2.2f, y0);
		}
    }
}
