/* marchand — Maître Anseau, colporteur de Camelot, et les autres commerçants.

   Modèle et animation des commerçants, portée et visée de l'archer,
   ouverture de la fiche en mode marchand et colonne marchandise à côté
   du sac : acheter, vendre les objets gris, racheter le dernier vendu. */

using UnityEngine;

/// <summary>
/// Keeps a fixed table of up to twelve merchants and runs the trading window shown beside the bag.
/// Some merchants have a built 3D model of a figure and a stall, while bare stalls carry only a
/// name and their own stock. Each frame, marchand_maj advances time, animates the modelled
/// merchants and closes the window if the archer walks off or dies, and marchand_dessiner draws
/// them. Which merchant is current lives in the shared index courant, and marchand_a_portee and
/// marchand_vise_par change it as a side effect while nothing is open. Once marchand_ouvrir has put
/// the sheet in merchant mode, marchand_fenetre lays out and draws the column and only applies
/// purchases, sales and the single buy-back after everything is drawn.
/// </summary>
public static class C_marchand {

   /* ------------------------------- Modèle ------------------------------ */

   private static uint graine_globale = 12345u;

   /* Le jeu tient plusieurs commerçants : chacun a son propre stock, son
      accueil et son modèle. Qui est ouvert, c'est l'indice de marchands[]. */
   private const float PORTEE = 4.6f;                  /* au-delà, le marchand ferme    */
   /* Stock du colporteur du départ. */
   private static readonly int[] STOCK_COLPORTEUR = new int[] {
      26, 27, 24,
      6, 7, 4, 5, 9, 8,
      34
   };
   /// <summary>
   /// The table is allocated once with this many entries; ajouter and marchand_ajouter_etal refuse
   /// to add more once nb_marchands reaches it.
   /// </summary>
   private const int MAX_MARCHANDS = 12;
   /// <summary>
   /// Only entries 0 to nb_marchands-1 are live, and every loop in this class stops at this count.
   /// </summary>
   private static int nb_marchands = 0;
   /// <summary>
   /// Entries are reused in place: ajouter and marchand_ajouter_etal write into
   /// marchands[nb_marchands] rather than allocating a new Marchand.
   /// </summary>
   private static Marchand[] marchands = J.nouveaux<Marchand>(MAX_MARCHANDS);
   /// <summary>
   /// Read by NOM and marchand_fenetre with no bounds check, so it must always hold an index below
   /// nb_marchands.
   /// </summary>
   private static int courant = 0;                     /* celui qui est ouvert          */
   /// <summary>
   /// Seconds accumulated by marchand_maj; it drives the head sway, the breathing and the random
   /// blink interval.
   /// </summary>
   private static float temps;
   /// <summary>
   /// Guards marchand_ouvrir and marchand_fermer so each one acts only on a real change of state.
   /// </summary>
   private static bool ouvert;
   /// <summary>
   /// UI scale set by marchand_fenetre to screen height / 1080 (720 px gives 0.667); bouton reads
   /// it, so it holds this frame's value only after marchand_fenetre has set it.
   /// </summary>
   private static float E;

   /* Le dernier objet vendu, à racheter. */
   private static Rachat[] rachats = J.nouveaux<Rachat>(1);
   /// <summary>
   /// Set to 1 by marchand_vendre and lowered by racheter, so it stays between 0 and the single
   /// slot of rachats.
   /// </summary>
   private static int nb_rachats;

   public class Marchand {
      public string nom;
      public string titre;                             /* sous le nom dans la fiche     */
      public string accueil;
      public int[] stock;
      public int nb_stock;
      public bool sans_modele;
      public int tete;
      public int corps;
      public v3 position;
      public float rotation;
      public float clignement;
      public float cligne_t;
      public Modele mo = new Modele();
      public Visage visage = new Visage();

      /// <summary>
      /// Lets a Marchand be used directly as a condition, true when the reference is non-null.
      /// </summary>
      public static implicit operator bool(Marchand x) { return x != null; }

      public Marchand() {
      }

      /// <summary>
      /// A null reference argument leaves the matching field as it was, so mo and visage keep the
      /// fresh instances created by their initialisers.
      /// </summary>
      public Marchand(string p_nom = null, string p_titre = null, string p_accueil = null, int[] p_stock = null,
         int p_nb_stock = 0, bool p_sans_modele = false, Modele p_mo = null, int p_tete = 0, int p_corps = 0,
         Visage p_visage = null, v3 p_position = default, float p_rotation = 0f, float p_clignement = 0f,
         float p_cligne_t = 0f) {
         if (p_nom != null) nom = p_nom;
         if (p_titre != null) titre = p_titre;
         if (p_accueil != null) accueil = p_accueil;
         if (p_stock != null) stock = p_stock;
         nb_stock = p_nb_stock;
         sans_modele = p_sans_modele;
         if (p_mo != null) mo = p_mo;
         tete = p_tete;
         corps = p_corps;
         if (p_visage != null) visage = p_visage;
         position = p_position;
         rotation = p_rotation;
         clignement = p_clignement;
         cligne_t = p_cligne_t;
      }

      /// <summary>
      /// MemberwiseClone is shallow: the copy shares the same stock array, Modele and Visage.
      /// </summary>
      public Marchand Clone() { return (Marchand)MemberwiseClone(); }
   }

   /// <summary>
   /// One sold lot: qte is the whole slot's quantity and prix is the total paid for it, which is
   /// also what buying it back costs.
   /// </summary>
   public class Rachat {
      public int id;
      public int qte;
      public int prix;

      public static implicit operator bool(Rachat x) { return x != null; }

      public Rachat() {
      }

      public Rachat(int p_id = 0, int p_qte = 0, int p_prix = 0) {
         id = p_id;
         qte = p_qte;
         prix = p_prix;
      }

      public Rachat Clone() { return (Rachat)MemberwiseClone(); }
   }

   /// <summary>
   /// Screen rectangle in pixels: x,y top-left corner, l width, h height; survol counts the left
   /// and top edges as inside and the right and bottom edges as outside.
   /// </summary>
   public class Zone {
      public float x;
      public float y;
      public float l;
      public float h;

      public static implicit operator bool(Zone x) { return x != null; }

      public Zone() {
      }

      public Zone(float p_x = 0f, float p_y = 0f, float p_l = 0f, float p_h = 0f) {
         x = p_x;
         y = p_y;
         l = p_l;
         h = p_h;
      }

      public Zone Clone() { return (Zone)MemberwiseClone(); }
   }

   /// <summary>
   /// Keeps the low 24 bits of the next random u32 and divides by 2^24, giving a value in [0, 1);
   /// the top value 0xFFFFFF gives 0.99999994.
   /// </summary>
   private static float hasard() { return (J.hasard_u32(ref graine_globale) & 0xFFFFFFu) / 16777216.0f; }

   /// <summary>
   /// Maps the [0, 1) draw linearly onto [a, b); a = 2, b = 4 with a draw of 0.5 gives 3.
   /// </summary>
   private static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }

   /// <summary>
   /// Indexes with courant unchecked, so it is only valid once courant holds a live index.
   /// </summary>
   private static string NOM { get { return marchands[courant].nom; } }

   /* ----------------------------- Construction --------------------------- */

   private static Materiau M(float r, float g, float b, int motif, float ech) {
      // Each material gets a coloured base with spotting, then the given pattern and scale.
      return J.mat_motif(J.mat_tache(J.RVB(r, g, b), 12f, 0.18f, true), motif, ech);
   }

   /// <summary>
   /// Builds the whole model: a root pivot, a body pivot under it, the figure from C_silhouette, a
   /// hat on the head, then the counter, crates, fruit and rear shelving. It stores the model, head
   /// and body node indices and the first blink timer back into ma.
   /// </summary>
   private static void construire(Marchand ma, int sorte) {
      Modele mo = new Modele();
      int tete = 0, corps = 0;
      // Only sorte 1 picks the green cloth and slimmer build (corpulence 0.4); any other value
      // gives the red, full-bodied look.
      bool frere = (sorte == 1);             /* le marchand de la tour */
      Materiau tissu = frere ? M(0.20f, 0.36f, 0.20f, 1, 7f) : M(0.52f, 0.30f, 0.14f, 1, 7f);
      Materiau peau = M(0.84f, 0.78f, 0.64f, 1, 8f);
      Materiau cuir = M(0.30f, 0.19f, 0.11f, 2, 6f);
      Materiau pourpre = frere ? M(0.40f, 0.26f, 0.13f, 1, 9f) : M(0.62f, 0.12f, 0.10f, 1, 9f);
      Materiau meuble = M(0.42f, 0.28f, 0.16f, 2, 3f);
      Materiau pierre = M(0.6f, 0.44f, 0.26f, 2, 4f);
      Materiau tenture = frere ? M(0.18f, 0.42f, 0.20f, 1, 5f) : M(0.70f, 0.16f, 0.12f, 1, 5f);
      Materiau ligne = M(0.90f, 0.84f, 0.70f, 1, 5f);
      Materiau or = J.mat_motif(J.mat_uni(J.RVB(0.85f, 0.66f, 0.20f)), 3, 10f);
      or.brillant = true;
      tenture.double_face = ligne.double_face = true;

      // The root has parent -1 and corps hangs under it; every stall piece is parented to @base,
      // so the breathing scale animer puts on corps never stretches the stall.
      int @base = J.mo_pivot(mo, -1, J.V3(0f, 0f, 0f));
      corps = J.mo_pivot(mo, @base, J.V3(0f, 0f, 0f));

      Silhouette s = new Silhouette {
         peau = frere ? J.RVB(0.80f, 0.60f, 0.47f) : J.RVB(0.88f, 0.68f, 0.55f),
         poil = frere ? J.RVB(0.55f, 0.53f, 0.50f) : J.RVB(0.42f, 0.30f, 0.20f),
         iris = J.RVB(0.40f, 0.30f, 0.18f),
         barbe = frere ? 1 : 2,
         cheveux_long = 0.06f,
         robe = tissu, ceinture = cuir, chaussures = cuir,
         corpulence = frere ? 0.4f : 1.0f, ampleur = 0.02f,
         epaule = new v3[] { J.V3(-0.42f, 0f, 0.2f), J.V3(-0.42f, 0f, -0.2f) },
         coude = new v3[] { J.V3(-0.95f, 0f, -0.95f), J.V3(-0.9f, 0f, 0.9f) },
         serre = new float[] { 0.5f, 0.6f }, tourne = new float[] { Mathf.PI, Mathf.PI }
      };
      SilhouetteNoeuds sn = new SilhouetteNoeuds();
      // mo_silhouette fills sn; its head node index is kept for the hat pivot and for animer's
      // head turning.
      C_silhouette.mo_silhouette(mo, corps, s, sn);
      tete = sn.tete;
      ma.visage = sn.visage;

      peau.double_face = true;
      J.mo_piece(mo, corps, J.envoyer(C_silhouette.c_panneau_avant(0.34f, 1.10f, 0.42f, 0.02f, 0.030f, 0.09f)), peau, J.V3(0f, 0f, 0f));

      int col = J.mo_piece(mo, corps,
         J.envoyer(J.c_ellipsoide(0.06f, 0.075f, 0.05f, 16)), cuir, J.V3(0.20f, 0.98f, 0.13f));
      J.N(mo, col).rot.z = 0.2f;
      J.mo_piece(mo, corps, J.envoyer(J.c_ellipsoide(0.012f, 0.012f, 0.012f, 8)), or, J.V3(0.20f, 1.05f, 0.17f));

      // Hanging the hat pivot from the head node makes the hat follow the head's yaw and sway in
      // animer.
      int coiffe_piv = J.mo_pivot(mo, tete, J.V3(0f, 0.058f, -0.012f));
      /* Calotte et bord du chapeau */
      J.mo_piece(mo, coiffe_piv, J.envoyer(J.c_calotte(0.11f, 0.13f, 0.12f, 0f, 1.45f, 28)),
         pourpre, J.V3(0f, 0f, 0f));
      int bord = J.mo_piece(mo, coiffe_piv, J.envoyer(J.c_ellipsoide(0.125f, 0.030f, 0.135f, 24)), pourpre, J.V3(0f, 0f, 0f));
      J.N(mo, bord).ech = J.V3(1f, 1f, 1f);
      int plume = J.mo_piece(mo, coiffe_piv,
         J.envoyer(J.PROFIL(12, 3, new float[][] { J.K(-0.20f, 0.012f, 0.012f, 0.012f, 0f), J.K(0.0f, 0.030f, 0.030f, 0.030f, 0f) })),
         pourpre, J.V3(0f, 0.060f, -0.13f));
      J.N(mo, plume).rot.x = -0.9f;

      Maillage m_tt = J.envoyer(J.c_boite(J.V3(1.8f, 0.07f, 0.72f)));
      Maillage m_pa = J.envoyer(J.c_boite(J.V3(0.08f, 0.9f, 0.08f)));
      J.mo_piece(mo, @base, m_tt, pierre, J.V3(0f, 0.92f, 0.8f));
      J.mo_piece(mo, @base, J.envoyer(J.c_boite(J.V3(1.8f, 0.8f, 0.04f))), meuble, J.V3(0f, 0.48f, 1.15f));
      // Bit 0 of k picks x = ±0.85 and bit 1 picks z = 1.12 or 0.48, so the four legs land on the
      // counter corners; k = 3 gives (0.85, 0.45, 1.12).
      for (int k = 0; k < 4; k = k + 1)
         J.mo_piece(mo, @base, m_pa, meuble,
            J.V3((k & 1) != 0 ? 0.85f : -0.85f, 0.45f, (k & 2) != 0 ? 1.12f : 0.48f));

      // One crate mesh serves both pieces; the second is stacked on top, turned the other way and
      // scaled to 0.8.
      Maillage m_pc = J.envoyer(J.c_boite(J.V3(0.32f, 0.22f, 0.26f)));
      int p1 = J.mo_piece(mo, @base, m_pc, meuble, J.V3(-0.6f, 1.07f, 0.72f));
      J.N(mo, p1).rot.y = 0.2f;
      int p2 = J.mo_piece(mo, @base, m_pc, pierre, J.V3(-0.55f, 1.29f, 0.70f));
      J.N(mo, p2).rot.y = -0.15f;
      J.N(mo, p2).ech = J.V3(0.8f, 0.8f, 0.8f);

      Maillage m_r = J.envoyer(J.c_ellipsoide(0.04f, 0.04f, 0.04f, 10));
      Materiau rouge = M(0.75f, 0.15f, 0.10f, 0, 0f), vert = M(0.45f, 0.65f, 0.20f, 0, 0f);
      // Seven fruits on a grid: k % 4 sets x, k / 4 the row height and k % 2 the depth; k = 0, 3
      // and 6 are green and the rest red, e.g. k = 5 sits at (0.18, 1.04, 0.79) in red.
      for (int k = 0; k < 7; k = k + 1) {
         J.mo_piece(mo, @base, m_r, (k % 3) != 0 ? rouge : vert,
            J.V3(0.1f + 0.08f * (k % 4), 0.99f + 0.05f * (k / 4), 0.72f + 0.07f * (k % 2)));
      }
      int bouteille = J.mo_piece(mo, @base, J.envoyer(J.c_cylindre(0.07f, 0.07f, 0.55f, 16, true)),
         tenture, J.V3(0.55f, 1.03f, 0.85f));
      // A quarter turn about z lays the cylinder on its side.
      J.N(mo, bouteille).rot.z = Mathf.PI / 2;
      J.mo_piece(mo, @base, J.envoyer(J.c_cylindre(0.045f, 0.04f, 0.12f, 12, true)), or,
         J.V3(-0.15f, 1.02f, 0.95f));

      /* Rangement du fond : deux profils, quatre montants et des planches
         inclinées en haut. */
      Maillage m_cadre = J.envoyer(J.PROFIL(20, 4,
         new float[][] { J.K(0f, 0.24f, 0.24f, 0.24f, 0f), J.K(0.35f, 0.29f, 0.29f, 0.29f, 0f),
                 J.K(0.70f, 0.24f, 0.24f, 0.24f, 0f) }));
      J.mo_piece(mo, @base, m_cadre, meuble, J.V3(1.25f, 0f, 0.55f));
      J.mo_piece(mo, @base, m_cadre, pierre, J.V3(1.20f, 0f, 1.15f));
      Maillage m_montant = J.envoyer(J.c_cylindre(0.045f, 0.05f, 2.5f, 10, true));
      // Bit 0 of f picks x = ±0.95 and bit 1 picks z = 1.25 or -0.45; the two uprights with bit 1
      // set are 2.15 long instead of 2.50.
      for (int f = 0; f < 4; f = f + 1) {
         float mx = ((f & 1) != 0 ? 0.95f : -0.95f), mz = ((f & 2) != 0 ? 1.25f : -0.45f);
         float lg = (f & 2) != 0 ? 2.15f : 2.50f;                    /* montants inégaux */
         int mv = J.mo_piece(mo, @base, m_montant, meuble, J.V3(mx, lg / 2f, mz));
         // The mesh is 2.5 long, so scaling y by lg / 2.5 gives length lg (2.15 / 2.5 = 0.86), and
         // the piece is set at half that height.
         J.N(mo, mv).ech = J.V3(1f, lg / 2.5f, 1f);
      }
      // Only keeps the index of the plank just added; each pass of the loop overwrites it.
      int plancette = 0;
      Maillage m_plancette = J.envoyer(J.c_boite(J.V3(0.34f, 0.025f, 1.90f)));
      // Six planks laid side by side every 0.34 from x = -0.85, alternating materials and each
      // tilted 0.19 rad about x.
      for (int k = 0; k < 6; k = k + 1) {
         plancette = J.mo_piece(mo, @base, m_plancette, (k & 1) != 0 ? ligne : tenture,
            J.V3(-0.85f + 0.34f * k, 2.33f, 0.40f));
         J.N(mo, plancette).rot.x = 0.19f;
      }

      ma.mo = mo; ma.tete = tete; ma.corps = corps;
      // The blink timer is staggered by sorte: sorte 0 first blinks after 2.0 s, sorte 1 after 3.3
      // s.
      ma.clignement = 2.0f + sorte * 1.3f;
      // A negative cligne_t means no blink in progress; animer relies on this to start one.
      ma.cligne_t = -1.0f;
   }

   /* Un commerçant de plus, avec modèle et le stock du colporteur. */
   private static Marchand ajouter(v3 pos, float rot, int sorte, string nom, string titre, string accueil) {
      // Returns null when full; marchand_init and marchand_ajouter_tour ignore the result, so the
      // merchant is simply not added.
      if (nb_marchands >= MAX_MARCHANDS) return null;
      // Takes the preallocated entry and bumps the count in the same step; its fields are
      // overwritten below rather than reset.
      Marchand ma = marchands[nb_marchands++];
      ma.position = pos;
      ma.rotation = rot;
      ma.nom = nom;
      ma.titre = titre;
      ma.accueil = accueil;
      // Every modelled merchant points to the same STOCK_COLPORTEUR array.
      ma.stock = STOCK_COLPORTEUR;
      ma.nb_stock = STOCK_COLPORTEUR.Length;
      construire(ma, sorte);
      return ma;
   }

   /* Un étal sans modèle, avec son propre stock. Rend son indice, ou -1 si
      la liste est pleine. */
   public static int marchand_ajouter_etal(v3 pos, string nom, string titre, string accueil,
      int[] stock, int n)
   {
      if (nb_marchands >= MAX_MARCHANDS) return -1;
      // The count is raised only on return, so the index returned is the entry filled here.
      Marchand ma = marchands[nb_marchands];
      J.raz(ma);
      ma.position = pos;
      ma.nom = nom;
      ma.titre = titre;
      ma.accueil = accueil;
      ma.stock = stock;
      ma.nb_stock = n;
      // sans_modele leaves this merchant out of animation, drawing, labels, range and aiming, so
      // it can only be opened by index through marchand_ouvrir_n.
      ma.sans_modele = true;
      return nb_marchands++;
   }

   /* Ouvre le commerçant d'indice donné ; ferme d'abord celui qui était
      ouvert. */
   public static void marchand_ouvrir_n(int i) {
      // An out-of-range index does nothing. Closing first is needed because marchand_ouvrir
      // returns at once while a window is open; reopening the same index changes nothing.
      if (i < 0 || i >= nb_marchands) return;
      if (ouvert && courant != i) marchand_fermer();
      courant = i;
      marchand_ouvrir();
   }

   /// <summary>
   /// Bounds-checked, unlike the test_position functions below.
   /// </summary>
   public static bool marchand_a_modele(int i) { return i >= 0 && i < nb_marchands && !marchands[i].sans_modele; }

   public static void marchand_init(v3 pos, float rot) {
      ajouter(pos, rot, 0, "Maître Anseau", "Colporteur de Camelot",
         "Potions, cuir, bonnes bottes… et j'achète tout ce que tu rapportes, archer !");
   }

   public static void marchand_ajouter_tour(v3 pos, float rot) {
      ajouter(pos, rot, 1, "Garin le colporteur", "Marchand de la vieille tour",
         "Les pierres de cette tour en ont vu passer, des voyageurs ! Potions, flèches, cuir… " +
         "et je rachète ce que tu trouves en chemin.");
   }

   public static v3 test_position_marchand(ref float rot) {
      rot = marchands[0].rotation;
      return marchands[0].position;
   }

   /// <summary>
   /// i is not checked; the caller must pass an index into the table.
   /// </summary>
   public static v3 test_position_marchand_n(int i, ref float rot) { rot = marchands[i].rotation; return marchands[i].position; }

   /* --------------------------------- Vie ------------------------------- */

   private static void animer(Marchand ma, float dt) {
      /* Regarde l'archer quand il approche — tourne vers sa direction. */
      v3 v = J.sub3(J.archer.pos, ma.position);
      // Past 10 units the target yaw stays 0, so the head eases back to facing forward.
      float vise = 0f;
      if (J.len3(v) < 10.0f) {
         // Rotating the offset by -rotation puts it in the merchant's own frame; atan2(lx, lz) is
         // then the yaw from facing forward, clamped to ±0.9 rad. An archer straight ahead gives
         // 0, one squarely to the side gives π/2, clamped to 0.9.
         float c2 = J.cosf_(-ma.rotation), s2 = J.sinf_(-ma.rotation);
         float lx = c2 * v.x + s2 * v.z, lz = -s2 * v.x + c2 * v.z;
         vise = J.clampf(J.atan2f_(lx, lz), -0.9f, 0.9f);
      }
      Noeud tn = J.N(ma.mo, ma.tete);
      {
         // The blend factor is dt * 3 capped at 1: at 60 fps it is 0.05 per frame, and a long
         // frame snaps to the target instead of overshooting.
         tn.rot.y = J.lerp_angle(tn.rot.y, vise, J.minf(1.0f, dt * 3.0f));
         tn.rot.x = J.sinf_(temps * 0.7f) * 0.03f;            /* balancement */
      }
      /* Respiration discrète. */
      float s = J.sinf_(temps * 1.4f);
      // Each axis breathes with its own amplitude, at most 1.2 % in depth, applied to the body
      // node only.
      J.N(ma.mo, ma.corps).ech = J.V3(1.0f + 0.008f * s, 1.0f + 0.003f * s, 1.0f + 0.012f * s);
      /* Clignement : minuterie + paupière. */
      ma.clignement -= dt;
      // A blink starts only when the timer has run out and none is running; the next wait is 2.2 +
      // 3 × (0.5 + 0.5 sin), so between 2.2 and 5.2 s.
      if (ma.clignement <= 0f && ma.cligne_t < 0f) { ma.cligne_t = 0f; ma.clignement = 2.2f + 3.0f * (0.5f + 0.5f * J.sinf_(temps * 5.1f)); }
      float clos = 0f;
      if (ma.cligne_t >= 0f) {
         ma.cligne_t += dt;
         // The lid closure follows a half sine over 0.16 s, full at 0.08 s (sin(π/2) = 1); on the
         // frame past 0.16 the clamp gives sin(π) ≈ 0 and the blink ends with the eyes open.
         clos = J.sinf_(Mathf.PI * J.minf(ma.cligne_t / 0.16f, 1.0f));
         if (ma.cligne_t > 0.16f) ma.cligne_t = -1f;
      }
      J.visage_cligner(ma.mo, ma.visage, clos);
   }

   /// <summary>
   /// Called once per frame with the elapsed time; bare stalls are skipped for animation but can
   /// still be the open merchant.
   /// </summary>
   public static void marchand_maj(float dt) {
      temps += dt;
      for (int i = 0; i < nb_marchands; i = i + 1)
         if (!marchands[i].sans_modele) animer(marchands[i], dt);
      if (ouvert) {
         // The closing distance 6.1 exceeds the opening range PORTEE (4.6), so stepping just out
         // of range does not close the window.
         if (J.len3(J.sub3(J.archer.pos, marchands[courant].position)) > 6.1f || J.archer.mort)
            marchand_fermer();
      }
   }

   public static void marchand_dessiner() {
      for (int i = 0; i < nb_marchands; i = i + 1) {
         Marchand ma = marchands[i];
         if (ma.sans_modele) continue;                       /* pas de modèle        */
         // Modelled merchants farther than 160 units from the camera, on the ground plane, are not
         // drawn.
         if (J.dist2d(ma.position.x, ma.position.z, J.scene.cam_pos.x, J.scene.cam_pos.z) > 160f) continue;
         // The world matrix is translation × Y rotation; mo_calculer must run before mo_dessiner
         // so node transforms are current.
         J.mo_calculer(ma.mo, J.m4_mul(J.m4_translation(ma.position), J.m4_rot_y(ma.rotation)));
         J.mo_dessiner(ma.mo, null, null);
      }
   }

   /* Le nom de chaque commerçant à modèle, au-dessus de sa tête. */
   public static void marchand_etiquettes() {
      // The label sits 2.18 units above the merchant's ground position.
      for (int i = 0; i < nb_marchands; i = i + 1)
         if (!marchands[i].sans_modele)
            C_hud.etiquette_monde(J.add3(marchands[i].position, J.V3(0f, 2.18f, 0f)),
                            J.fmt("%s\nMarchand", new object[] { marchands[i].nom }), 0.144f,
                            J.C4(0.55f, 0.9f, 0.45f, 1f), 0);                  /* vert : commerçant */
   }

   /* Le nom du commerçant courant. */
   public static string marchand_nom() { return NOM; }

   /* La position au sol du premier commerçant. */
   public static v3 marchand_position() { return marchands[0].position; }

   /* --------------------------------- Ouverture ------------------------- */

   /* À portée : celui qui est ouvert ; sinon le premier commerçant à modèle
      assez proche, qui devient le courant. */
   public static bool marchand_a_portee() {
      // While open, only the current merchant counts. Otherwise the first modelled merchant in
      // table order within PORTEE wins, not the nearest.
      if (ouvert) return J.len3(J.sub3(J.archer.pos, marchands[courant].position)) < PORTEE;
      for (int i = 0; i < nb_marchands; i = i + 1)
         if (!marchands[i].sans_modele && J.len3(J.sub3(J.archer.pos, marchands[i].position)) < PORTEE) {
            courant = i;                     /* un commerçant à portée devient le visé */
            return true;
         }
      return false;
   }

   public static int marchand_nombre() { return nb_marchands; }
   public static v3 marchand_position_n(int i) { return marchands[i].position; }

   /* L'archer vise un commerçant : le rayon passe près de son axe, entre le
      sol et le haut de sa tête. */
   public static bool marchand_vise_par(v3 o, v3 d) {
      for (int i = 0; i < nb_marchands; i = i + 1)
         if (!marchands[i].sans_modele) {
            // The ray is sampled every 0.1 of t up to 30, so 300 samples per merchant; the reach
            // in world units is 30 times the length of d. A sample hits when it is within 0.5 of
            // the merchant's vertical axis and between 0 and 2.3 above its position.
            for (float t = 0f; t < 30f; t += 0.1f) {
               v3 q = J.sub3(J.add3(o, J.mul3(d, t)), marchands[i].position);
               if (J.sqrtf_(q.x*q.x + q.z*q.z) < 0.5f && q.y > 0f && q.y < 2.3f) {
                  // While a window is open, aiming at another merchant does not change courant.
                  if (!ouvert) courant = i;   /* viser, c'est choisir de qui on parle */
                  return true;
               }
            }
         }
      return false;
   }

   public static bool marchand_ouvert() { return ouvert; }

   public static void marchand_ouvrir() {
      if (ouvert) return;
      ouvert = true;
      C_fiche.fiche_ouvrir_sac(true);          /* même sac, mode marchand */
      J.plat_capturer_souris(false);           /* souris rendue — comme la fiche   */
      /* La frappe qui a ouvert ne doit partir ni en esquive ni en clic droit. */
      J.plat.frappe[J.TJ(6)] = false;
      // Copying the current state into the previous-state slot means the next comparison between
      // the two sees no new press for that key or for mouse button 1.
      J.plat.touche_avant[J.TJ(6)] = J.plat.touche[J.TJ(6)];
      J.plat.bouton_clic[1] = false;
      J.plat.bouton_avant[1] = J.plat.bouton[1];
   }

   public static void marchand_fermer() {
      if (!ouvert) return;
      ouvert = false;
      // The sheet is put back out of merchant mode before fiche_ouverte is read on the next line.
      C_fiche.fiche_ouvrir_sac(false);
      /* Sans fiche ni butin ouverts, on recapture la souris. */
      J.plat_capturer_souris(!C_fiche.fiche_ouverte && !C_butin.butin_ouvert());
   }

   /// <summary>
   /// Slot must be within the 24-slot bag and non-empty; item 168 is refused with a message and
   /// nothing changes.
   /// </summary>
   public static void marchand_vendre(int c) {
      if (c < 0 || c >= 24 || C_objets.sac[c] == 0) return;   /* hors du sac ou vide */
      if (C_objets.sac[c] == 168) {
         C_hud.hud_annoncer("La pierre de Merlin ne se vend pas.", 1.6f);
         return;
      }
      int id = C_objets.sac[c];
      /* Tout le lot de la case : le prix du lot, et l'objet racheté est le lot. */
      int qte = J.MAX(C_objets.quantite[c], 1);
      int prix = C_objets.prix_vente(id) * qte;
      J.archer.deniers += prix;
      C_son.son_interface(4, 0.7f);
      /* Seul le dernier objet vendu peut être racheté. */
      rachats[0] = new Rachat { id = id, qte = qte, prix = prix };
      nb_rachats = 1;
      C_objets.sac[c] = 0;
      C_objets.quantite[c] = 0;
      // Shows the gain as floating text above the archer, with "s" added when the amount is above
      // 1.
      C_hud.hud_chiffre(J.add3(J.archer.pos, J.V3(0.5f, 2.3f, 0f)), J.fmt("+%d denier%s", new object[] { prix, prix > 1 ? "s" : "" }),
                  J.C4(1.0f, 0.85f, 0.35f, 1f), 1.4f, 0.5f, 0.18f);
   }

   /// <summary>
   /// Buys up to n units one at a time at the unit price. Money is taken only after
   /// inventaire_ajouter succeeds, and the loop stops at the first shortage or full bag. With price
   /// 10, 35 deniers and n = 5, three are bought and no message appears, because the shortage
   /// message shows only when nothing was bought.
   /// </summary>
   private static void acheter(int id, int n) {
      int prix = C_objets.prix_achat(id);
      int ach = 0;
      for (int i = 0; i < n; i = i + 1) {
         if (J.archer.deniers < prix) {
            if (ach == 0) C_hud.hud_annoncer("Vous n'avez pas assez de deniers.", 1.6f);
            break;
         }
         if (!C_objets.inventaire_ajouter(id)) {
            C_hud.hud_annoncer("Votre sac est plein.", 1.6f);
            break;
         }
         J.archer.deniers -= prix;
         ach = ach + 1;
      }
      if (ach > 0) C_son.son_interface(4, 0.8f);
   }

   /// <summary>
   /// Charges the recorded total price of the lot, not today's price, and puts the whole lot back
   /// into the first empty of the 24 slots with its quantity.
   /// </summary>
   private static void racheter(int k) {
      Rachat ra = rachats[k];
      if (J.archer.deniers < ra.prix) {
         C_hud.hud_annoncer("Vous n'avez pas assez de deniers.", 1.6f);
         return;
      }
      int c = -1;
      for (int i = 0; i < 24; i = i + 1) if (C_objets.sac[i] == 0) { c = i; break; }
      if (c < 0) { C_hud.hud_annoncer("Votre sac est plein.", 1.6f); return; }
      C_objets.sac[c] = ra.id;
      C_objets.quantite[c] = ra.qte;
      J.archer.deniers -= ra.prix;
      // Shifts later entries down over the bought one; with a single entry the loop body never
      // runs.
      for (int i = k; i < nb_rachats - 1; i = i + 1) rachats[i] = rachats[i + 1];
      nb_rachats -= 1;
   }

   /* ---------------------------- Interface ------------------------------ */

   private static bool survol(Zone z) {
      return J.plat.souris_x >= z.x && J.plat.souris_x < z.x + z.l &&
             J.plat.souris_y >= z.y && J.plat.souris_y < z.y + z.h;
   }

   /// <summary>
   /// Draws the button and reports a left click on it this frame. Inactive buttons are drawn at
   /// reduced alpha and never report a click; the label is centred using a line height of 17 × E ×
   /// 1.2.
   /// </summary>
   private static bool bouton(Zone z, string t, bool actif) {
      bool sur = actif && survol(z);
      J.ui_cadre(z.x, z.y, z.l, z.h, sur ? J.C4(0.22f, 0.28f, 0.18f, 1.0f) :
         J.C4(0.12f, 0.17f, 0.13f, actif ? 1.0f : 0.5f), J.C4(0.83f, 0.68f, 0.24f, actif ? 0.8f : 0.3f), J.maxf(1f, E));
      J.ui_texte_centre(z.x + z.l / 2f, z.y + (z.h - 17.0f * E * 1.2f) / 2f, t, 17.0f * E,
         actif ? (sur ? J.PARCHEMIN : J.OR_) : J.PARCHEMIN_PALE, 0);
      return actif && J.clic(0) && survol(z);
   }

   /// <summary>
   /// Called every frame; it does nothing when closed and closes the window on key 1, unless a
   /// dialogue is open, or when the sheet has been closed. hauteur_fiche is computed up front from
   /// the same increments y advances by while drawing, so changing any spacing means changing both.
   /// </summary>
   public static void marchand_fenetre() {
      if (!ouvert) return;
      /* Fermeture au clavier ou à la manette : la frappe ne part pas en
         esquive. */
      if (!C_hud.dialogue_ouvert && J.touche_appuyee(1)) {
         J.plat.frappe[1] = false;
         J.plat.touche_avant[1] = J.plat.touche[1];
         marchand_fermer();
         return;
      }
      if (!C_fiche.fiche_ouverte) { marchand_fermer(); return; }   /* fermeture de la fiche */

      /* Mise en page à l'échelle de l'écran (E : hauteur / 1080). */
      E = J.plat.hauteur / 1080f;
      float panneau_l = 440f * E;          /* la colonne marchandise */
      float pad = 22f * E, ox = 120f * E, oy = 150f * E;
      float col_w = panneau_l - 2f * pad;

      /* Total vendable des objets gris et hauteur de l'accueil. */
      string accueil = marchands[courant].accueil;
      // The greeting is measured before drawing so the frame height is known before the frame is
      // drawn.
      float hauteur_acc = J.ui_mesure_paragraphe(col_w, accueil, 16f * E, 0, 1.35f);
      int nb_gris = 0, total = 0;
      // Grey means rarete 0; the total uses the same price × max(quantity, 1) as marchand_vendre,
      // so the button shows exactly what selling will pay.
      for (int i = 0; i < 24; i = i + 1) {
         DefObjet o = C_objets.objet(C_objets.sac[i]);
         if (o != null && o.rarete == 0) { total += C_objets.prix_vente(C_objets.sac[i]) * J.MAX(C_objets.quantite[i], 1); nb_gris = nb_gris + 1; }
      }

      /* Chaque marchand vend son stock propre, sur deux colonnes : icône, nom,
         prix. */
      float lig = 58f * E, icone = 48f * E;            /* rachats : icône 48        */
      int[] achat = marchands[courant].stock;
      int nb_achat = marchands[courant].nb_stock;
      // Two items per row, rounded up: 10 items give 5 rows, 7 give 4.
      int lignes = (nb_achat + 1) / 2;
      float lig_a = 52f * E, icone_vente = 42f * E;    /* à vendre : icône 42       */
      // MAX(nb_rachats, 1) keeps one row for the "Rien pour l'instant." line when there is nothing
      // to buy back.
      float hauteur_fiche = pad + 30f * E * 1.3f + 16f * E * 1.4f + 10f * E + hauteur_acc + 14f * E +
         20f * E * 1.4f + lignes * lig_a + 12f * E +
         44f * E + 22f * E + 20f * E * 1.4f + J.MAX(nb_rachats, 1) * lig + 16f * E * 1.6f + pad;

      J.ui_cadre(ox, oy, panneau_l, hauteur_fiche, J.C4(0.07f, 0.10f, 0.08f, 0.95f), J.OR_, 2f * E);
      float y = oy + pad;
      J.ui_texte(ox + pad, y, NOM, 30f * E, J.OR_, 1);
      y += 30f * E * 1.3f;
      J.ui_texte(ox + pad, y, marchands[courant].titre, 16f * E, J.PARCHEMIN_PALE, 0);
      y += 16f * E * 1.4f + 10f * E;
      /* Fermer : un simple × en haut à droite du cadre. */
      Zone croix = new Zone { x = ox + panneau_l - 44f * E, y = oy + 16f * E, l = 28f * E, h = 28f * E };
      J.ui_cadre(croix.x, croix.y, croix.l, croix.h, survol(croix) ?
         J.C4(0.45f, 0.12f, 0.08f, 1.0f) : J.C4(0.25f, 0.08f, 0.06f, 1.0f), J.OR_, J.maxf(1f, E));
      J.ui_texte_centre(croix.x + croix.l / 2f, croix.y + 2f * E, "×", 20f * E, J.PARCHEMIN, 0);
      J.ui_paragraphe(ox + pad, y, col_w, accueil, 16f * E, J.PARCHEMIN, 0, 1.35f);
      y += hauteur_acc + 14f * E;

      J.ui_texte(ox + pad, y, "À vendre", 20f * E, J.OR_, 1);
      J.ui_texte(ox + panneau_l - pad - J.ui_mesure("Maj + clic : par 5", 14f * E, 0), y + 5f * E, "Maj + clic : par 5", 14f * E, J.PARCHEMIN_PALE, 0);
      y += 20f * E * 1.4f;
      int pris = -1;
      int vise = 0;
      // Each column is half the width left after a 10 × E gap.
      float demi = (col_w - 10f * E) / 2f;
      for (int idx = 0; idx < nb_achat; idx = idx + 1) {
         int id = achat[idx];
         DefObjet o = C_objets.objet(id);
         int prix = C_objets.prix_achat(id);
         // idx % 2 picks the column and idx / 2 the row; idx 5 sits in the right column, third
         // row.
         Zone cas = new Zone { x = ox + pad + (idx % 2) * (demi + 10f * E), y = y + (idx / 2) * lig_a, l = demi, h = icone_vente };
         bool sur = survol(cas);
         // The hovered id is kept so its tooltip can be drawn last, over everything else.
         if (sur) { J.ui_rect(cas.x, cas.y, cas.l, cas.h, J.C4(1f, 1f, 1f, 0.06f)); vise = id; }
         Coul4 rvc = C_objets.couleur_rarete(o.rarete);
         J.ui_cadre(cas.x, cas.y, icone_vente, icone_vente, J.C4(0.05f, 0.06f, 0.05f, 0.92f), rvc, J.maxf(1f, 2f * E));
         C_objets.dessiner_picto(C_objets.picto_objet(o), cas.x + 3f * E, cas.y + 3f * E, icone_vente - 6f * E, o.coul, o.accent, 1.0f);
         J.ui_texte(cas.x + icone_vente + 8f * E, cas.y + 1f * E, o.nom, 14f * E, rvc, 0);
         // The price turns red when the archer cannot afford one unit.
         J.ui_texte(cas.x + icone_vente + 8f * E, cas.y + 21f * E, J.fmt("%d denier%s", new object[] { prix, prix > 1 ? "s" : "" }), 14f * E, J.archer.deniers >= prix ? J.C4(1f, 0.85f, 0.35f, 1f) : J.C4(0.85f, 0.3f, 0.25f, 1f), 0);
         // Either mouse button buys; the purchase is only recorded here and applied after the
         // whole panel is drawn.
         if (sur && (J.clic(0) || J.clic(1))) pris = idx;
      }
      y += lignes * lig_a + 12f * E;

      // Disabled when there is no grey item, so its click can never fire then.
      bool vendre = bouton(new Zone { x = ox + pad, y = y, l = col_w, h = 44f * E },
         nb_gris != 0 ? J.fmt("Vendre les objets gris  (%d denier%s)", new object[] { total, total > 1 ? "s" : "" }) : "Aucun objet gris à vendre", nb_gris > 0);
      y += 44f * E + 22f * E;

      J.ui_texte(ox + pad, y, "Rachat", 20f * E, J.OR_, 1);
      J.ui_texte(ox + panneau_l - pad - J.ui_mesure("dernier objet vendu", 14f * E, 0), y + 5f * E, "dernier objet vendu", 14f * E, J.PARCHEMIN_PALE, 0);
      y += 20f * E * 1.4f;
      // rid 0 means no buy-back row is hovered; rqte defaults to 1 for the tooltip.
      int rachete = -1, rid = 0, rqte = 1;
      if (nb_rachats == 0) J.ui_texte(ox + pad, y + 12f * E, "Rien pour l'instant.", 15f * E, J.PARCHEMIN_PALE, 0);
      for (int idx = 0; idx < nb_rachats; idx = idx + 1) {
         Rachat ra = rachats[idx];
         DefObjet o = C_objets.objet(ra.id);
         Zone cas = new Zone { x = ox + pad, y = y + idx * lig, l = col_w, h = icone };
         bool sur = survol(cas);
         if (sur) { J.ui_rect(cas.x, cas.y, cas.l, cas.h, J.C4(1f, 1f, 1f, 0.06f)); rid = ra.id; rqte = ra.qte; }
         Coul4 rvc = C_objets.couleur_rarete(o.rarete);
         J.ui_cadre(cas.x, cas.y, icone, icone, J.C4(0.05f, 0.06f, 0.05f, 0.92f), rvc, J.maxf(1f, 2f * E));
         C_objets.dessiner_picto(C_objets.picto_objet(o), cas.x + 4f * E, cas.y + 4f * E, icone - 8f * E, o.coul, o.accent, 1.0f);
         // The count is drawn in the icon corner only for lots of more than one.
         if (ra.qte > 1) {
            string nq = J.fmt("%d", new object[] { ra.qte });
            J.ui_texte(cas.x + icone - 4f * E - J.ui_mesure(nq, 13f * E, 0), cas.y + icone - 18f * E, nq, 13f * E, J.C4(1f, 1f, 1f, 1f), 0);
         }
         J.ui_texte(cas.x + icone + 10f * E, cas.y + 4f * E, o.nom, 16f * E, rvc, 0);
         J.ui_texte(cas.x + icone + 10f * E, cas.y + 26f * E, J.fmt("%d denier%s", new object[] { ra.prix, ra.prix > 1 ? "s" : "" }), 14f * E, J.C4(1f, 0.85f, 0.35f, 1f), 0);
         // Unlike the purchase rows, only a left click buys back.
         if (sur && J.clic(0)) rachete = idx;
      }
      y += J.MAX(nb_rachats, 1) * lig;
      J.ui_texte(ox + pad, y + 4f * E, "Clic sur un objet du sac : le vendre", 14f * E, J.PARCHEMIN_PALE, 0);

      // Returns before any deferred action, so a click on the cross sells, buys or buys back
      // nothing.
      if (J.clic(0) && survol(croix)) { marchand_fermer(); return; }
      /* La bande : vendre tous les objets gris du sac. */
      if (vendre) for (int i = 0; i < 24; i = i + 1) {
         DefObjet o = C_objets.objet(C_objets.sac[i]);
         if (o != null && o.rarete == 0) marchand_vendre(i);
      }
      if (rachete >= 0) racheter(rachete);
      // Holding key 42 asks for five units per click, otherwise one; acheter stops early on a
      // shortage or a full bag.
      if (pris >= 0) acheter(achat[pris], J.touche(42) ? 5 : 1);

      /* L'info-bulle de la case survolée, en dernier par-dessus le reste. */
      if (rid != 0) C_fiche.ui_bulle_objet(rid, rqte, false, "Clic : racheter");
      // The purchase tooltip quotes the unit price, even when the click would buy five.
      if (vise != 0) {
         int cout = C_objets.prix_achat(vise);
         C_fiche.ui_bulle_objet(vise, 1, false, J.fmt("Clic : acheter (%d denier%s)", new object[] { cout, cout > 1 ? "s" : "" }));
      }
   }
}
