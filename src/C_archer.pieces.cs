/*
 * Holds the tuning values, colour palettes, gait key points and the ability table for the three
 * character classes, along with helpers that build body and clothing meshes. Each builder lays out
 * a grid or strip of vertices with J.c_sommet, then stitches quads into two triangles with
 * J.c_tri. It cuts openings by skipping cells, and ends with J.c_corriger before returning the
 * Construction. The random helpers all advance the one shared seed graine_globale. The static
 * constructor copies apparence into AP once every field initialiser has run.
 */
using System;

/// <summary>Mode test : un archer bien réel dans Brocéliande.</summary>
public static partial class C_archer
{
    /// <summary>
    /// Passed by reference into J.hasard_u32 on each draw from hasard, so every caller shares one
    /// sequence, and that sequence repeats from this starting value.
    /// </summary>
    static uint graine_globale = 12345u;

    // ---- Le corps -------------------------------------------------------

    const float VITESSE_MARCHE = 1.7f, VITESSE_COURSE = 6.5f, VITESSE_VISEE = 2.2f;
    const float SAUT = 7.5f, GRAVITE = 22f;
    const float VITESSE_FLECHE = 48f, GRAVITE_FLECHE = 5.9f;  // 48 m/s
    const float SENSIBILITE = 0.0025f;

    const float PV_BASE = 100, PV_PAR_NIVEAU = 15, DEGATS_PAR_NIVEAU = 0.12f; const int NIVEAU_MAX = 70;
    const float DEGATS_FLECHE = 34f;
    // Les classes et les emplacements de personnages (écran des personnages).
    public const int MAX_PERSONNAGES = 8, CLASSE_ARCHER = 0, CLASSE_GUERRIER = 1, CLASSE_DRUIDE = 2, NB_CLASSES = 3;

    /// <summary>
    /// Upper bound on how many indices noter will store in a Noeuds list.
    /// </summary>
    const int MAX_NE = 64;
    static Corps corps_joueur = new Corps { clignement = 3f, cligne_t = -1f };
    /// <summary>
    /// Initialised from corps_joueur, which sits above it so that its initialiser has already run
    /// when this one executes.
    /// </summary>
    static Corps C = corps_joueur;
    static Archer A = J.archer;
    /// <summary>
    /// Left unset here and filled by the static constructor from apparence.
    /// </summary>
    static Apparence AP;
    static float mult_coup = 1f;

    static Maillage m_fleche, m_colonne, m_piege_base, m_piege_dent;
    static Materiau mt_piege, mt_fleche, mt_colonne;
    static int armure_eq, endurance_eq, agilite_eq;

    // L'apparence du joueur.
    public static Apparence apparence = new Apparence(0, 5, 0, 0, 3, 4);

    public static readonly v3[] PALETTE_PEAU = new[]
    {
        J.RVB(.95f,.78f,.67f), J.RVB(.86f,.67f,.54f), J.RVB(.76f,.56f,.40f),
        J.RVB(.60f,.42f,.29f), J.RVB(.42f,.28f,.19f), J.RVB(.64f,.47f,.35f),
    };
    public static readonly v3[] PALETTE_CHEVEUX = new[]
    {
        J.RVB(.09f,.07f,.06f), J.RVB(.20f,.12f,.06f), J.RVB(.30f,.17f,.08f),
        J.RVB(.50f,.33f,.17f), J.RVB(.66f,.25f,.08f), J.RVB(.84f,.68f,.40f),
        J.RVB(.56f,.54f,.52f),
    };
    public static readonly v3[] PALETTE_YEUX = new[]
    {
        J.RVB(.30f,.52f,.32f), J.RVB(.28f,.45f,.72f), J.RVB(.38f,.24f,.13f),
        J.RVB(.46f,.50f,.52f), J.RVB(.52f,.44f,.17f),
    };

    static readonly float[] LONGUEURS = { 0.025f, 0.10f, 0.17f };

    // ---- Les flèches : elles volent vraiment, elles se plantent --------

    const int FL_SIMPLE = 0, FL_FEU = 1, FL_GIVRE = 2, FL_PERCE = 3, FL_DECOR = 4;

    const int MAX_FLECHES = 40;
    /// <summary>
    /// Fixed pool of MAX_FLECHES entries allocated once at class load; prochaine_fleche starts at
    /// its first slot.
    /// </summary>
    static Fleche[] fleches = J.nouveaux<Fleche>(MAX_FLECHES);
    static int prochaine_fleche = 0;
    static bool veut_tirer;
    static bool interagir;
    static float cri_t;
    static int effet_coup = 0;             // 0 rien, 1 feu, 2 givre, 3 perce
    static float pose_combat;
    /// <summary>
    /// A negative value turns the override off; see palier_de.
    /// </summary>
    public static int palier_force = -1;

    /// <summary>
    /// Maps an item to tier 0, 1 or 2: rarete 3 or more gives 2, rarete 2 gives 1, anything lower
    /// gives 0. A non-negative palier_force replaces this result, but only when the item is not
    /// null. A null item always gives 0. Example: rarete 2 with palier_force -1 gives 1, and the
    /// same item with palier_force 0 gives 0.
    /// </summary>
    static int palier_de(DefObjet o)
    {
        if (o != null && palier_force >= 0) return palier_force;
        if (o != null) return o.rarete >= 3 ? 2 : (o.rarete >= 2 ? 1 : 0);
        return 0;
    }

    static float construire_modele_CUISSE = 0f, construire_modele_MOLLET = 1f, construire_modele_HOMME = 0f, construire_modele_FEMME = 1f;

    // ---- Les compétences ------------------------------------------------

    const float PORTEE_TAB = 45;
    public static Ennemi ennemi_cible;
    public static float cible_t;
    /// <summary>
    /// These three arrays share the length J.MAX_ENNEMIS, so one index can address a slot in each.
    /// </summary>
    static Ennemi[] cible_suivante_liste = J.nouveaux<Ennemi>(J.MAX_ENNEMIS);
    static float[] cible_suivante_ang = new float[J.MAX_ENNEMIS];
    static float[] cible_suivante_dist = new float[J.MAX_ENNEMIS];

    static Maillage m_anneau;
    static Materiau mt_anneau;

    /// <summary>
    /// Three rows of eight abilities. The first row holds bow shots, the second sword and shield
    /// moves, the third nature spells, in the same order as CLASSE_ARCHER, CLASSE_GUERRIER and
    /// CLASSE_DRUIDE.
    /// </summary>
    static readonly Competence[,] COMPETENCES = new[,]
    {
        { new Competence("Tir puissant", "Une flèche tendue à fond : triple dégâts.", 1, 4f, 14, 0,
              J.RVB(.95f,.75f,.30f)),
          new Competence("Volée de flèches", "Cinq flèches en éventail, 80 % des dégâts chacune.", 3, 7f, 15, 0,
              J.RVB(.75f,.55f,.35f)),
          new Competence("Piège à mâchoires", "Posé à vos pieds : la première créature qui marche dessus est blessée et immobilisée 5 s.", 5, 12f, 16, 0,
              J.RVB(.6f,.62f,.66f)),
          new Competence("Flèche enflammée", "Une flèche à la pointe embrasée : 160 % des dégâts, puis la cible brûle (35 % par seconde pendant 4 s).", 2, 4f, 27, 0,
              J.RVB(1f,.5f,.15f)),
          new Competence("Flèche de givre", "La pointe gèle ce qu'elle touche : 120 % des dégâts et la cible reste prise dans le givre 3 s.", 4, 6f, 28, 0,
              J.RVB(.55f,.80f,1f)),
          new Competence("Flèches jumelles", "Deux flèches décochées d'un même geste, chacune à pleins dégâts.", 7, 3f, 29, 0,
              J.RVB(.85f,.7f,.45f)),
          new Competence("Flèche perforante", "Un tir tendu qui traverse la cible et toutes les créatures alignées derrière elle (220 % des dégâts).", 10, 5f, 30, 0,
              J.RVB(.8f,.45f,.40f)),
          new Competence("Pluie de flèches", "Quatre volées s'abattent autour de la cible (5 m) : 60 % des dégâts à chaque volée, sur tout ce qui s'y trouve.", 14, 10f, 31, 0,
              J.RVB(.65f,.7f,.85f)) },
        { new Competence("Frappe héroïque", "Un coup d'épée de toute votre force : dégâts ×2,5.", 1, 3f, 17, 20,
              J.RVB(.8f,.82f,.88f)),
          new Competence("Charge", "Foncez sur la cible (5 à 25 m) : elle reste étourdie 1,5 s et vous gagnez 20 de rage.", 3, 15f, 18, 0,
              J.RVB(.55f,.65f,.85f)),
          new Competence("Tourbillon", "Vous tournoyez, l'épée tendue : toutes les créatures autour de vous sont frappées (×1,4).", 5, 8f, 19, 30,
              J.RVB(.85f,.4f,.3f)),
          new Competence("Coup d'écu", "Un coup sec du bord de l'écu : 120 % des dégâts, et la créature reste étourdie 2 s.", 2, 10f, 32, 10,
              J.RVB(.75f,.6f,.35f)),
          new Competence("Cri de guerre", "Un cri qui glace l'adversaire : +25 de rage, et vos coups font 20 % de dégâts en plus pendant 10 s.", 4, 30f, 33, 0,
              J.RVB(.9f,.3f,.2f)),
          new Competence("Pourfendre", "Une entaille profonde : 80 % des dégâts, puis la créature saigne (30 % par seconde pendant 6 s).", 7, 6f, 34, 15,
              J.RVB(.8f,.15f,.12f)),
          new Competence("Second souffle", "Vous reprenez votre souffle au milieu de la mêlée : 30 % de vos points de vie rendus d'un coup.", 10, 40f, 35, 15,
              J.RVB(.9f,.3f,.35f)),
          new Competence("Exécution", "Un coup pour achever : ×1,5, et ×4 si la créature a moins d'un quart de ses points de vie.", 14, 8f, 36, 30,
              J.RVB(.7f,.7f,.75f)) },
        { new Competence("Souffle de vie", "La forêt vous soigne : 30 % de vos points de vie d'un coup, puis encore 3 % par seconde pendant 5 s.", 1, 8f, 20, 30,
              J.RVB(.4f,.9f,.45f)),
          new Competence("Ronces", "Des ronces jaillissent sous la cible (30 m) : elle reste prise 4 s et saigne à chaque seconde.", 3, 12f, 21, 25,
              J.RVB(.45f,.65f,.25f)),
          new Competence("Esprit du loup", "Un loup-esprit vient combattre à vos côtés pendant 30 s : il se jette sur les créatures qui vous menacent.", 5, 45f, 22, 40,
              J.RVB(.55f,.85f,.85f)),
          new Competence("Colère du soleil", "Un éclat de soleil, plus lent à former qu'un trait de lune mais bien plus fort : 180 % des dégâts.", 2, 4f, 37, 20,
              J.RVB(1f,.8f,.3f)),
          new Competence("Régénération", "La sève de Brocéliande vous parcourt : 4 % de vos points de vie rendus chaque seconde pendant 12 s.", 4, 15f, 38, 25,
              J.RVB(.5f,.85f,.3f)),
          new Competence("Essaim de lucioles", "Un essaim de lucioles ardentes harcèle la cible : 40 % des dégâts chaque seconde pendant 8 s.", 7, 10f, 39, 30,
              J.RVB(.95f,.9f,.4f)),
          new Competence("Courroux de Brocéliande", "La terre se soulève autour de vous (7 m) : 150 % des dégâts à chaque créature, repoussée et sonnée 1 s.", 10, 18f, 40, 45,
              J.RVB(.4f,.75f,.45f)),
          new Competence("Bénédiction de Viviane", "La Dame du Lac veille sur vous : 60 % de vos points de vie rendus d'un coup.", 14, 45f, 41, 60,
              J.RVB(.45f,.7f,1f)) } };

    /// <summary>
    /// Eight entries, the same count as the columns of COMPETENCES.
    /// </summary>
    static float[] recharges = new float[8];
    const int MAX_AFFL = 24;
    static Affliction[] afflictions = J.nouveaux<Affliction>(MAX_AFFL);
    static Pluie pluie = new Pluie();
    static Piege[] pieges = J.nouveaux<Piege>(3);

    /// <summary>
    /// Key points kept in increasing order of their first value, from 0 to 95. The C_ tables below
    /// follow the same rule and stop at 94 or 96.
    /// </summary>
    static readonly PointC[] M_HANCHE =
    {
        new PointC(0, 30), new PointC(10, 27), new PointC(20, 18), new PointC(30, 8), new PointC(40, -2),
        new PointC(50, -10), new PointC(55, -11), new PointC(60, -6), new PointC(65, 4), new PointC(70, 15),
        new PointC(75, 23), new PointC(80, 29), new PointC(85, 32), new PointC(90, 33), new PointC(95, 31),
    };
    static readonly PointC[] M_GENOU =
    {
        new PointC(0, 4), new PointC(5, 12), new PointC(12, 18), new PointC(20, 14), new PointC(30, 8),
        new PointC(40, 5), new PointC(45, 6), new PointC(50, 10), new PointC(55, 20), new PointC(60, 36),
        new PointC(65, 52), new PointC(70, 60), new PointC(75, 58), new PointC(80, 48), new PointC(85, 33),
        new PointC(90, 17), new PointC(95, 7),
    };
    static readonly PointC[] M_CHEVILLE =
    {
        new PointC(0, 0), new PointC(5, -5), new PointC(10, -3), new PointC(15, 1), new PointC(20, 4),
        new PointC(30, 7), new PointC(40, 10), new PointC(46, 12), new PointC(52, 8), new PointC(57, 0),
        new PointC(62, -14), new PointC(66, -17), new PointC(70, -11), new PointC(75, -5), new PointC(80, -1),
        new PointC(90, 1), new PointC(95, 0),
    };
    static readonly PointC[] C_HANCHE =
    {
        new PointC(0, 34), new PointC(10, 24), new PointC(20, 10), new PointC(30, -4), new PointC(36, -8),
        new PointC(42, -4), new PointC(50, 12), new PointC(60, 32), new PointC(70, 47), new PointC(78, 52),
        new PointC(86, 47), new PointC(94, 38),
    };
    static readonly PointC[] C_GENOU =
    {
        new PointC(0, 22), new PointC(6, 34), new PointC(12, 40), new PointC(20, 32), new PointC(28, 20),
        new PointC(34, 18), new PointC(42, 40), new PointC(50, 70), new PointC(58, 92), new PointC(66, 100),
        new PointC(74, 90), new PointC(82, 66), new PointC(90, 40), new PointC(96, 27),
    };
    static readonly PointC[] C_CHEVILLE =
    {
        new PointC(0, 4), new PointC(8, 16), new PointC(16, 22), new PointC(24, 12), new PointC(30, -10),
        new PointC(35, -22), new PointC(42, -18), new PointC(50, -8), new PointC(60, -2), new PointC(72, 2),
        new PointC(84, 6), new PointC(94, 5),
    };

    /// <summary>
    /// Each of these arrays has two slots, indexed the same way.
    /// </summary>
    static bool[] appui = new bool[2], glisse = new bool[2], clic_simple = new bool[2];
    static int[] appui_x = new int[2], appui_y = new int[2];
    /// <summary>
    /// Ten key codes built through J.TJ.
    /// </summary>
    static readonly int[] entrees_touches = { J.TJ(12), J.TJ(13), J.TJ(14), J.TJ(15), J.TJ(16),
                                              J.TJ(21), J.TJ(22), J.TJ(23), J.TJ(24), J.TJ(25) };

    static float archer_maj_pas_prec = 0f;

    /// <summary>
    /// Keeps the low 24 bits of the 32-bit draw and divides by 2^24, which gives a value in [0, 1)
    /// that a float holds exactly. The largest draw, 0xFFFFFF, gives 16777215/16777216, about
    /// 0.99999994, so 1 is never reached.
    /// </summary>
    static float hasard() => (J.hasard_u32(ref graine_globale) & 0xFFFFFFu) / (float)0x1000000;
    /// <summary>
    /// Scales hasard into [a, b). Example: a = 2, b = 5 and a draw of 0.5 give 2 + 3 × 0.5 = 3.5.
    /// </summary>
    static float hasard_entre(float a, float b) => a + (b - a) * hasard();

    /// <summary>
    /// Overwrites cap with π/2 whatever the caller passed in, then returns the point
    /// C_ville.ville_point gives for 14, -3.
    /// </summary>
    public static v3 archer_point_depart(ref float cap)
    {
        cap = MathF.PI * 0.5f;
        return C_ville.ville_point(14f, -3f);
    }

    // Le nom affiché d'une classe.
    public static string nom_classe(int classe)
        => classe == CLASSE_GUERRIER ? "Guerrier" : classe == CLASSE_DRUIDE ? "Druide" : "Archer";
    
    /// <summary>
    /// Appends only while the list holds fewer than MAX_NE indices. Any further index is dropped
    /// with no signal.
    /// </summary>
    static void noter(Noeuds l, int i) { if (l.nb < MAX_NE) l.n[l.nb++] = i; }

    // ---- Les matériaux -------------------------------------------------

    static Materiau M(float r, float g, float b)
        => J.mat_tache(J.RVB(r, g, b), 14f, 0.12f, true);
    /// <summary>
    /// Builds the base material with M, then passes it to J.mat_motif with the given pattern and
    /// scale.
    /// </summary>
    static Materiau MT(float r, float g, float b, int motif, float ech)
        => J.mat_motif(M(r, g, b), motif, ech);

    /// <summary>
    /// Tests whether a point lies inside one of three emblems that fit within 0.075 m of the
    /// centre. Charge 1 draws a cross, charge 2 a crescent, and any other value a five-pointed
    /// star.
    /// </summary>
    static bool charge_dans(int charge, float X, float Y)
    {
        // X, Y : position dans le carré de 7,5 cm autour du centre (m)
        // Une croix : une barre entière et une qui coupe par le milieu.
        float ax = J.absf(X), ay = J.absf(Y);
        // Each bar is 0.016 m half-thick at the centre and widens linearly to 0.016 + 0.034 = 0.05
        // m at the tip, where the coordinate along the bar reaches 0.075.
        if (charge == 1)
            return (ax < 0.075f && ay < 0.016f + 0.034f * ax / 0.075f)
                || (ay < 0.075f && ax < 0.016f + 0.034f * ay / 0.075f);
        if (charge == 2)
        {
            // un croissant de lune
            bool corps = X * X + Y * Y < 0.075f * 0.075f;
            // The inner disk is centred 0.15² = 0.0225 m up the Y axis. Removing it from the 0.075
            // m disk leaves the crescent.
            float dy = Y - 0.15f * 0.15f;
            return corps && X * X + dy * dy > 0.0615f * 0.0615f;
        }
        // une étoile à cinq branches sur un disque
        float r = J.sqrtf_(X * X + Y * Y);
        if (r > 0.075f) return false;
        if (r < 0.0285f) return true;              // le disque de fond
        float ang = J.atan2f_(X, Y);
        const float pas = 2 * MathF.PI / 5;  // cinq branches
        // df is the angle to the nearest branch centre, folded into [-pas/2, pas/2]. One branch
        // lies at ang = 0.
        float df = ang - pas * J.floorf_(ang / pas + 0.5f);
        // The outline reaches 0.075 m at a branch centre (df = 0) and falls linearly to the disk
        // radius of 0.0285 m halfway between branches (|df| = pas/2).
        float haut = 0.0285f + 0.0465f * J.maxf(0, 1 - J.absf(df) / (pas / 2));
        return r < haut;
    }

    /// <summary>
    /// Samples C_silhouette.cape_point on a u, v grid, with u running from -1 to 1. Only cells
    /// chosen by the mask get triangles. With quoi &lt; 0 the mask is a hem band along the sides
    /// and the v = 1 edge. Otherwise it is the emblem from charge_dans. The emblem pass uses a
    /// finer grid over the band v = 0.12 to 0.5.
    /// </summary>
    static Construction c_cape_ornement(float l, float h, int quoi /* -1 lisse */, bool dehors)
    {
        Construction c = new Construction();
        int nh = quoi < 0 ? 72 : 120, nv = quoi < 0 ? 110 : 150;
        float v0 = quoi < 0 ? 0.000f : 0.120f, v1 = quoi < 0 ? 1.000f : 0.5f;
        // Stores the index that J.c_sommet returns for each grid vertex, so the triangles stay
        // correct even if c did not start empty. The k+1 and z+1 neighbours still assume that each
        // row's vertices are numbered consecutively.
        int[] som = new int[(nh + 1) * (nv + 1)];
        for (int i = 0; i <= nv; i++)
            for (int j = 0; j <= nh; j++)
            {
                float u = -1 + 2.0f * j / nh, v = J.lerpf(v0, v1, i / (float)nv);
                const float du = 0.010f;
                v3 p = C_silhouette.cape_point(l, h, u, v);
                // normale : le produit des tangentes, retourné s'il pointe
                // du mauvais côté
                v3 nm = J.cross3(J.sub3(C_silhouette.cape_point(l, h, u + du, v),
                                        C_silhouette.cape_point(l, h, u - du, v)),
                                 J.sub3(C_silhouette.cape_point(l, h, u, v - du),
                                        C_silhouette.cape_point(l, h, u, v + du)));
                nm = J.norm3(nm);
                if (nm.z > 0) nm = J.mul3(nm, -1);  // vers l'œil, toujours
                if (!dehors) nm = J.mul3(nm, -1);   // la doublure fait face au corps
                // Each vertex is pushed 3.5 mm along its normal so that the layer sits just off
                // the cape surface.
                som[i * (nh + 1) + j] = (int)J.c_sommet(c, J.add3(p, J.mul3(nm, 0.0035f)), nm, J.RVB(1, 1, 1));
            }
        for (int i = 0; i < nv; i++)
            for (int j = 0; j < nh; j++)
            {
                // Centre of the cell, where the mask is evaluated.
                float u = -1 + 2.0f * (j + 0.5f) / nh, v = J.lerpf(v0, v1, (i + 0.5f) / nv);
                float hemi = l / 2 * (1 + 0.22f * v);  // demi-largeur au point visé
                bool entame;
                // In hem mode a cell is kept if it lies within 0.03 m of either side edge, with u
                // × hemi giving metres from the centre line. It is also kept if it lies within
                // 0.035 m of the v = 1 edge, taking v × h as a height.
                if (quoi < 0)
                    entame = J.absf(u) > 1 - 0.030f / hemi
                          || v > 1 - 0.035f / h;
                else
                {
                    // The emblem is centred at v = 0.30 on the centre line. Dividing by 1.5 makes
                    // it 1.5 times the charge_dans size, about 0.11 m out from its centre.
                    entame = charge_dans(quoi, u * hemi / 1.5f, (-h * v + h * 0.30f) / 1.5f);
                }
                if (entame)
                {
                    uint k = (uint)som[i * (nh + 1) + j], z = (uint)som[(i + 1) * (nh + 1) + j];
                    J.c_tri(c, k, z, k + 1);
                    J.c_tri(c, k + 1, z, z + 1);
                }
            }
        J.c_corriger(c);
        return c;
    }
    // ---- Les pièces à la forme moulée ---------------------------------


    // La robe : deux feuilles, celle de devant et celle de derrière.
    static Construction c_robe(bool devant)
    {
        // Builds one sheet of 25 rows by 35 columns. Its vertex indices are computed as i × 35 +
        // j, which is only correct because c starts empty. q mirrors the sheet to the +z side for
        // the front panel and the −z side for the back.
        Construction c = new Construction();
        float q = devant ? 1 : -1;
        for (int i = 0; i <= 24; i++)
        {
            float u = i / 24f;
            // Rows run down from y = -0.30 to -0.90 while both radii of the ellipse widen.
            // Example: at u = 0.5, rx = 0.2725 and y = -0.60.
            float y = J.lerpf(-0.30f, -0.90f, u);
            float rx = J.lerpf(0.215f, 0.33f, u);
            float rz = J.lerpf(devant ? 0.175f : 0.185f, 0.29f, u);
            for (int j = 0; j <= 34; j++)
            {
                // The arc spans ±1.95 rad around the z axis. The two sheets together therefore
                // overlap without ever forming a closed ring.
                float th = J.lerpf(-1.95f, 1.95f, j / 34f);   // ~224°, pas à la boucle
                // Seven waves per radian whose depth grows with u, from none at the top row to 6%
                // at the hem.
                float ampl = 1 + 0.06f * u * J.sinf_(th * 7 + (devant ? 0.4f : 1.9f));
                // The normal is the gradient of the ellipse plus a small upward tilt, 0.3 × (rx −
                // 0.215). This tilt is zero at the top and about 0.035 at the hem, where the skirt
                // flares.
                v3 N = J.norm3(J.V3(J.sinf_(th) / rx, 0.3f * (rx - 0.215f), q * J.cosf_(th) / rz));
                J.c_sommet(c, J.V3(J.sinf_(th) * rx * ampl, y, q * J.cosf_(th) * rz * ampl), N, J.RVB(1, 1, 1));
            }
        }
        for (int i = 0; i < 24; i++)
            for (int j = 0; j < 34; j++)
            {
                uint a = (uint)(i * 35 + j), b = a + 34 + 1;
                J.c_tri(c, a, b, a + 1); J.c_tri(c, a + 1, b, b + 1);
            }
        J.c_corriger(c);
        return c;
    }

    // Le capuchon : il suit la tête, puis le bord libre s'évase.
    static Construction c_capuchon(bool camail = false)
    {
        // Builds 27 rings of 45 vertices. Rings 0 to 16 form a quarter-sphere dome that shrinks to
        // a point at ring 0. Rings 17 to 26 form a skirt that flares and drops 0.235 m.
        Construction c = new Construction();
        const int n = 27;
        float[] ys = new float[n];
        for (int i = 0; i < n; i++)
        {
            float rx = 0, rz = 0, y0 = 0, dz = 0, th = 0, v = 0;
            if (i <= 16) { th = MathF.PI * 0.5f * i / 16; rx = 0.136f; rz = 0.15f;
                           y0 = J.cosf_(th) * 0.146f;
                           // Pulls the top of the dome back in z by up to 3 cm at the crown,
                           // fading to zero once th reaches 1.1 rad.
                           dz = -0.030f * sqr(1 - J.minf(1, th / 1.1f)); }
            else { v = (i - 16) / 10f; th = MathF.PI * 0.5f;     // le bord libre
                           rx = J.lerpf(0.136f, 0.235f, v); rz = J.lerpf(0.15f, 0.19f, v);
                           y0 = -0.235f * v;               dz = -0.025f * v; }
            ys[i] = y0;
            for (int j = 0; j <= 44; j++)
            {
                float phi = 2 * MathF.PI * j / 44;
                float pl = i <= 16 ? J.sinf_(th) : 1;
                // Only the skirt rings get a nine-lobe ripple, growing to 5% at the last ring.
                float ampl = 1 + (i > 16 ? 0.05f * v * J.sinf_(phi * 9) : 0);
                v3 p = J.V3(J.sinf_(phi) * rx * pl * ampl, y0, J.cosf_(phi) * rz * pl * ampl + dz);
                J.c_sommet(c, p, J.norm3(J.V3(J.sinf_(phi) * pl, i <= 16 ? J.cosf_(th) : 0.35f, J.cosf_(phi) * pl)), J.RVB(1, 1, 1));
            }
        }
        for (int i = 0; i < n - 1; i++)
            for (int j = 0; j < 44; j++)
            {
                float phi = 2 * MathF.PI * (j + 0.5f) / 44;
                float y = (ys[i] + ys[i + 1]) / 2;
                // The opening around phi = 0 has half-angle lim. It is zero above y = 0.07, and
                // below that it narrows from 0.92 rad to 0.72 rad 0.30 m lower. Example: y = -0.08
                // gives t = 0.5 and lim = 0.82 rad.
                float lim = y > 0.07f ? 0 : J.lerpf(0.92f, 0.72f, clampf((0.07f - y) / 0.30f, 0, 1));
                // angle_norm maps phi values near 2π back near zero, so the opening covers both
                // ends of the ring seam.
                if (J.absf(angle_norm(phi)) < lim) continue;
                // Because i is an integer, this skips rows 0 to 11 and leaves only the lower part
                // as a collar.
                if (camail && i < 11.52f) continue;
                uint a = (uint)(i * 45 + j), b = a + 44 + 1;
                J.c_tri(c, a, b, a + 1); J.c_tri(c, a + 1, b, b + 1);
            }
        J.c_corriger(c);
        return c;
    }
    /// <summary>
    /// Wraps any angle into [-π, π] by whole turns. Example: 2π − 0.1 becomes −0.1.
    /// </summary>
    static float angle_norm(float a) { while (a > MathF.PI) a -= 2 * MathF.PI; while (a < -MathF.PI) a += 2 * MathF.PI; return a; }
    static float clampf(float x, float a, float b) => x < a ? a : (x > b ? b : x);
    static float sqr(float x) => x * x;

    // ---- Le mantelet vert : des feuillages sortis de l'épaule -----------
    static void c_feuille(Construction c, v3 o, v3 bas, v3 dehors, float l, float w, v3 col)
    {
        // t is the width axis, across both the leaf direction and its normal.
        v3 t = J.norm3(J.cross3(dehors, bas));
        // Indices start from the vertex count already in c, so leaves can be appended to a shared
        // Construction.
        uint nu = (uint)c.s.n;
        const int n = 6;
        for (int i = 0; i <= n; i++)
        {
            float u = i / (float)n;
            // Half-width is zero at the base, peaks partway along, and returns to zero at u =
            // 1/1.15 ≈ 0.87. Example: at u = 5/6 it is about 0.13 × w, and at u = 1 it is 0.
            float demi = w * J.sinf_(MathF.PI * J.minf(1, u * 1.15f)) * (u < 0.98f ? 1 : 0);
            // Bows the leaf outward along dehors by up to 12 mm at mid-length.
            v3 p = J.add3(J.add3(o, J.mul3(bas, l * u)), J.mul3(dehors, 0.012f * J.sinf_(MathF.PI * u)));
            J.c_sommet(c, J.add3(p, J.mul3(t, -demi)), dehors, col);
            J.c_sommet(c, J.add3(p, J.mul3(t, demi)), dehors, col);
        }
        for (int i = 0; i < n; i++)
        {
            uint a = nu + (uint)(i * 2);
            J.c_tri(c, a, a + 2, a + 1);
            J.c_tri(c, a + 1, a + 2, a + 3);
        }
    }

    static Construction c_mantelet()
    {
        Construction c = new Construction();
        // Fixed seed 7, so each call produces the same leaves. Adding or reordering rng calls
        // would change every leaf after that point.
        var rng = new System.Random(7);
        v3[] cols = { J.RVB(.30f,.38f,.18f), J.RVB(.24f,.30f,.14f), J.RVB(.38f,.36f,.20f),
                      J.RVB(.30f,.24f,.14f), J.RVB(.20f,.26f,.12f) };
        for (int rangee = 0; rangee < 3; rangee++)
        {
            // Three rows of 30, 36 and 40 leaves. Each row is 4.5 cm lower and wider than the one
            // above.
            int n = rangee == 1 ? 36 : rangee == 0 ? 30 : 40;
            float y0 = 0.70f - 0.045f * rangee;
            float rx = 0.13f + 0.045f * rangee;
            float rz = 0.085f + 0.022f * rangee;
            for (int i = 0; i < n; i++)
            {
                // Row 1 is offset by half a step, and every leaf is jittered by up to ±0.04 rad.
                float phi = 2 * MathF.PI * (i + 0.5f * rangee) / n + (float)(rng.NextDouble() - 0.5) * 0.08f;
                v3 surface = J.norm3(J.V3(J.sinf_(phi) / rx, 0, J.cosf_(phi) / rz));
                v3 o = J.V3(J.sinf_(phi) * rx, y0, J.cosf_(phi) * rz);
                // The downward tilt grows per row, 0.55, 0.80 and 1.05 rad, so outer rows hang
                // steeper.
                float eloin = 0.55f + 0.25f * rangee;
                v3 direction = J.norm3(J.add3(J.mul3(surface, J.cosf_(eloin) * 1.1f), J.V3(0, -J.sinf_(eloin) * 1.4f, 0)));
                // For a unit direction d, (d×s)×d equals s − d(d·s). The result is the part of the
                // surface normal perpendicular to the leaf, flipped outward on the next line if
                // needed.
                v3 normale = J.norm3(J.cross3(J.cross3(direction, surface), direction));
                if (J.dot3(normale, surface) < 0) normale = J.mul3(normale, -1);
                float l = 0.075f + 0.035f * (float)rng.NextDouble() + 0.015f * rangee;
                float w = 0.018f + 0.008f * (float)rng.NextDouble();
                c_feuille(c, o, direction, normale, l, w, cols[rng.Next(cols.Length)]);
            }
        }
        J.c_corriger(c);
        return c;
    }

    // ---- La cordelière de chanvre : des brins torsadés ------------------
    static Construction c_torsade(
        float y0, float y1, float tours, float rayon, float epais, int brins)
    {
        Construction c = new Construction();
        // Each strand is a tube following a helix, with its phase shifted by 2π/brins from the
        // previous strand.
        for (int brin = 0; brin < brins; brin++)
        {
            uint nu = (uint)c.s.n;
            const int pas = 90;
            for (int i = 0; i <= pas; i++)
            {
                float u = i / (float)pas;
                float y = J.lerpf(y0, y1, u);
                float th = 2 * MathF.PI * tours * u + 2 * MathF.PI * brin / brins;
                v3 axe = J.V3(J.cosf_(th) * rayon, y, J.sinf_(th) * rayon);
                // Derivative of the helix position, normalised.
                v3 tg = J.norm3(J.V3(-J.sinf_(th) * rayon * 2 * MathF.PI * tours, y1 - y0,
                                     J.cosf_(th) * rayon * 2 * MathF.PI * tours));
                v3 n0 = J.norm3(J.cross3(tg, J.V3(0.31f, 0, 0.95f)));
                v3 n1 = J.cross3(tg, n0);
                // Thickness grows from 85% to 100% along the cord, with a ±12% wobble whose phase
                // differs per strand.
                float rr = epais * (0.85f + 0.15f * u) * (1 + 0.12f * J.sinf_(u * 37 + brin * 2));
                // k runs to 7 inclusive, so the eighth vertex repeats the first at p = 2π. This
                // gives 8 vertices per ring, which the i × 8 stride below relies on.
                for (int k = 0; k <= 7; k++)
                {
                    float p = 2 * MathF.PI * k / 7;
                    v3 nm = J.add3(J.mul3(n0, J.cosf_(p)), J.mul3(n1, J.sinf_(p)));
                    J.c_sommet(c, J.add3(axe, J.mul3(nm, rr)), nm, J.RVB(1, 1, 1));
                }
            }
            for (int i = 0; i < pas; i++)
                for (int k = 0; k < 7; k++)
                {
                    uint a = nu + (uint)(i * 8 + k), b = a + 7 + 1;
                    J.c_tri(c, a, b, a + 1);
                    J.c_tri(c, a + 1, b, b + 1);
                }
        }
        J.c_corriger(c);
        return c;
    }

    // ---- Les cheveux tassés ---------------------------------------------
    static Construction c_cheveux_tasses()
    {
        Construction c = new Construction();
        // Per-column length of the hair cap, computed from |phi| through J.lisser so that the
        // value rises from 1.42 to 2.02 towards the back of the ring.
        float[] rayon = new float[57];
        for (int j = 0; j <= 56; j++)
        {
            float phi = 2 * MathF.PI * j / 56 - MathF.PI;        // -180° à +180°
            rayon[j] = J.lerpf(1.42f, 2.02f, J.lisser(1.6f, 2.5f, J.absf(phi)));
        }
        const float cr = 0.0085f;
        for (int i = 0; i <= 18; i++)
            for (int j = 0; j <= 56; j++)
            {
                float phi = 2 * MathF.PI * j / 56 - MathF.PI;
                v3 v = J.direction(J.lerpf(1.1f, rayon[j], i / 18f), phi);
                // Each vertex sits 8.5 mm off J.tete_forme along its direction, and that direction
                // is also used as its normal.
                J.c_sommet(c, J.add3(J.tete_forme(v), J.mul3(v, cr)), v, J.RVB(1, 1, 1));
            }
        for (int i = 0; i < 18; i++)
            for (int j = 0; j < 56; j++)
            {
                float phi = 2 * MathF.PI * (j + 0.5f) / 56 - MathF.PI;
                // Cells with |phi| < 1.28 rad get no triangles, leaving an opening of about 147°
                // centred on phi = 0.
                if (J.absf(phi) < 1.28f) continue;
                uint a = (uint)(i * 57 + j), b = a + 56 + 1;
                J.c_tri(c, a, b, a + 1); J.c_tri(c, a + 1, b, b + 1);
            }
        J.c_corriger(c);
        return c;
    }

    // ---- Le heaume du chevalier -----------------------------------------
    static Construction c_heaume()
        => J.PROFIL(36, 8, new float[][] {
                       J.K(-0.175f, 0.118f, 0.132f, 0.120f, 0f), J.K(-0.100f, 0.122f, 0.140f, 0.126f, 0f),
                       J.K(0.000f, 0.124f, 0.142f, 0.130f, 0f), J.K(0.070f, 0.122f, 0.138f, 0.130f, 0f),
                       J.K(0.120f, 0.112f, 0.124f, 0.120f, 0f), J.K(0.155f, 0.085f, 0.094f, 0.092f, 0f),
                       J.K(0.172f, 0.040f, 0.044f, 0.044f, 0f), J.K(0.177f, 0.004f, 0.004f, 0.004f, 0f) });

    // Le capuchon rabattu : la pointe redescend sur les épaules.
    static Construction c_capuche_rabattue()
    {
        // Builds a grid of 15 rows by 41 columns. The arc of phi stops 0.55 rad short of zero on
        // each side, leaving a 1.1 rad gap around phi = 0.
        Construction c = new Construction();
        const int n = 40, m = 14;
        for (int i = 0; i <= m; i++)
            for (int j = 0; j <= n; j++)
            {
                float t = i / (float)m, phi = J.lerpf(0.55f, 2 * MathF.PI - 0.55f, j / (float)n);
                // cote depends only on how far phi is from π, the middle of the arc. It scales the
                // droop, spread and backward shift applied below.
                float cote = 1 - J.lisser(0, 1.6f, J.absf(phi - MathF.PI));
                float rx = 0.100f + 0.035f * t, rz = 0.085f + 0.030f * t;
                // The drop grows with t²: at t = 1 and cote = 1 the row sits at 0.735 − 0.06 −
                // 0.19 = 0.485.
                float y = 0.735f - 0.060f * t - 0.190f * t * t * cote;
                float s = 1 + 0.50f * cote * J.sinf_(MathF.PI * J.minf(1, t * 1.15f));
                v3 p = J.V3(J.sinf_(phi) * rx * s, y, J.cosf_(phi) * rz * s - 0.015f * cote * t);
                J.c_sommet(c, p, J.norm3(J.V3(J.sinf_(phi), 0.40f - 0.60f * t, J.cosf_(phi))), J.RVB(1, 1, 1));
            }
        for (int i = 0; i < m; i++)
            for (int j = 0; j < n; j++)
            {
                uint a = (uint)(i * 41 + j), b = a + 40 + 1;
                J.c_tri(c, a, b, a + 1); J.c_tri(c, a + 1, b, b + 1);
            }
        J.c_corriger(c);
        return c;
    }

    /// <summary>
    /// Runs after every static field initialiser, so apparence already holds its value when AP is
    /// assigned.
    /// </summary>
    static C_archer()
    {
        AP = apparence;
    }
}
