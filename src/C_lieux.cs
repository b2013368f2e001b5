using UnityEngine;
// Les lieux du monde, posés une fois pour toutes après la génération principale :
// le hameau de Gué-Fleuri avec son puits, son moulin et son champ clos, le ravin
// des pillards, la Pierre aux Fées et son cercle de menhirs, le fort de la Lune
// noire, le cimetière des rois oubliés et la hêtraie des loups noirs. Le point
// d'entrée est lieux_construire ; lieux_dessiner ajoute à chaque image les
// flammes des feux et les lueurs de la Pierre et du cimetière.
public static class C_lieux
{
   // deux réserves de hasard : une générale, une pour les dispositions locales
   static uint graine_globale = 12345;
   static uint rng_l = 991;                // dispositions locales, à part des autres
   const int MAX_FEUX_L = 8;
   static int nb_feux;
   static v3[] feux = new v3[MAX_FEUX_L];
   /// <summary>
   /// Set while building the Pierre and the cimetière.
   /// </summary>
   static v3 lueur_pierre, lueur_cimetiere;
   static Maillage m_flamme;
   static Materiau mt_flamme;

   // matières partagées
   static v3 PIERRE = J.RVB(0.6f, 0.61f, 0.63f), BOIS = J.RVB(0.42f, 0.29f, 0.17f), BOIS_SOMBRE = J.RVB(0.28f, 0.2f, 0.13f),
      PAILLE = J.RVB(0.78f, 0.67f, 0.36f), VIOLET = J.RVB(0.4f, 0.16f, 0.55f);

   // zones bâties, que le décor posé ailleurs doit laisser libres
   public class Cercle
   {
      public float x, z, r;
      /// <summary>
      /// Lets a Cercle be tested as a condition, true exactly when it is not null.
      /// </summary>
      public static implicit operator bool(Cercle c) { return c != null; }
      public Cercle() { }
      /// <summary>
      /// With all defaults this constructor would match new Cercle(), but C# picks the
      /// parameterless one above.
      /// </summary>
      public Cercle(float p_x = 0, float p_z = 0, float p_r = 0) { x = p_x; z = p_z; r = p_r; }
      /// <summary>
      /// A shallow copy; the fields are floats, so the copy is independent.
      /// </summary>
      public Cercle Clone() { return (Cercle)MemberwiseClone(); }
   }
   /// <summary>
   /// Each entry should cover what the matching builder puts down, since lieux_libre refuses any
   /// point within r plus the margin.
   /// </summary>
   static readonly Cercle[] BATI =
   {
      new Cercle { x = 360, z = J.HAMEAU_Z, r = 34 },    // Gué-Fleuri
      new Cercle { x = 404, z =  16, r = 14 },    // le marchand
      new Cercle { x = 284, z = -10, r = 44 },    // le champ
      new Cercle { x = 430, z = -130, r = 33 },   // le ravin
      new Cercle { x = 110, z = -40, r = 38 },    // la Pierre aux Fées
      new Cercle { x = -520, z = -60, r = 40 },   // le fort
      new Cercle { x = -560, z = -930, r = 44 },  // le cimetière
      new Cercle { x = -480, z = -894, r = 12 },  // la maison près du cimetière
      new Cercle { x = 512, z = -926, r = 14 },   // la hêtraie
      new Cercle { x = 582, z = -964, r = 14 },   // la clairière des loups
   };
   /// <summary>
   /// The field measures 52 × 64. The fence lengths in hameau, lieux_herbe and lieux_sol all rely
   /// on these bounds.
   /// </summary>
   const float CHAMP_X0 = 258, CHAMP_X1 = 310, CHAMP_Z0 = -42, CHAMP_Z1 = 22; // le champ clos

   /// <summary>
   /// Keeps the low 24 bits, which a float holds exactly, so the result lies in [0, 1) and never
   /// reaches 1.
   /// </summary>
   static float hasard() { return (float)(J.hasard_u32(ref graine_globale) & 0xFFFFFF) / 0x1000000; }
   static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }
   /// <summary>
   /// Same mapping on rng_l, kept apart so the local layouts do not shift the general stream.
   /// </summary>
   static float lr() { return (float)(J.hasard_u32(ref rng_l) & 0xFFFFFF) / 0x1000000; }
   static float lre(float a, float b) { return a + (b - a) * lr(); }
   /// <summary>
   /// Ground height is sampled at (x, z), so dy is measured from the terrain and objects follow it.
   /// </summary>
   static v3 P(float x, float z, float dy) { return J.V3(x, C_monde.hauteur(x, z) + dy, z); }
   static void pt(int lot, Construction c, v3 p, v3 r, v3 col)
   { C_monde.decor_poser(lot, c, J.m4_trs(p, r, J.V3(1, 1, 1)), col); }
   static void rocher(float x, float z, float r, float h, v3 c)
   {
      // C# evaluates arguments left to right. The depth lre is drawn before the seed taken from
      // rng_l, then the three rotation draws follow, so reordering them changes every later
      // layout.
      pt(1, J.c_roc(r, h, r * lre(0.75f, 1.1f), J.hasard_u32(ref rng_l), 0.55f),
         P(x, z, h * 0.3f), J.V3(lr() * 0.3f, lr() * Mathf.PI * 2, lr() * 0.3f), c);
      J.obstacle(x, z, r * 0.85f, h * 1.3f, C_monde.hauteur(x, z));
   }
   // arbre mort : un fût nu et quatre branches
   static void arbre_mort(float x, float z, float e)
   {
      float a = lr() * Mathf.PI * 2;
      v3 bois = J.RVB(0.30f, 0.26f, 0.22f);
      C_monde.decor_poser(2, J.PROFIL(8, 3, new float[][] {
            J.K(0, 0.32f, 0.32f, 0.32f, 0), J.K(0.5f, 0.2f, 0.2f, 0.2f, 0),
            J.K(3.6f, 0.12f, 0.12f, 0.12f, 0), J.K(4.4f, 0.03f, 0.03f, 0.03f, 0) }),
         J.m4_trs(P(x, z, -0.1f), J.V3(0.05f, a, 0.04f), J.V3(e, e, e)), bois);
      for (int i = 0; i < 4; i++)                       // quatre branches au sommet
      {
         // Branches step 1.7 rad rather than a quarter turn, so they fan unevenly round the trunk.
         float an = a + i * 1.7f, h = lre(1.8f, 3.4f) * e;
         C_monde.decor_poser(2, J.c_cylindre(0.03f, 0.07f, lre(1f, 1.8f), 6, true),
            J.m4_trs(P(x + J.cosf_(an) * 0.5f, z + J.sinf_(an) * 0.5f, h + 0.3f),
            J.V3(0, -an, 0.9f), J.V3(e, e, e)), bois);
      }
      J.obstacle(x, z, 0.35f * e, 4 * e, C_monde.hauteur(x, z));
   }
   // un feu de camp : bûches, anneau de pierres, flamme allumée
   static void feu(float x, float z)
   {
      for (int i = 0; i < 6; i++)                       // les bûches
      {
         float an = i * Mathf.PI * 2 / 6;
         pt(2, J.c_cylindre(0.08f, 0.1f, 1, 6, true),
            P(x + J.cosf_(an) * 0.3f, z + J.sinf_(an) * 0.3f, 0.18f), J.V3(0, -an, 1.1f), J.RVB(0.30f, 0.20f, 0.12f));
      }
      for (int i = 0; i < 9; i++)                       // anneau de pierres
      {
         float an = i * Mathf.PI * 2 / 9;
         // Fixed seeds 600 to 608 give every fire the same stones and leave rng_l untouched.
         pt(1, J.c_roc(0.18f, 0.12f, 0.15f, (uint)(600 + i), 0.5f),
            P(x + J.cosf_(an) * 0.75f, z + J.sinf_(an) * 0.75f, 0.05f), J.V3(0, an, 0), PIERRE);
      }
      // At most MAX_FEUX_L flames are recorded. A fire beyond that still gets its logs and stones,
      // but no flame or light.
      if (nb_feux < MAX_FEUX_L) feux[nb_feux++] = P(x, z, 0.15f);
      J.obstacle(x, z, 0.9f, 1, C_monde.hauteur(x, z));
   }
   // tente de toile, mât au centre
   static void tente(float x, float z, v3 toile, float e)
   {
      C_monde.decor_poser(3, J.PROFIL(7, 4, new float[][] {
            J.K(0, 1.6f, 1.6f, 1.6f, 0), J.K(0.9f, 1.15f, 1.15f, 1.15f, 0),
            J.K(1.9f, 0.5f, 0.5f, 0.5f, 0), J.K(2.4f, 0.06f, 0.06f, 0.06f, 0) }),
         J.m4_trs(P(x, z, -0.05f), J.V3(0, lr() * Mathf.PI * 2, 0), J.V3(e, e, e)), toile);
      pt(2, J.c_cylindre(0.04f, 0.05f, 1, 6, true), P(x, z, 2.6f * e), J.V3(0, 0, 0.15f), BOIS);
      J.obstacle(x, z, 1.6f * e, 2.5f * e, C_monde.hauteur(x, z));
   }
   static void tonneau(float x, float z)
   {
      pt(2, J.PROFIL(12, 3, new float[][] { J.K(0, 0.38f, 0.38f, 0.38f, 0),
         J.K(0.45f, 0.45f, 0.45f, 0.45f, 0), J.K(0.9f, 0.38f, 0.38f, 0.38f, 0) }),
         P(x, z, 0), J.V3(0, 0, 0), BOIS);
      J.obstacle(x, z, 0.45f, 0.9f, C_monde.hauteur(x, z));
   }
   static void caisse(float x, float z, float t)
   {
      // Lifted by 0.42t, about half the 0.85t height, so the box rests on the ground.
      pt(2, J.c_boite(J.V3(t, t * 0.85f, t)), P(x, z, t * 0.42f),
         J.V3(0, lr() * Mathf.PI * 2, 0), J.RVB(0.50f, 0.36f, 0.22f));
      J.obstacle(x, z, t * 0.6f, t * 0.85f, C_monde.hauteur(x, z));
   }
   // une bannière violette sur sa hampe, frappée d'une lune
   static void banniere_lune(float x, float z, float h)
   {
      // Centred at h / 2 so the pole's foot sits on the ground.
      pt(2, J.c_cylindre(0.05f, 0.07f, h, 6, true), P(x, z, h / 2), J.V3(0, 0, 0), BOIS_SOMBRE);
      // One frame with one random yaw, shared by cloth, moon and rim; all three are offset along
      // its local x away from the pole.
      Matrix4x4 e = J.m4_trs(P(x, z, h - 0.9f), J.V3(0, lr() * Mathf.PI * 2, 0), J.V3(1, 1, 1));
      C_monde.decor_poser(3, J.c_boite(J.V3(1.1f, 1.5f, 0.04f)),
         J.m4_mul(e, J.m4_translation(J.V3(0.6f, 0, 0))), VIOLET);
      C_monde.decor_poser(7, J.c_cylindre(0.3f, 0.3f, 0.06f, 16, true),
         J.m4_mul(e, J.m4_trs(J.V3(0.6f, 0.15f, 0), J.V3(Mathf.PI / 2, 0, 0), J.V3(1, 1, 1))), J.RVB(1, 1, 1));
      C_monde.decor_poser(5, J.c_cylindre(0.36f, 0.36f, 0.05f, 16, false),
         J.m4_mul(e, J.m4_trs(J.V3(0.68f, 0.15f, 0), J.V3(Mathf.PI / 2, 0, 0), J.V3(1, 1, 0.6f))), J.RVB(0.85f, 0.85f, 0.90f));
      J.obstacle(x, z, 0.15f, h, C_monde.hauteur(x, z));
   }

   // le hameau, centre x 360 z -10
   static readonly float[] hameau_ANGLES = { 10, 40, 150, 215, 245, 270, 335 };
   static void hameau()
   {
      float hx = 360, hz = J.HAMEAU_Z;
      for (int i = 0; i < hameau_ANGLES.Length; i++)
      {
         // i % 3 * 2 groups as (i % 3) * 2, so rayon is 23, 25 or 27.
         float an = hameau_ANGLES[i] * Mathf.PI / 180, rayon = 23 + i % 3 * 2;
         // (i * 37) % 3 cycles 0, 1, 2, giving L from 7 to 9. Since 53 is odd, prof is 7 for even
         // i and 8 for odd i.
         float L = 7 + i * 37 % 3, prof = 7 + i * 53 % 2;
         C_ville.ville_maison(hx + J.cosf_(an) * rayon, hz + J.sinf_(an) * rayon, J.cosf_(an), J.sinf_(an),
            L, prof, i % 3 == 1 ? 1 : 2, (uint)(7000 + i * 31));
      }
      C_ville.ville_maison(hx - 40, hz + 34, -0.76f, 0.65f, 13, 9, 1, 7777);   // la grange

      float hy0 = C_monde.hauteur(hx, hz);                                      // le puits, avec ses montants, son treuil et son toit
      // hy0 is taken once at the well's centre, so its parts stay level whatever the slope.
      pt(1, J.c_cylindre(1.2f, 1.3f, 1, 16, true), J.V3(hx, hy0 + 0.5f, hz), J.V3(0, 0, 0), PIERRE);
      pt(7, J.c_cylindre(0.85f, 0.85f, 0.04f, 16, true), J.V3(hx, hy0 + 1, hz), J.V3(0, 0, 0), J.RVB(1, 1, 1));
      for (int s = -1; s <= 1; s += 2)
         pt(2, J.c_boite(J.V3(0.16f, 2.3f, 0.16f)), J.V3(hx + s * 1.05f, hy0 + 2.1f, hz), J.V3(0, 0, 0), BOIS);
      pt(2, J.c_cylindre(0.09f, 0.09f, 2.3f, 8, true), J.V3(hx, hy0 + 2.8f, hz), J.V3(0, 0, Mathf.PI / 2), BOIS);
      pt(10, J.c_cylindre(0.05f, 1.9f, 1.2f, 4, true), J.V3(hx, hy0 + 3.75f, hz), J.V3(0, Mathf.PI / 4, 0), J.RVB(0.55f, 0.27f, 0.18f));
      J.obstacle(hx, hz, 1.35f, 1, hy0);

      float bx = hx - 7, bz = hz + 8;                                           // le socle de pierre et son poteau
      pt(1, J.c_boite(J.V3(1.2f, 0.5f, 1.2f)), P(bx, bz, 0.15f), J.V3(0, 0.3f, 0), PIERRE);
      pt(1, J.c_boite(J.V3(0.22f, 2.6f, 0.22f)), P(bx, bz, 1.6f), J.V3(0, 0.3f, 0), PIERRE);
      pt(1, J.c_boite(J.V3(1, 0.2f, 0.22f)), P(bx, bz, 2.4f), J.V3(0, 0.3f, 0), PIERRE);
      J.obstacle(bx, bz, 0.7f, 2.8f, C_monde.hauteur(bx, bz));

      // le moulin : une tour sous un toit conique, une porte et quatre ailes
      float mx = hx + 44, mz = hz + 26, my = C_monde.hauteur(mx, mz);
      pt(4, J.c_cylindre(2.6f, 3.2f, 8, 16, false), J.V3(mx, my + 3.6f, mz), J.V3(0, 0, 0), J.RVB(0.85f, 0.80f, 0.70f));    // la tour
      pt(10, J.c_cylindre(0.05f, 3.3f, 3.2f, 16, true), J.V3(mx, my + 9.2f, mz), J.V3(0, 0, 0), J.RVB(0.50f, 0.42f, 0.26f));   // le toit
      pt(7, J.c_boite(J.V3(1.1f, 2, 0.1f)), J.V3(mx, my + 1, mz - 3.05f), J.V3(0, 0, 0), J.RVB(1, 1, 1));      // la porte
      // les quatre ailes tournent autour de l'axe, côté ouest de la tour
      v3 rotule = J.V3(mx - 3.4f, my + 7.2f, mz);
      pt(2, J.c_cylindre(0.25f, 0.25f, 1.2f, 10, true), J.add3(rotule, J.V3(0.5f, 0, 0)),
         J.V3(0, 0, Mathf.PI / 2), BOIS_SOMBRE);
      for (int k = 0; k < 4; k++)
      {
         // The 0.35 rad offset keeps the sails off the vertical and the horizontal.
         float an = k * Mathf.PI / 2 + 0.35f;
         v3 ot = J.add3(rotule, J.V3(0, J.sinf_(an) * 3.3f, J.cosf_(an) * 3.3f));
         pt(2, J.c_boite(J.V3(0.12f, 6.4f, 0.15f)), J.add3(rotule, J.V3(0, J.sinf_(an) * 3.2f, J.cosf_(an) * 3.2f)), J.V3(Mathf.PI / 2 - an, 0, 0), BOIS);
         pt(3, J.c_boite(J.V3(0.04f, 5.2f, 1.2f)), J.add3(ot, J.V3(-0.05f, J.cosf_(an) * 0.65f, -J.sinf_(an) * 0.65f)),
            J.V3(Mathf.PI / 2 - an, 0, 0), J.RVB(0.90f, 0.86f, 0.75f));
      }
      J.obstacle(mx, mz, 3.4f, 12, my);
      for (int k = 0; k < 5; k++)                       // les meules de foin
      {
         // These are absolute coordinates, not relative to hx and hz: stacks at x 314 or 316.5, z
         // from -36 to 16 in steps of 13.
         float tx = 314 + (k % 2) * 2.5f, tz = -36 + k * 13;
         pt(0, J.c_cylindre(1.3f, 1.4f, 1.6f, 14, false), P(tx, tz, 0.8f), J.V3(0, 0, 0), PAILLE);
         pt(0, J.c_cylindre(0.1f, 1.45f, 1.4f, 14, true), P(tx, tz, 2.3f), J.V3(0, 0, 0), J.RVB(0.72f, 0.60f, 0.32f));
         J.obstacle(tx, tz, 1.4f, 3, C_monde.hauteur(tx, tz));
      }
      float vx = hx + 25, vz = hz - 20;                 // la charrette chargée de paille
      pt(2, J.c_boite(J.V3(1.6f, 0.5f, 2.6f)), P(vx, vz, 0.9f), J.V3(0, 0.4f, 0), BOIS);
      for (int s = -1; s <= 1; s += 2)
         pt(2, J.c_cylindre(0.55f, 0.55f, 0.1f, 12, true),
            P(vx + s * 0.9f * J.cosf_(0.4f), vz - s * 0.9f * J.sinf_(0.4f), 0.55f), J.V3(0, 0.4f, Mathf.PI / 2), BOIS_SOMBRE);
      pt(0, J.c_ellipsoide(0.7f, 0.35f, 1.1f, 10), P(vx, vz, 1.25f), J.V3(0, 0.4f, 0), PAILLE);
      J.obstacle(vx, vz, 1.4f, 1.6f, C_monde.hauteur(vx, vz));

      for (int c = 0; c < 4; c++)                       // la clôture du champ, ouverte côté hameau
      {
         bool horiz = c < 2;
         // 52 and 64 must equal CHAMP_X1 − CHAMP_X0 and CHAMP_Z1 − CHAMP_Z0. Sides c 0 and 1 run
         // along x at z0 and z1, sides c 2 and 3 along z at x0 and x1.
         float longueur = horiz ? 52 : 64;
         float fixe = c == 2 ? CHAMP_X0 : c == 3 ? CHAMP_X1 : c == 0 ? CHAMP_Z0 : CHAMP_Z1;
         for (float s = 0; s <= longueur; s += 3)
         {
            float px = horiz ? CHAMP_X0 + s : fixe, pz = horiz ? fixe : CHAMP_Z0 + s;
            // Side 3 is x = CHAMP_X1, facing the hamlet; no post stands within 4 of hz.
            if (c == 3 && Mathf.Abs(pz - hz) < 4) continue;      // l'ouverture vers le hameau
            // Obstacles every 0.75 m fill the 3 m span up to the next post, never past the end of
            // the side.
            for (float w = 0; w < 3 && s + w <= longueur; w += 0.75f)
            {
               float qx = horiz ? px + w : px, qz = horiz ? pz : pz + w;
               if (c == 3 && Mathf.Abs(qz - hz) < 4) continue;
               J.obstacle(qx, qz, 0.4f, 1.2f, C_monde.hauteur(qx, qz));
            }
            pt(2, J.c_cylindre(0.06f, 0.07f, 1.2f, 6, true), P(px, pz, 0.5f), J.V3(0, 0, 0), BOIS);
            // The last post has no span after it, so it gets no rails.
            if (s + 3 > longueur) continue;
            // Rails are also dropped when their midpoint falls within the opening.
            if (c == 3 && Mathf.Abs(pz + 1.5f - hz) < 4) continue;
            for (int lisse = 0; lisse < 2; lisse++)
               pt(2, J.c_boite(horiz ? J.V3(3, 0.07f, 0.05f) : J.V3(0.05f, 0.07f, 3)),
                  P(horiz ? px + 1.5f : px, horiz ? pz : pz + 1.5f, 0.45f + lisse * 0.4f), J.V3(0, 0, 0), BOIS);
         }
      }
   }

   // le ravin des pillards : un bivouac dans un cercle de rochers
   static void ravin()
   {
      float cx = 430, cz = -130;
      // Direction of the opening in the crest. The rocks keep 0.45 rad away from it and the tents
      // sit opposite.
      float bord = J.atan2f_(120f, -70f);                // la direction de l'ouverture
      for (int a = 0; a < 22; a++)                       // la crête qui entoure, ouverte d'un côté
      {
         float an = a * Mathf.PI * 2 / 22f;
         if (Mathf.Abs(J.angle_vers(an, bord)) < 0.45f) continue;
         float rayon = 27 + lre(-2, 3);
         rocher(cx + J.cosf_(an) * rayon, cz + J.sinf_(an) * rayon, lre(2.6f, 4.2f), lre(4.0f, 7.5f), J.RVB(0.5f, 0.47f, 0.43f));
      }
      for (int k = 0; k < 5; k++)                       // les tentes du bivouac
      {
         // k − 2 spreads the five tents from −1.5 to +1.5 rad around the far side.
         float an = bord + Mathf.PI + (k - 2) * 0.75f;              // à l'opposé de l'ouverture
         tente(cx + J.cosf_(an) * 13, cz + J.sinf_(an) * 13,
            k % 2 == 0 ? J.RVB(0.50f, 0.20f, 0.12f) : J.RVB(0.45f, 0.33f, 0.18f), 1);
      }
      feu(cx, cz);                                       // le feu du bivouac
      for (int k = 0; k < 10; k++)                       // provisions et sacs
      {
         // A grid four wide: k / 4 gives rows 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, and k / 8 lifts the
         // last two by 0.4 onto the pile.
         float kx = cx - 7 + (k % 4) * 0.8f, kz = cz + 6 + (k / 4) * 0.7f;
         pt(0, J.c_ellipsoide(0.38f, 0.32f, 0.3f, 10),
            P(kx, kz, 0.28f + (k / 8) * 0.4f), J.V3(0, k * 0.7f, 0), J.RVB(0.78f, 0.7f, 0.5f));
      }
      // One obstacle covers the whole pile of sacks.
      J.obstacle(cx - 5.8f, cz + 6.7f, 1.8f, 1, C_monde.hauteur(cx - 6, cz + 7));
      caisse(cx + 6, cz + 5, 0.9f);
      caisse(cx + 7.2f, cz + 4.2f, 0.7f);
      tonneau(cx + 6.5f, cz + 6.5f);
      float gx = cx + 4, gz = cz - 4;                    // le poteau au crâne et son écriteau
      pt(2, J.c_cylindre(0.14f, 0.18f, 3.4f, 8, true), P(gx, gz, 1.7f), J.V3(0, 0, 0), BOIS);
      pt(0, J.c_ellipsoide(0.2f, 0.18f, 0.22f, 14), P(gx, gz, 3.55f), J.V3(0, 0, 0), J.RVB(0.9f, 0.86f, 0.74f));
      pt(3, J.c_boite(J.V3(0.6f, 0.9f, 0.03f)), P(gx + 0.35f, gz, 2.6f), J.V3(0, 0.2f, 0), J.RVB(0.4f, 0.12f, 0.5f));
      J.obstacle(gx, gz, 0.3f, 3.6f, C_monde.hauteur(gx, gz));
   }

   // la Pierre aux Fées : deux montants sous un linteau, un bloc tombé, et un
   // cercle de menhirs gravés dont l'un est couché
   static void pierre_aux_fees()
   {
      float cx = 110, cz = -40, my = C_monde.hauteur(cx, cz);
      for (int s = -1; s <= 1; s += 2)                   // les deux montants debout
      {
         // Seeds 4399 and 4401 keep the two standing stones' shapes the same from build to build.
         pt(9, J.c_roc(0.5f, 1.2f, 1.6f, (uint)(4400 + s), 0.3f), J.V3(cx + s * 1.6f, my + 1.0f, cz), J.V3(0, 0, s * 0.05f), PIERRE);
         J.obstacle(cx + s * 1.6f, cz, 1.1f, 2.4f, my);
      }
      pt(9, J.c_roc(2.6f, 0.45f, 2.0f, 4410, 0.3f), J.V3(cx - 0.6f, my + 2.45f, cz), J.V3(0, 0.2f, 0.08f), PIERRE);   // le linteau
      pt(9, J.c_roc(1.4f, 0.4f, 1.6f, 4411, 0.4f), J.V3(cx + 2.6f, my + 0.4f, cz + 1.2f), J.V3(0.3f, 0.8f, 0.5f), PIERRE);      // le bloc tombé
      pt(12, J.c_boite(J.V3(0.06f, 1.4f, 0.12f)), J.V3(cx - 0.7f, my + 2, cz + 0.02f),
         J.V3(0, 0.2f, 0.9f), J.RVB(1, 1, 1));
      lueur_pierre = J.V3(cx, my + 1.6f, cz);
      for (int k = 0; k < 9; k++)                        // le cercle de menhirs
      {
         float an = k * Mathf.PI * 2 / 9 + 0.2f;
         float rayon = 14, px = cx + J.cosf_(an) * rayon, pz = cz + J.sinf_(an) * rayon;
         float py = C_monde.hauteur(px, pz), h = lre(2.6f, 4.0f);
         // h is drawn before this branch, so the fallen stone takes a draw like the others and the
         // stones after it keep their heights.
         if (k == 6)                                     // le menhir couché dans l'herbe
         {
            pt(1, J.c_roc(0.55f, 1.8f, 0.4f, (uint)(4500 + k), 0.5f), J.V3(px, py + 0.4f, pz), J.V3(Mathf.PI / 2 - 0.1f, -an, 0), PIERRE);
            J.obstacle(px, pz, 1, 1, py);
            continue;
         }
         pt(1, J.c_roc(0.62f, h * 0.55f, 0.42f, (uint)(4500 + k), 0.55f), J.V3(px, py + h / 2 - 0.3f, pz), J.V3(0, -an, 0), PIERRE);
         for (int g = 0; g < 3; g++)                     // trois glyphes sur la face extérieure
            pt(12, J.c_boite(J.V3(0.05f, 0.24f, 0.18f)),
               J.V3(px + J.cosf_(an) * 0.68f, py + 0.9f + g * 0.5f, pz + J.sinf_(an) * 0.68f), J.V3(0, -an, g * 0.6f), J.RVB(1, 1, 1));
         J.obstacle(px, pz, 0.75f, h, py);
      }
      for (int k = 0; k < 9; k++)                        // des éclats blancs semés autour
      {
         float an = lr() * Mathf.PI * 2, rayon = lre(4f, 11f), px = cx + J.cosf_(an) * rayon, pz = cz + J.sinf_(an) * rayon;
         for (int g = 0; g < 3; g++)
            pt(12, J.c_cylindre(0.02f, 0.14f, lre(0.5f, 1.2f), 5, true),
               P(px + lre(-0.3f, 0.3f), pz + lre(-0.3f, 0.3f), 0.3f), J.V3(lre(-0.4f, 0.4f), lr(), lre(-0.4f, 0.4f)), J.RVB(1, 1, 1));
      }
      for (int k = 0; k < 7; k++)                        // arbres morts à la lisière
      {
         float an = lr() * Mathf.PI * 2, rayon = lre(20, 34);
         arbre_mort(cx + J.cosf_(an) * rayon, cz + J.sinf_(an) * rayon, lre(0.9f, 1.3f));
      }
   }

   // le fort de la Lune noire : une palissade de pieux, deux tours de guet de
   // part et d'autre de la porte, des tentes, des bannières et des provisions
   static void fort()
   {
      float fx = -520, fz = -60, W = 24, Prof = 18;
      for (int c = 0; c < 4; c++)                        // la palissade de l'enceinte
      {
         bool horiz = c < 2;
         // s holds the side length and k the walk along it. 0.85 is not exact in float, so the
         // number of stakes depends on accumulated rounding.
         for (float s = (horiz ? 2 * W : 2 * Prof), k = 0; k <= s; k += 0.85f)
         {
            float px = horiz ? fx - W + k : (c == 2 ? fx - W : fx + W);
            float pz = horiz ? (c == 0 ? fz - Prof : fz + Prof) : fz - Prof + k;
            // Side 3 is x = fx + W. The 6.4 m gap is the gate, framed by the towers at fz ± 5.5.
            if (c == 3 && Mathf.Abs(pz - fz) < 3.2f) continue;
            float h = lre(3.0f, 3.6f);
            pt(2, J.PROFIL(7, 2, new float[][] { J.K(0, 0.17f, 0.17f, 0.17f, 0),
               J.K(h - 0.4f, 0.16f, 0.16f, 0.16f, 0), J.K(h, 0.01f, 0.01f, 0.01f, 0) }),
               P(px, pz, -0.2f), J.V3(lre(-0.05f, 0.05f), 0, lre(-0.05f, 0.05f)), BOIS_SOMBRE);
            J.obstacle(px, pz, 0.35f, h, C_monde.hauteur(px, pz));
         }
      }
      for (int fa = -1; fa <= 1; fa += 2)                // deux tours de guet qui encadrent la porte
      {
         float tx = fx + W - 1.5f, tz = fz + fa * 5.5f, yt = C_monde.hauteur(tx, tz);
         // Bit 0 of k picks the x side and bit 1 the z side, so k from 0 to 3 covers the four
         // corners.
         for (int k = 0; k < 4; k++)                     // les quatre poteaux
            pt(2, J.c_boite(J.V3(0.25f, 6.5f, 0.25f)),
               J.V3(tx + ((k & 1) != 0 ? 1.1f : -1.1f), yt + 3.1f, tz + ((k & 2) != 0 ? 1.1f : -1.1f)), J.V3(0, 0, 0), BOIS_SOMBRE);
         pt(2, J.c_boite(J.V3(3, 0.2f, 3)), J.V3(tx, yt + 5.2f, tz), J.V3(0, 0, 0), BOIS);
         // k 0 and 1 are boards along x at the z edges; k 2 and 3 are boards along z at the x
         // edges.
         for (int k = 0; k < 4; k++)                     // le parapet
            pt(2, J.c_boite(k < 2 ? J.V3(3, 0.9f, 0.1f) : J.V3(0.1f, 0.9f, 3)),
               J.V3(tx + (k == 3 ? 1.45f : (k == 2 ? -1.45f : 0)), yt + 5.75f, tz + (k == 1 ? 1.45f : (k == 0 ? -1.45f : 0))), J.V3(0, 0, 0), BOIS);
         pt(3, J.c_cylindre(0.05f, 2.4f, 1.6f, 4, true), J.V3(tx, yt + 7.2f, tz), J.V3(0, Mathf.PI / 4, 0), J.RVB(0.22f, 0.12f, 0.28f));
         J.obstacle(tx, tz, 1.6f, 6.5f, yt);
         banniere_lune(tx + 1.8f, tz + fa * 1.5f, 6);
      }
      for (int k = 0; k < 6; k++)                        // les tentes de la garnison
         tente(fx + fort_T[k, 0], fz + fort_T[k, 1], k % 2 == 0 ? J.RVB(0.32f, 0.14f, 0.42f) : J.RVB(0.15f, 0.13f, 0.16f), 1.15f);
      feu(fx - 8, fz);
      for (int k = 0; k < 3; k++)                        // les bannières de la cour
         banniere_lune(fx + 8 + k * 5, fz + (k - 1) * 4, 4.5f);
      for (int k = 0; k < 5; k++)                        // des lames rangées au râtelier
         pt(5, J.c_boite(J.V3(0.05f, 2.2f, 0.06f)),
            P(fx + 18, fz - 3 + k * 0.5f, 1.2f), J.V3(0, 0, 0.08f), J.RVB(0.6f, 0.6f, 0.65f));
      pt(2, J.c_boite(J.V3(0.2f, 0.12f, 2.6f)), P(fx + 18, fz - 2, 1.9f), J.V3(0, 0, 0), BOIS);
      J.obstacle(fx + 18, fz - 2, 0.6f, 2.3f, C_monde.hauteur(fx + 18, fz - 2));
      tonneau(fx - 14, fz - 12); tonneau(fx - 13, fz - 13); caisse(fx - 15, fz - 13.5f, 0.9f);     // barils et caisse
      tonneau(fx + 19, fz + 12); caisse(fx + 20, fz + 13.5f, 1);
   }

   // le cimetière : mur brisé, portail, rangs de tombes, mausolées, une
   // chapelle en ruine et sa lueur, arbres morts et une maison isolée
   static void cimetiere()
   {
      float cx = -560, cz = -930, W = 32, Prof = 26;
      v3 pierre = J.RVB(0.50f, 0.52f, 0.50f);
      for (int c = 0; c < 4; c++)                        // le mur brisé
      {
         bool horiz = c < 2;
         // Segments 2 m long are centred at k + 1; the strict < stops the last one from running
         // past the corner.
         for (float s = (horiz ? 2 * W : 2 * Prof), k = 0; k < s; k += 2f)
         {
            float px = horiz ? cx - W + k + 1 : (c == 2 ? cx - W : cx + W);
            float pz = horiz ? (c == 0 ? cz - Prof : cz + Prof) : cz - Prof + k + 1;
            if (c == 3 && Mathf.Abs(pz - cz) < 4) continue;       // l'entrée
            // The entrance test comes first, so gate segments consume no draw. About 15% of the
            // remaining segments are left out.
            if (lr() < 0.15f) continue;                    // un trou dans le mur
            float h = lre(0.6f, 1.3f);
            pt(9, J.c_boite(horiz ? J.V3(2.05f, h, 0.6f) : J.V3(0.6f, h, 2.05f)),
               P(px, pz, h / 2 - 0.15f), J.V3(0, 0, lre(-0.03f, 0.03f)), pierre);
            J.obstacle(px, pz, 1, h, C_monde.hauteur(px, pz));
         }
      }
      for (int s = -1; s <= 1; s += 2)                   // les piliers du portail et ses battants ouverts
      {
         pt(9, J.c_boite(J.V3(0.9f, 2.4f, 0.9f)), P(cx + W, cz + s * 4.5f, 1.1f), J.V3(0, 0, 0), pierre);
         pt(5, J.c_boite(J.V3(0.05f, 2, 2.6f)), P(cx + W + 1.2f * s * 0 + 1, cz + s * 3, 1), J.V3(0, s * 1.1f, 0), J.RVB(0.30f, 0.22f, 0.17f));
         J.obstacle(cx + W, cz + s * 4.5f, 0.7f, 2.4f, C_monde.hauteur(cx + W, cz + s * 4.5f));
      }
      for (int rg = 0; rg < 6; rg++)                    // les rangs de tombes
      {
         for (int kk = 0; kk < 9; kk++)                  // neuf par rang
         {
            float px = cx - 26 + kk * 5.6f + lre(-0.5f, 0.5f), pz = cz - 20 + rg * 7.5f + lre(-0.4f, 0.4f);
            // The jitter is drawn before these skips, so skipped graves still advance rng_l.
            if (J.dist2d(px, pz, cx - 4, cz) < 12) continue;       // la place de la chapelle
            if (Mathf.Abs(pz - cz) < 2.5f && px > cx + 12) continue;         // l'allée depuis le portail
            float A = lre(-0.18f, 0.18f);
            // The type index runs over the whole grid. Since 9 % 4 is 1, each row starts one type
            // later than the row before.
            switch ((rg * 9 + kk) % 4)
            {
               case 0:
                  pt(9, J.c_boite(J.V3(0.8f, 1.1f, 0.18f)), P(px, pz, 0.45f), J.V3(A, lre(-0.2f, 0.2f), A * 0.5f), pierre);
                  pt(9, J.c_cylindre(0.4f, 0.4f, 0.18f, 12, true), P(px, pz, 1.0f), J.V3(Mathf.PI / 2, lre(-0.2f, 0.2f), 0), pierre);
                  break;
               case 1:
                  pt(9, J.c_boite(J.V3(0.16f, 1.5f, 0.16f)), P(px, pz, 0.65f), J.V3(A, 0, A), pierre);
                  pt(9, J.c_boite(J.V3(0.7f, 0.15f, 0.16f)), P(px, pz, 1.05f), J.V3(A, 0, A), pierre);
                  break;
               case 2:
                  pt(9, J.c_boite(J.V3(1, 0.3f, 2)), P(px, pz, 0.1f), J.V3(0, lre(-0.1f, 0.1f), 0), pierre);
                  break;
               default:
                  pt(7, J.c_boite(J.V3(0.9f, 0.04f, 1.9f)), P(px, pz, 0.02f), J.V3(0, 0, 0), J.RVB(1, 1, 1));
                  pt(9, J.c_boite(J.V3(1, 0.25f, 2)), P(px + 1.1f, pz, 0.25f), J.V3(0, 0.3f, 0.35f), pierre);
                  break;
            }
            J.obstacle(px, pz, 0.55f, 1.2f, C_monde.hauteur(px, pz));
         }
      }
      for (int ka = 0; ka < 3; ka++)                     // trois mausolées le long du mur
      {
         float ax = cx - 26 + ka * 12, az = cz - Prof + 5, ay = C_monde.hauteur(ax, az);
         pt(9, J.c_boite(J.V3(4, 3.2f, 4.4f)), J.V3(ax, ay + 1.3f, az), J.V3(0, 0, 0), pierre);
         pt(14, J.c_cylindre(0.05f, 3.3f, 1.8f, 4, true), J.V3(ax, ay + 3.8f, az), J.V3(0, Mathf.PI / 4, 0), J.RVB(0.35f, 0.38f, 0.36f));
         pt(7, J.c_boite(J.V3(1.2f, 2, 0.06f)), J.V3(ax, ay + 1, az + 2.22f), J.V3(0, 0, 0), J.RVB(1, 1, 1));
         J.obstacle(ax, az, 2.3f, 3.2f, ay);
      }
      float tx = cx - 4, tz = cz, ty = C_monde.hauteur(tx, tz);     // la chapelle en ruine sur son dallage
      pt(9, J.c_boite(J.V3(14, 0.3f, 8)), J.V3(tx, ty + 0.0f, tz), J.V3(0, 0, 0), J.RVB(0.45f, 0.46f, 0.44f));
      for (int kb = 0; kb < 6; kb++)                     // ses murs brisés
      {
         // For walls wider than 1, M_MURS x is the left end and the centre lies half a width
         // further. Thin walls use x as their centre.
         float ax = tx + M_MURS[kb, 0] + (M_MURS[kb, 2] > 1 ? M_MURS[kb, 2] / 2 - (kb < 4 ? 0 : 0) : 0), az = tz + M_MURS[kb, 1];
         pt(9, J.c_boite(J.V3(M_MURS[kb, 2], M_MURS[kb, 4], M_MURS[kb, 3])),
            J.V3(ax, ty + M_MURS[kb, 4] / 2, az), J.V3(0, 0, 0), pierre);
         // Obstacles of radius 0.6 sit every 1.2 m along the long side, starting 0.6 in from its
         // end.
         if (M_MURS[kb, 2] > 1) for (float g = -M_MURS[kb, 2] / 2 + 0.6f; g <= M_MURS[kb, 2] / 2 - 0.6f; g += 1.2f) J.obstacle(ax + g, az, 0.6f, M_MURS[kb, 4], ty);
         else for (float g = -M_MURS[kb, 3] / 2 + 0.6f; g <= M_MURS[kb, 3] / 2 - 0.6f; g += 1.2f) J.obstacle(ax, az + g, 0.6f, M_MURS[kb, 4], ty);
      }
      pt(9, J.c_boite(J.V3(1.2f, 1, 2.2f)), J.V3(tx - 5.5f, ty + 0.5f, tz), J.V3(0, 0, 0), pierre);
      J.obstacle(tx - 5.5f, tz, 1.1f, 1, ty);
      for (int g = 0; g < 4; g++)                        // une rangée de colonnes
      {
         // The ternary only calls lre for the broken columns, so column 1 takes no draw. Making
         // another column whole shifts later random values.
         float ax = tx - 3 + g * 3, ah = g == 1 ? 4.5f : lre(1.2f, 3.0f);   // une seule restée entière
         pt(9, J.c_cylindre(0.35f, 0.4f, ah, 10, true), J.V3(ax, ty + ah / 2, tz - 2), J.V3(0, 0, 0), pierre);
         J.obstacle(ax, tz - 2, 0.45f, ah, ty);
         if (g == 2) pt(9, J.c_cylindre(0.35f, 0.35f, 2.6f, 10, true), J.V3(ax + 1.3f, ty + 0.35f, tz - 0.5f), J.V3(Mathf.PI / 2, 0.6f, 0), pierre);   // renversée
      }
      // The glow sits above the altar block placed at tx − 5.5.
      lueur_cimetiere = J.V3(tx - 5.5f, ty + 1.6f, tz);
      for (int ka = 0; ka < 8; ka++)                     // arbres morts du cimetière
      {
         float an = lr() * Mathf.PI * 2, rayon = lre(30, 44);
         arbre_mort(cx + J.cosf_(an) * rayon, cz + J.sinf_(an) * rayon, lre(1.0f, 1.4f));
      }
      // Lands at (−476, −892), inside the BATI circle at (−480, −894) with radius 12.
      C_ville.ville_maison(cx + 84, cz + 38, 0.6f, 0.8f, 5.5f, 5, 1, 9191);   // une maison isolée près du cimetière
      float sx = cx + 76, sz = cz + 34;
      pt(2, J.c_boite(J.V3(0.14f, 2.2f, 0.14f)), P(sx, sz, 1.0f), J.V3(0, 0.5f, 0), BOIS_SOMBRE);
      pt(2, J.c_boite(J.V3(0.9f, 0.12f, 0.14f)), P(sx, sz, 1.6f), J.V3(0, 0.5f, 0), BOIS_SOMBRE);
      J.obstacle(sx, sz, 0.2f, 2.2f, C_monde.hauteur(sx, sz));
   }

   // la hêtraie des loups noirs : un camp au cœur du bois, puis la clairière
   // des loups et son cercle de rochers
   static void hetraie()
   {
      float cx = 512, cz = -926;
      float bx = cx - 4, bz = cz - 5, by = C_monde.hauteur(bx, bz);
      for (int kk = 0; kk < 7; kk++)                     // un appentis de perches sous une toile
         pt(2, J.c_cylindre(0.05f, 0.07f, 3.4f, 6, true), J.V3(bx - 1.8f + kk * 0.6f, by + 1.1f, bz + 0.8f), J.V3(-0.75f, 0, 0), BOIS);
      pt(0, J.c_boite(J.V3(4.2f, 0.08f, 3)), J.V3(bx, by + 1.15f, bz + 0.1f), J.V3(-0.75f, 0, 0), J.RVB(0.30f, 0.36f, 0.18f));
      J.obstacle(bx, bz, 1.9f, 2, by);
      feu(cx + 2, cz - 1);                               // le feu du camp
      for (int k = 0; k < 4; k++)                        // des bâtons appuyés
         pt(2, J.c_cylindre(0.025f, 0.03f, 1.8f, 6, true), P(cx + 5 + k * 0.35f, cz + 2, 0.75f), J.V3(0.15f, 0, (k - 1.5f) * 0.1f), J.RVB(0.55f, 0.42f, 0.26f));
      for (int s = -1; s <= 1; s += 2)                   // le séchoir : deux montants, une barre
         pt(2, J.c_boite(J.V3(0.1f, 2.2f, 0.1f)), P(cx - 3 + s * 1.1f, cz + 4, 1), J.V3(0, 0, 0), BOIS);
      pt(2, J.c_boite(J.V3(2.4f, 0.1f, 0.1f)), P(cx - 3, cz + 4, 2.05f), J.V3(0, 0, 0), BOIS);
      pt(0, J.c_ellipsoide(0.9f, 0.75f, 0.04f, 14), P(cx - 3, cz + 4, 1.25f), J.V3(0, 0, 0), J.RVB(0.55f, 0.38f, 0.24f));   // une peau tendue
      J.obstacle(cx - 3, cz + 4, 1.2f, 2.1f, C_monde.hauteur(cx - 3, cz + 4));
      for (int j = 0; j < 2; j++)                        // deux rondins couchés près du feu
      {
         float px = cx + 2 + (j == 0 ? -2 : 2), pz = cz + 1.5f;
         pt(2, J.c_cylindre(0.22f, 0.22f, 1.4f, 8, true), P(px, pz, 0.22f), J.V3(0, j * 0.8f, Mathf.PI / 2), BOIS_SOMBRE);
      }
      float sx = 582, sz = -964;                         // la clairière des loups
      for (int g = 0; g < 9; g++)                        // le cercle de rochers, ouvert d'un côté
      {
         float an = g * Mathf.PI * 2 / 9 + 0.4f, rayon = lre(7, 9);
         // The skip comes after rayon is drawn, so the empty slot still consumes one lre draw and
         // the rocks after it keep their sizes.
         if (g == 2) continue;
         rocher(sx + J.cosf_(an) * rayon, sz + J.sinf_(an) * rayon, lre(2.4f, 3.6f), lre(3.5f, 6), J.RVB(0.40f, 0.40f, 0.38f));
      }
      // Equals 2 × 2π/9 + 0.4, the angle of slot g == 2 that the ring below leaves empty. At
      // radius 10.5, just past the rocks at 7 to 9, the white stone stands in that gap.
      float an2 = 1.7962635f;                            // une pierre blanche dressée en bord de cercle
      pt(7, J.c_ellipsoide(1.3f, 1.6f, 0.4f, 14), P(sx + J.cosf_(an2) * 10.5f, sz + J.sinf_(an2) * 10.5f, 0.6f), J.V3(0, -an2 + Mathf.PI / 2, 0), J.RVB(1, 1, 1));
      for (int k = 0; k < 12; k++)                       // des os épars
         pt(0, J.c_cylindre(0.03f, 0.04f, lre(0.3f, 0.6f), 6, true), P(sx + lre(-4, 4), sz + lre(-4, 4), 0.05f), J.V3(Mathf.PI / 2, lr() * Mathf.PI * 2, 0), J.RVB(0.88f, 0.85f, 0.76f));
   }

   // tout le contenu ci-dessus, construit une fois pour toutes
   public static void lieux_construire()
   {
      // Reset so that a second build does not append to the previous fires.
      nb_feux = 0;
      // Every builder draws from rng_l in turn. Changing this order, or adding a draw in one of
      // them, moves every random placement that follows.
      hameau(); ravin(); pierre_aux_fees(); fort(); cimetiere(); hetraie();
      // m_flamme is built once here, and lieux_dessiner checks it before drawing any flame.
      m_flamme = J.envoyer(J.PROFIL(10, 4, new float[][] { J.K(0, 0.22f, 0.22f, 0.22f, 0),
         J.K(0.25f, 0.18f, 0.18f, 0.18f, 0), J.K(0.7f, 0.01f, 0.01f, 0.01f, 0) }));
      Materiau fl = J.mat_simple(J.RVB(1f, 0.55f, 0.1f));
      // Unlit, translucent and casting no shadow.
      fl.alpha = 0.85f; fl.sans_eclairage = true; fl.sans_ombre_portee = true;
      fl.emission = J.RVB(2.4f, 0.55f, 0.02f);
      mt_flamme = J.nouveau_mat(fl);
      // Built after the places. lieux_libre, lieux_herbe, lieux_sol and lieux_nom all query these
      // modules first.
      C_regions.regions_construire();
      C_gorre.gorre_construire();
      C_liens.liens_construire();
   }

   // les régions se dessinent, puis les flammes des feux proches et les
   // lumières des feux, de la Pierre et du cimetière
   public static void lieux_dessiner()
   {
      C_regions.regions_dessiner();
      C_gorre.gorre_dessiner();
      // m_flamme is null until lieux_construire has run; regions and gorre still draw before this
      // return.
      if (m_flamme == null) return;
      float t = (float)J.temps_jeu;
      v3 blanc = J.RVB(1, 1, 1);
      for (int c = 0; c < nb_feux; c++)                  // quatre flammes par feu, qui vacillent chacune à son rythme
      {
         // Distance on the ground plane only; height is ignored.
         float d = J.dist2d(J.scene.cam_pos.x, J.scene.cam_pos.z, feux[c].x, feux[c].z);
         if (d > 150) continue;
         for (int k = 0; k < 4; k++)
            J.dessiner(m_flamme, mt_flamme, J.m4_trs(
               J.add3(feux[c], J.V3(k % 2 * 0.12f - 0.06f, 0, k / 2 * 0.12f - 0.06f)),
               J.V3(0, 0, 0), J.V3(1, 0.8f + 0.35f * J.absf(J.sinf_(t * (6 + k * 1.7f) + k + c)), 1)), blanc);
         // Lights share the scene's limit of 12 with every other source. Fires earlier in the list
         // take slots first, and the Pierre and cimetière glows get only what remains. Flames are
         // drawn out to 150, but light is added only within 60.
         if (d < 60 && J.scene.nb_feux < 12)
         {
            ref Lumiere l = ref J.scene.feux[J.scene.nb_feux++];
            l.pos = J.add3(feux[c], J.V3(0, 1, 0));
            // Intensity swings between 2.2 and 3.0.
            l.col = J.mul3(J.RVB(1f, 0.32f, 0.07f), 2.6f + 0.4f * J.sinf_(t * 11 + c));
            l.portee = 13f;
         }
      }
      if (J.dist2d(J.scene.cam_pos.x, J.scene.cam_pos.z, lueur_pierre.x, lueur_pierre.z) < 80 && J.scene.nb_feux < 12)
      {
         ref Lumiere l = ref J.scene.feux[J.scene.nb_feux++];
         l.pos = lueur_pierre;
         // Intensity runs from 1.4 to 3.0, slower than the fires.
         l.col = J.mul3(J.RVB(0.6f, 0.2f, 1f), 2.2f + 0.8f * J.sinf_(t * 1.3f));
         l.portee = 16f;
      }
      if (J.dist2d(J.scene.cam_pos.x, J.scene.cam_pos.z, lueur_cimetiere.x, lueur_cimetiere.z) < 80 && J.scene.nb_feux < 12)
      {
         ref Lumiere l = ref J.scene.feux[J.scene.nb_feux++];
         l.pos = lueur_cimetiere;
         // Intensity runs from 1.2 to 2.0.
         l.col = J.mul3(J.RVB(0.35f, 0.9f, 0.7f), 1.6f + 0.4f * J.sinf_(t * 0.9f));
         l.portee = 14f;
      }
   }

   // la place qu'on laisse au décor posé ailleurs
   public static bool lieux_libre(float x, float z, float marge)
   {
      if (!C_regions.regions_libre(x, z, marge)) return false;
      if (!C_gorre.gorre_libre(x, z, marge)) return false;
      if (!C_liens.liens_libre(x, z, marge)) return false;
      // A point is refused within r + marge of any centre. With marge 2, nothing closer than 36 to
      // Gué-Fleuri's centre is free.
      for (int k = 0; k < BATI.GetLength(0); k++) if (J.dist2d(x, z, BATI[k].x, BATI[k].z) < BATI[k].r + marge) return false;
      return true;
   }
   // où l'herbe peut pousser
   public static bool lieux_herbe(float x, float z)
   {
      if (!C_regions.regions_herbe(x, z)) return false;
      if (!C_gorre.gorre_herbe(x, z)) return false;
      // These radii are kept apart from BATI and M_TACHES, so moving a place means updating all
      // three, plus lieux_nom.
      if (J.dist2d(x, z, 360, J.HAMEAU_Z) < 30 || J.dist2d(x, z, -520, -60) < 30 || J.dist2d(x, z, 430, -130) < 25 || J.dist2d(x, z, 110, -40) < 16) return false;
      // The bounds are strict, so the field's exact edges keep their grass.
      if (x > CHAMP_X0 && x < CHAMP_X1 && z > CHAMP_Z0 && z < CHAMP_Z1) return false;   // le champ
      // Within this circle x and z are both below zero, so both truncated ints are negative. Their
      // XOR then has its sign bit clear, and % 3 gives 0, 1 or 2, so about one point in three
      // keeps its grass.
      if (J.dist2d(x, z, -560, -930) < 40) return ((int)(x * 3.1f) ^ (int)(z * 2.7f)) % 3 == 0;   // l'herbe clairsemée du cimetière
      return true;
   }
   // la couleur du sol et sa couche, là où les lieux la changent
   public static bool lieux_sol(float x, float z, ref v3 c)
   {
      // Later writers win: gorre over regions, the field over both, and the spots below blend over
      // all of them. b reports whether any of them set a colour.
      bool b = C_regions.regions_sol(x, z, ref c);
      if (C_gorre.gorre_sol(x, z, ref c)) b = true;
      if (x > CHAMP_X0 && x < CHAMP_X1 && z > CHAMP_Z0 && z < CHAMP_Z1)      // labours : bandes de 6 m, sombres, claires ou d'herbe folle
      {
         // Bands 6 m wide start at CHAMP_X0 and cycle dark, light, grassy. x = 270 gives band 2,
         // grassy, with layer 7 at weight 0.4.
         int sillon = (int)((x - CHAMP_X0) / 6);
         float bn = J.bruit2(x * 0.3f, z * 0.3f, 3) * 0.15f;
         v3 clair = J.RVB(0.68f + bn, 0.58f + bn, 0.28f), sombre = J.RVB(0.38f + bn, 0.28f + bn, 0.18f),
              herbe = J.RVB(0.36f, 0.48f, 0.2f);
         c = sillon % 3 == 0 ? sombre : (sillon % 3 == 1 ? clair : J.lerp3(herbe, clair, 0.3f));
         C_monde.sol_couche(sillon % 3 == 0 ? 1 : 7, sillon % 3 == 2 ? 0.4f : 1);
         b = true;
      }
      // 6 is the length of M_TACHES; adding a spot means raising it.
      for (int k = 0; k < 6; k++)   // taches de sol autour des lieux
      {
         float d = J.dist2d(x, z, M_TACHES[k].x, M_TACHES[k].z);
         if (d >= M_TACHES[k].r) continue;
         // Spots apply in table order, each blended over the result of the ones before.
         float f = M_TACHES[k].force * J.lisser(M_TACHES[k].r, M_TACHES[k].r * 0.55f, d);
         c = J.lerp3(c, M_TACHES[k].col, f); C_monde.sol_couche(M_TACHES[k].couche, f); b = true;
      }
      return b;
   }
   // les tentes du fort : x, z relatifs au centre
   static readonly float[,] fort_T = { { -8, -10 }, { 2, -11 }, { 12, -9 }, { -6, 10 }, { 5, 11 }, { 14, 8 } };
   // murs de la chapelle, relatifs à son centre : x, z, largeur, épaisseur, hauteur
   static readonly float[,] M_MURS = { { -7, -4, 6, 0.6f, 5.5f }, { -7, 4, 3, 0.6f, 3 }, { 0, -4, 4, 0.6f, 2 },
                                        { 5, 4, 4, 0.6f, 4.2f }, { -7.2f, 0, 0.6f, 8, 6.8f }, { 7, -2, 0.6f, 4, 1.5f } };
   // taches de sol : x, z, rayon, couleur, force (0-1), couche
   static readonly (float x, float z, float r, v3 col, float force, int couche)[] M_TACHES = {
      (360, J.HAMEAU_Z, 30, J.RVB(0.45f, 0.38f, 0.28f), 0.75f, 1), (430, -130, 24, J.RVB(0.42f, 0.36f, 0.27f), 0.8f, 1),
      (-520, -60, 26, J.RVB(0.36f, 0.31f, 0.25f), 0.8f, 1), (110, -40, 42, J.RVB(0.38f, 0.30f, 0.40f), 0.45f, 7),
      (-560, -930, 44, J.RVB(0.22f, 0.25f, 0.19f), 0.7f, 4), (512, -926, 9, J.RVB(0.36f, 0.30f, 0.2f), 0.7f, 3) };
   // le nom du lieu où l'on se trouve
   public static string lieux_nom(float x, float z)
   {
      // The first matching circle wins, so this order decides overlaps. These centres repeat those
      // of BATI, M_TACHES, lieux_herbe and the builders, and must move with them.
      if (J.dist2d(x, z, 360, J.HAMEAU_Z) < 75) return "Gué-Fleuri";
      if (J.dist2d(x, z, 430, -130) < 38) return "Le ravin des pillards";
      if (J.dist2d(x, z, 110, -40) < 48) return "La Pierre aux Fées";
      if (J.dist2d(x, z, -520, -60) < 45) return "Le fort de la Lune noire";
      if (J.dist2d(x, z, -560, -930) < 55) return "Le cimetière des rois oubliés";
      // This point lies between the camp (512, -926) and the clearing (582, -964), about 54 and 26
      // away, so one radius of 75 covers both.
      if (J.dist2d(x, z, 560, -950) < 75) return "La hêtraie des loups noirs";
      string s2 = C_regions.regions_nom(x, z);
      // A region name takes priority; gorre is only asked when regions_nom returns null.
      return s2 ?? C_gorre.gorre_nom(x, z);
   }
}
