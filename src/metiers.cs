/*
 * Runs six trades, of which a player may know at most two, each with a level from 1 to 75, and
 * keeps them in the static arrays metiers and metier_appris. metiers_init scatters plant and ore
 * nodes over the world from a fixed seed and builds their meshes. Each frame, metiers_invite picks
 * the nearest usable node or a dying beast and can start a timed harvest, and metiers_maj advances
 * it until terminer hands out items. The crafting window checks recipes, takes the ingredients and
 * adds the product. Gathering and crafting can each raise a trade level by chance, and
 * metiers_ecrire and metiers_restaurer store and reload the state as text lines.
 */
using System;
using System.Text;
using static J;

public static class C_metiers
{
    // ============================================================
    // LES MÉTIERS : herboristerie, minage, dépeçage, alchimie, cuir, forge
    //
    // On récolte dans le monde et on travaille l'objet dans son sac.
    // Chaque métier va de 1 à 75. Le dépeçage se fait sur les bêtes
    // abattues : 20 pour les araignées, 40 pour les errants.
    // ============================================================

    const int NIVEAU_MAX_METIER = 75;

    // Touches : Échap, et les boutons de manette de la récolte et de la fenêtre.
    const int TOUCHE_ECHAP = 1, BOUTON_RECOLTE = 6, BOUTON_METIERS = 17;

    /// <summary>
    /// One recipe ingredient: an item id and how many of it the recipe uses.
    /// </summary>
    public class Composant
    {
        public int id, n;
        /// <summary>
        /// Lets an instance be tested like a boolean; true only when it is non-null.
        /// </summary>
        public static implicit operator bool(Composant x) { return x != null; }
        public Composant() { }
        public Composant(int p_id = 0, int p_n = 0) { id = p_id; n = p_n; }
        /// <summary>
        /// MemberwiseClone makes a shallow copy, which is enough here because both fields are ints.
        /// </summary>
        public Composant Clone() { return (Composant)MemberwiseClone(); }
    }
    public class Recette
    {
        /// <summary>
        /// metier indexes NOMS_METIERS and metiers, produit is the item made, quantite is how many
        /// copies one craft tries to add, and niveau is the trade level required.
        /// </summary>
        public int metier, produit, quantite, niveau;
        /// <summary>
        /// Three ingredient slots. Every loop over comp stops at the first slot whose id is 0, so
        /// unused slots must keep id 0 and filled slots must come first.
        /// </summary>
        public Composant[] comp = nouveaux<Composant>(3);
        public static implicit operator bool(Recette x) { return x != null; }
        public Recette() { }
        /// <summary>
        /// Copies at most three ingredients into the slots; any extra entries in p_comp are
        /// dropped.
        /// </summary>
        public Recette(int p_metier = 0, int p_produit = 0, int p_quantite = 0, int p_niveau = 0, Composant[] p_comp = null) { metier = p_metier; produit = p_produit; quantite = p_quantite; niveau = p_niveau; if (p_comp != null) Array.Copy(p_comp, comp, Math.Min(p_comp.Length, comp.Length)); }
        /// <summary>
        /// Shallow copy: the clone shares the same comp array as the original.
        /// </summary>
        public Recette Clone() { return (Recette)MemberwiseClone(); }
    }

    // On n'apprend que deux métiers, parmi les six. Les autres se changent auprès
    // des maîtres à Camelot.
    public static readonly string[] NOMS_METIERS = {
        "Herboristerie", "Minage", "Dépeçage", "Alchimie", "Travail du cuir", "Forge"
    };
    /// <summary>
    /// Index order follows NOMS_METIERS: 0 herbalism, 1 mining, 2 skinning, 3 alchemy, 4
    /// leatherwork, 5 smithing. readonly only fixes the array reference; the levels inside change
    /// at runtime.
    /// </summary>
    public static readonly int[] metiers = { 1, 1, 1, 1, 1, 1 };
    /// <summary>
    /// Which of the six trades the player knows. metiers_apprendre keeps at most two of them true.
    /// </summary>
    public static bool[] metier_appris = new bool[6];

    /// <summary>
    /// Seed for gameplay rolls (yield, regrowth time, skill-up). metiers_init never resets it.
    /// </summary>
    static uint graine_globale = 12345;
    /// <summary>
    /// Keeps the low 24 bits and divides by 2^24, so the result lies in [0, 1).
    /// </summary>
    static float hasard() { return (hasard_u32(ref graine_globale) & 0xFFFFFF) / 16777216f; }
    static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }

    /// <summary>
    /// Counts the learned trades; the result goes from 0 to 6 and is compared with 2 by the
    /// learning rule and the window header.
    /// </summary>
    public static int metiers_nb_appris()
    {
        int n = 0;
        for (int i = 0; i < 6; i++) n += metier_appris[i] ? 1 : 0;
        return n;
    }
    /// <summary>
    /// Returns false with no change for an out-of-range index or an already learned trade. It also
    /// returns false, with a notice, once two trades are known. On success the level restarts at 1.
    /// </summary>
    public static bool metier_apprendre(int m)
    {
        if (m < 0 || m >= 6) return false;
        if (metier_appris[m]) return false;
        if (metiers_nb_appris() >= 2)
        {
            C_hud.hud_annoncer("Vous connaissez déjà deux métiers. Oubliez-en un auprès de son maître.", 2.5f);
            return false;
        }
        metier_appris[m] = true;
        metiers[m] = 1;
        C_hud.hud_annoncer(fmt("Vous apprenez : %s", NOMS_METIERS[m]), 2.2f);
        C_son.son_interface(14);
        return true;
    }
    /// <summary>
    /// Forgetting also resets the level to 1, so learning the trade again starts from scratch.
    /// </summary>
    public static void metier_oublier(int m)
    {
        if (m < 0 || m >= 6) return;
        if (!metier_appris[m]) return;
        metier_appris[m] = false;
        metiers[m] = 1;
        C_hud.hud_annoncer(fmt("Vous avez oublié : %s", NOMS_METIERS[m]), 2.2f);
    }

    /// <summary>
    /// Each row reads (trade, product id, quantity, required level, ingredients). The window shows
    /// a tab's recipes in this order, and survol_recette stores an index into this array.
    /// </summary>
    readonly static Recette[] RECETTES = {
        // alchimie
        new Recette( 3, 26,  1,  1, new[] { new Composant(61,2) } ),
        new Recette( 3, 66,  1, 15, new[] { new Composant(61,1),new Composant(62,1) } ),
        new Recette( 3, 71,  1, 20, new[] { new Composant(61,6),new Composant(11,2) } ),
        new Recette( 3, 27,  1, 30, new[] { new Composant(62,2),new Composant(61,1) } ),
        new Recette( 3, 72,  1, 50, new[] { new Composant(62,4),new Composant(63,2),new Composant(41,2) } ),
        // cuir
        new Recette( 4,  5,  1,  1, new[] { new Composant(11,3) } ),
        new Recette( 4,  4,  1,  5, new[] { new Composant(11,2) } ),
        new Recette( 4, 67,  1, 15, new[] { new Composant(11,4),new Composant(41,1) } ),
        new Recette( 4, 34,  1, 25, new[] { new Composant(11,6),new Composant(41,2) } ),
        new Recette( 4, 73,  1, 35, new[] { new Composant(11,4),new Composant(41,3) } ),
        new Recette( 4, 60,  1, 45, new[] { new Composant(41,6),new Composant(11,2) } ),
        new Recette( 4, 68,  1, 55, new[] { new Composant(41,6),new Composant(11,3),new Composant(63,1) } ),
        // forge
        new Recette( 5,  9,  1,  1, new[] { new Composant(64,2) } ),
        new Recette( 5, 69,  1, 10, new[] { new Composant(65,5),new Composant(11,1) } ),
        new Recette( 5, 17,  1, 20, new[] { new Composant(65,4) } ),
        new Recette( 5, 18,  1, 30, new[] { new Composant(65,6),new Composant(64,2) } ),
        new Recette( 5, 14,  1, 40, new[] { new Composant(65,8),new Composant(64,2) } ),
        new Recette( 5, 70,  1, 50, new[] { new Composant(65,8),new Composant(64,4),new Composant(11,2) } ),
    };
    /// <summary>
    /// The array has one dimension, so GetLength(0) is its length.
    /// </summary>
    static int NB_RECETTES => RECETTES.GetLength(0);

    // Chances de progresser, selon l'écart entre le niveau de la tâche et celui du métier.
    //  fabrication : ≥ 15 → 50,  ≥30 → 20,  ≥45 → 0,  sinon 100
    //  récolte     : ≥ 25 → 50,  ≥50 → 15,  ≥70 → 0,  sinon 100
    static float chance_progres(int niveau_tache, int niveau_metier, bool fabrication)
    {
        // The gap is trade level minus task level. Crafting: a gap of 14 or less gives 1.0, 15–29
        // gives 0.5, 30–44 gives 0.2, and 45 or more gives 0. For example, level 32 on a level-15
        // recipe is a gap of 17, which gives 0.5. Gathering uses 25/50/70 instead, so level 75 on
        // a level-1 node is a gap of 74, which gives 0. A negative gap gives 1.0.
        int ecart = niveau_metier - niveau_tache;
        if (fabrication)
        {
            if (ecart >= 15) return ecart >= 30 ? (ecart >= 45 ? 0f : .20f) : .50f;
            return 1f;
        }
        if (ecart >= 25) return ecart >= 50 ? (ecart >= 70 ? 0f : .15f) : .50f;
        return 1f;
    }
    /// <summary>
    /// Does nothing for an unlearned trade or at level 75. Otherwise one roll of hasard against the
    /// chance adds a single level and shows the new level as a floating text above the archer.
    /// </summary>
    static void progresser(int m, int niveau_tache, bool fabrication)
    {
        if (!metier_appris[m]) return;
        if (metiers[m] >= NIVEAU_MAX_METIER) return;
        if (hasard() < chance_progres(niveau_tache, metiers[m], fabrication))
        {
            metiers[m]++;
            C_hud.hud_chiffre(add3(archer.pos, V3(-.4f, 2.3f, 0)),
                   fmt("%s %d", NOMS_METIERS[m], metiers[m]), C4(.55f, .75f, 1, 1),
                   DUREE_RECOLTE, .7f, .24f);
        }
    }
    // Couleur d'une tâche : rouge = trop haut, orange = sûre, jaune = souvent, vert = rarement, gris = acquise.
    static Coul4 couleur_tache(int niveau_tache, int m, bool fabrication)
    {
        // Checked first, so a task above the current level is red even though chance_progres would
        // return 1.0 for its negative gap.
        if (metiers[m] < niveau_tache) return C4(.9f, .25f, .2f, 1);     // rouge : impossible
        float c = chance_progres(niveau_tache, metiers[m], fabrication);
        if (c >= 1f) return C4(1, .55f, .15f, 1);                       // orange : tâche sûre
        if (c >= .5f) return C4(1, .9f, .25f, 1);                       // jaune
        if (c > 0f) return C4(.35f, .9f, .35f, 1);                     // vert
        return C4(.6f, .6f, .6f, 1);                                    // gris : plus rien à apprendre
    }

    // ============================================================
    // LES GISEMENTS DU MONDE
    // ============================================================

    // GENRES[genre] : { nom de l'action, métier, objet id, niveau requis, nombre semé }
    readonly static (string, int, int, int, int)[] GENRES = {
        ("Cueillir", 0, 61,  1, 52),
        ("Cueillir", 0, 62, 25, 28),
        ("Arracher", 0, 63, 50, 16),
        ("Miner"   , 1, 64,  1, 24),
        ("Miner"   , 1, 65, 25, 20),
    };

    /// <summary>
    /// These indices are the rows of GENRES and of m_genre. The code treats every genre from
    /// G_CUIVRE upward as ore (stone material, smaller scale, larger reach, stone sound).
    /// </summary>
    const int G_SAUGE = 0, G_LUNE = 1, G_MANDRAGORE = 2, G_CUIVRE = 3, G_FER = 4, NB_GENRES = 5;
    /// <summary>
    /// Hard cap shared by all genres; semer stops placing once it is reached, so later genres can
    /// end up short.
    /// </summary>
    const int MAX_GISEMENTS = 160;

    public class Gisement
    {
        /// <summary>
        /// repousse is a countdown in seconds. While it is above 0 the node is exhausted: it cannot
        /// be harvested and is neither drawn nor listed for the minimap.
        /// </summary>
        public int genre; public v3 pos; public float rot, repousse;
        public static implicit operator bool(Gisement x) { return x != null; }
        public Gisement() { }
        public Gisement(int p_genre = 0, v3 p_pos = default, float p_rot = 0f, float p_repousse = 0f) { genre = p_genre; pos = p_pos; rot = p_rot; repousse = p_repousse; }
        public Gisement Clone() { return (Gisement)MemberwiseClone(); }
    }
    /// <summary>
    /// The slots are replaced by new objects in semer; only the first nb_gis entries are
    /// meaningful.
    /// </summary>
    static Gisement[] gis = nouveaux<Gisement>(MAX_GISEMENTS);
    static int nb_gis;

    static Maillage[] m_genre = new Maillage[NB_GENRES];
    static Maillage m_fleur_lune;
    static Maillage m_enclume;
    static Materiau mt_plante, mt_lueur, mt_pierre;

    // Centres des clairières où pousse la mandragore.
    readonly static float[,] semer_C = { { 64, 52 }, { 208, -156 }, { 48, 300 } };

    /// <summary>
    /// Placement has its own seed, reset in metiers_init, so the gameplay rolls drawn through
    /// hasard do not shift the node layout.
    /// </summary>
    static uint graine = 91357;
    static float alea() { return (hasard_u32(ref graine) & 0xFFFFFF) / 16777216f; }

    /// <summary>
    /// Rejection test for a candidate spot: terrain below -0.45, outside the map bounds, within 0.8
    /// of an obstacle's radius, within 6 of an already placed node, or inside one of three
    /// exclusion disks. Since it only checks nodes placed so far, genres seeded earlier get the
    /// first choice of ground.
    /// </summary>
    static bool place_libre(float x, float z)
    {
        if (C_monde.hauteur(x, z) < -0.45000002f) return false;
        if (absf(x) > 790 || z > 390 || z < -360) return false;
        for (int k = 0; k < obstacles.n; k++)
        {
            ref Obstacle o = ref obstacles.d[k];
            float dx = x - o.x, dz = z - o.z;
            if (dx * dx + dz * dz < (o.r + 0.8f) * (o.r + 0.8f)) return false;
        }
        // Keeps nodes at least 6 apart across all genres.
        for (int k = 0; k < nb_gis; k++) if (dist2d(x, z, gis[k].pos.x, gis[k].pos.z) < 6) return false;
        if (dist2d(x, z, 0, 0) < 24) return false;                // pas dans le village
        if (dist2d(x, z, 160, 124) < 28) return false;            // ni dans les mausolées
        if (dist2d(x, z, -224, -104) < 28) return false;          // ni dans le bivouac
        return true;
    }

    static void semer(int genre)
    {
        // At most 4000 tries per genre. The loop ends early once the genre's quota (Item5, e.g. 52
        // for sage) is met or the global cap is hit. A rejected candidate still uses up a try and
        // its random draws.
        for (int fait = 0, essais = 0; essais < 4000 && fait < GENRES[genre].Item5 && nb_gis < MAX_GISEMENTS; essais++)
        {
            float x = 0, z = 0;
            switch (genre)
            {
                case G_SAUGE:      // hors de la lande
                {
                    // Angle and radius are both uniform, so points cluster toward the centre
                    // rather than spreading evenly over the 50–300 ring.
                    float t = alea() * TAU, r = 50 + alea() * 250;
                    x = cosf_(t) * r; z = sinf_(t) * r;
                    if (C_monde.monde_dans_lande(x, z)) continue;
                    break;
                }
                case G_LUNE:       // une seule clairière
                {
                    // Taking the square root of the radius draw spreads points evenly over the
                    // disk of radius 68 around (36, 272).
                    float t = alea() * TAU, r = sqrtf_(alea()) * 68;   // disque uniforme
                    x = 36 + cosf_(t) * r; z = 272 + sinf_(t) * r;
                    break;
                }
                case G_MANDRAGORE: // petites clairières, plus rares
                {
                    // Picks one of the three semer_C clearings; the % 3 keeps the index in 0..2.
                    int  c  = (int)(alea() * 3) % 3;
                    float t = alea() * TAU, r = 14 + alea() * 24;
                    x = semer_C[c, 0] + cosf_(t) * r; z = semer_C[c, 1] + sinf_(t) * r;
                    break;
                }
                case G_CUIVRE:     // hors de la lande
                {
                    float t = alea() * TAU, r = 70 + alea() * 280;
                    x = cosf_(t) * r; z = sinf_(t) * r;
                    if (C_monde.monde_dans_lande(x, z)) continue;
                    break;
                }
                default:           // FER : autour de deux foyers
                    // 55% of tries go to a ring of radius 40.8–74.8 around the same centre as the
                    // moon-flower clearing; the rest go to a ring of 36–96 around (-224, -104),
                    // whose inner 28 are excluded by place_libre anyway.
                    if (alea() < 0.55f)
                    {
                        float t = alea() * TAU, r = 68 * (0.6f + 0.5f * alea());
                        x = 36 + cosf_(t) * r; z = 272 + sinf_(t) * r;
                    }
                    else
                    {
                        float t = alea() * TAU, r = 36 + alea() * 60;
                        x = -224 + cosf_(t) * r; z = -104 + sinf_(t) * r;
                    }
                    break;
            }
            // Checked after the genre-specific candidate, so the rotation draw below is only taken
            // for accepted spots.
            if (!place_libre(x, z)) continue;
            // The node sits at the terrain height with a random yaw, and its regrowth starts at 0,
            // so it is available at once.
            gis[nb_gis++] = new Gisement { genre = genre, pos = V3(x, C_monde.hauteur(x, z), z), rot = alea() * TAU };
            fait++;
        }
    }

    // Une plante : sept feuilles effilées en étoile, des fleurs au bout de
    // tiges fines, et parfois une racine. Un filon : un bloc de roche
    // couronné de cristaux.
    static Construction plante(v3 feuille, v3 fleur, int nb_fleurs, float hauteur_tige, bool racine)
    {
        // Built from simple parts. Each temporary part is freed right after it is added to c.
        var c = new Construction();
        Construction p = null;
        for (int k = 0; k < 7; k++)
        {
            // Seven leaves in a star. Odd leaves are turned a further 0.3 rad and raised 0.02,
            // which staggers them.
            float a = k * TAU / 7 + 0.3f * (k & 1);
            p = c_ellipsoide(0.035f, 0.012f, 0.11f, 10);
            // The shade factor cycles through 0.85, 1.0 and 1.15 with k % 3.
            c_ajouter(c, p, m4_trs(V3(sinf_(a) * 0.09f, 0.03f + 0.02f * (k & 1), cosf_(a) * 0.09f),
                      V3(-0.35f, a, 0), V3(1, 1, 1)), mul3(feuille, 0.85f + 0.3f * (k % 3) / 2));
            c_liberer(p);
        }
        // With nb_fleurs 0 the loop never runs, so the division by nb_fleurs is never reached; the
        // moon-flower leaves rely on this.
        for (int k = 0; k < nb_fleurs; k++)
        {
            float a = k * TAU / nb_fleurs + 0.7f;
            float r = 0.04f + 0.03f * (k & 1);
            // k*7 % 3 cycles through 0, 1, 2, so stems are 0.8, 0.925 or 1.05 times hauteur_tige.
            float h = hauteur_tige * (0.8f + 0.25f * (k * 7 % 3) / 2);
            p = c_cylindre(0.006f, 0.008f, h, 5);
            c_ajouter(c, p, m4_trs(V3(sinf_(a) * r, h / 2, cosf_(a) * r), V3(0, 0, 0), V3(1, 1, 1)),
                      mul3(feuille, 0.7f));
            c_liberer(p);
            p = c_ellipsoide(0.028f, 0.022f, 0.028f, 8);
            c_ajouter(c, p, m4_trs(V3(sinf_(a) * r, h, cosf_(a) * r), V3(0, 0, 0), V3(1, 1, 1)), fleur);
            c_liberer(p);
        }
        if (racine)
        {
            p = c_ellipsoide(0.07f, 0.05f, 0.05f, 10);
            c_ajouter(c, p, m4_trs(V3(0, 0.02f, 0), V3(0, 0, 0.3f), V3(1, 1, 1)), RVB(0.45f, 0.32f, 0.2f));
            c_liberer(p);
        }
        return c;
    }
    static Construction filon(v3 roche, v3 cristal)
    {
        var c = new Construction();
        Construction p = null;
        // Two rough boulders (the second smaller, darker and offset) carry seven box crystals.
        p = c_ellipsoide(0.55f, 0.38f, 0.45f, 14);
        c_ajouter(c, p, m4_trs(V3(0, 0.15f, 0), V3(0, 0, 0.1f), V3(1, 1, 1)), roche);
        c_liberer(p);
        p = c_ellipsoide(0.32f, 0.26f, 0.3f, 12);
        c_ajouter(c, p, m4_trs(V3(0.38f, 0.08f, 0.15f), V3(0, 0.5f, 0), V3(1, 1, 1)), mul3(roche, 0.85f));
        c_liberer(p);
        for (int k = 0; k < 7; k++)
        {
            // Steps of 2.4 rad spread the crystals irregularly around the rock, with alternating
            // radius and three heights.
            float a = k * 2.4f;
            float r = 0.28f + 0.1f * (k & 1);
            p = c_boite(V3(0.09f, 0.07f, 0.08f));
            c_ajouter(c, p, m4_trs(V3(sinf_(a) * r, 0.28f + 0.08f * (k % 3), cosf_(a) * r * 0.8f),
                      V3(a, a * 0.7f, 0.4f), V3(1, 1, 1)), mul3(cristal, 0.85f + 0.15f * (k % 2)));
            c_liberer(p);
        }
        return c;
    }

    // L'enclume : fût, œil, talon et corne, avec un marteau posé dessus.
    static Construction enclume()
    {
        var c = new Construction();
        Construction p = null;
        // Parts from bottom to top: wooden base, dark waist, face, a cone flattened to half depth
        // for the horn, a thin rod and a small block for the hammer.
        p = c_cylindre(0.22f, 0.26f, 0.45f, 10, true);
        c_ajouter(c, p, m4_translation(V3(0, 0.22f, 0)), RVB(0.4f, 0.28f, 0.16f));
        c_liberer(p);
        p = c_boite(V3(0.22f, 0.12f, 0.16f));
        c_ajouter(c, p, m4_translation(V3(0, 0.51f, 0)), RVB(0.2f, 0.2f, 0.22f));
        c_liberer(p);
        p = c_boite(V3(0.55f, 0.1f, 0.2f));
        c_ajouter(c, p, m4_translation(V3(0.03f, 0.62f, 0)), RVB(0.25f, 0.25f, 0.28f));
        c_liberer(p);
        p = c_cylindre(0.1f, 0, 0.22f, 8, true);                 // la corne, pointant -x
        c_ajouter(c, p, m4_trs(V3(-0.34f, 0.62f, 0), V3(0, 0, HALF_PI), V3(1, 0.5f, 1)), RVB(0.25f, 0.25f, 0.28f));
        c_liberer(p);
        p = c_cylindre(0.012f, 0.012f, 0.3f, 6, true);           // le marteau planté
        c_ajouter(c, p, m4_trs(V3(0.15f, 0.69f, 0.06f), V3(0, 0, HALF_PI - 0.2f), V3(1, 1, 1)),
                  RVB(0.4f, 0.28f, 0.16f));
        c_liberer(p);
        p = c_boite(V3(0.06f, 0.05f, 0.1f));
        c_ajouter(c, p, m4_translation(V3(0.3f, 0.71f, 0.06f)), RVB(0.3f, 0.3f, 0.33f));
        c_liberer(p);
        return c;
    }

    /// <summary>
    /// Computed on every call from the merchant's current position plus a fixed offset, with the
    /// height taken from the terrain there.
    /// </summary>
    static v3 position_enclume()
    {
        v3 p = add3(C_marchand.marchand_position(), V3(2.4f, 0, -1.6f));      // juste à côté du marchand
        p.y = C_monde.hauteur(p.x, p.z);
        return p;
    }

    /// <summary>
    /// Resetting the count and the placement seed makes every call rebuild the same node layout.
    /// </summary>
    public static void metiers_init()
    {
        nb_gis = 0; graine = 91357;
        for (int g = 0; g < NB_GENRES; g++) semer(g);
        journal("Métiers : %d plantes et filons.", nb_gis);

        // Suspends collection while the meshes are built and uploaded, then restores whatever
        // state was in effect before.
        bool precedent = collecte_suspendre(true);
        m_genre[G_SAUGE]      = envoyer(plante(RVB(.42f, .60f, .38f), RVB(.62f, .42f, .85f), 5, 0.22f, false));
        // The moon-flower mesh has leaves only (zero flowers); its glowing flowers are the
        // separate m_fleur_lune mesh, drawn with the emissive material.
        m_genre[G_LUNE]       = envoyer(plante(RVB(.30f, .50f, .45f), RVB(.30f, .50f, .45f), 0, 0f,    false));
        m_fleur_lune          = envoyer(plante(RVB(.30f, .50f, .45f), RVB(.75f, .92f, 1f),  6, 0.26f, false));
        m_genre[G_MANDRAGORE] = envoyer(plante(RVB(.20f, .32f, .16f), RVB(.85f, .15f, .12f), 4, 0.12f, true));
        m_genre[G_CUIVRE]     = envoyer(filon(RVB(.50f, .48f, .45f), RVB(.85f, .48f, .22f)));
        m_genre[G_FER]        = envoyer(filon(RVB(.42f, .40f, .40f), RVB(.55f, .32f, .24f)));
        m_enclume             = envoyer(enclume());
        collecte_suspendre(precedent);

        mt_plante = mat_tache(RVB(1, 1, 1), 12, 0.20f, true);
        var lu = mat_simple(RVB(1, 1, 1)); lu.emission = RVB(0.25f, 0.4f, 0.55f);
        mt_lueur = nouveau_mat(lu);
        mt_pierre = mat_motif(mat_tache(RVB(1, 1, 1), 6, 0.35f, true), 3, 4);

        // Registers the anvil as an obstacle of radius 0.35 at its current position; this happens
        // after seeding.
        v3 e = position_enclume(); obstacle(e.x, e.z, 0.35f, 0.8f, e.y);
    }

    // ============================================================
    // RÉCOLTE
    // ============================================================

    const float DUREE_RECOLTE = 1.6f;
    /// <summary>
    /// For enemy index 3 the stored value is -2 - 3 = -5, and terrain decodes it back with -2 -
    /// (-5) = 3.
    /// </summary>
    static int recolte = -1;             // -1 pas de récolte ; >=0 : indice de gisement ; <=-2 : -(indice d'ennemi)-2
    /// <summary>
    /// Fraction of the harvest done, from 0 to 1; metiers_maj adds dt / DUREE_RECOLTE each frame.
    /// </summary>
    static float recolte_t;

    // Un ennemi n'est dépeçable qu'une fois pour toutes.

    // Les espèces qu'on peut dépecer.
    static bool bete(Ennemi e) { return e.espece == C_ennemis.SANGLIER || e.espece == C_ennemis.LOUP_GRIS || e.espece == C_ennemis.OURS; }

    // Niveau minimal du métier « dépeçage » pour tirer la dépouille.
    static int niveau_depecage(Ennemi e)
    {
        // Bear needs 40, grey wolf 20, and any other beast accepted by bete (the boar) needs 1.
        return e.espece == C_ennemis.OURS ? 40 : (e.espece == C_ennemis.LOUP_GRIS ? 20 : 1);
    }

    /// <summary>
    /// Called when the progress reaches 1. It always ends with recolte at -1, whatever branch ran.
    /// </summary>
    static void terminer()
    {
        if (recolte >= 0)
        {
            Gisement g = gis[recolte];
            int id = GENRES[g.genre].Item3;
            // One item, or two with a 40% chance. inventaire_ajouter_n returns 1 or 0, so gagnes
            // counts what actually fit in the bag.
            int q = 1 + (hasard() < 0.4f ? 1 : 0);
            int gagnes = 0;
            for (int i = 0; i < q; i++) gagnes += inventaire_ajouter_n(id);
            if (gagnes == 0) C_hud.hud_annoncer("Votre sac est plein.", 1.4f);
            else
            {
                C_hud.hud_chiffre(add3(g.pos, V3(0, 0.8f, 0)),
                       fmt("+%d %s", gagnes, C_objets.objet(id).nom), C_objets.couleur_rarete(C_objets.objet(id).rarete), 1.4f, 0.7f, 0.2f);
                // Skill can rise only if at least one item was gained; a full bag gives none.
                progresser(GENRES[g.genre].Item2, GENRES[g.genre].Item4, fabrication: false);
            }
            // The node is exhausted for 150–210 seconds even when nothing fit in the bag.
            g.repousse = 150 + 60 * hasard();
            C_son.son_jouer(g.genre >= G_CUIVRE ? 25 : 5, g.pos, 0.7f);  // PIERRE_COUPE
        }
        else
        {
            Ennemi e = ennemis[-2 - recolte];
            // Checked again because the beast may have changed state during the 1.6-second
            // harvest; if it did, nothing happens.
            if (e.actif && e.etat == C_ennemis.E_DYING)
            {
                // Bear gives item 74, grey wolf 41, the boar 11; two pieces with a 50% chance.
                int id = e.espece == C_ennemis.OURS ? 74 : (e.espece == C_ennemis.LOUP_GRIS ? 41 : 11);
                int q = 1 + (hasard() < 0.5f ? 1 : 0);
                int gagnes = 0;
                for (int i = 0; i < q; i++) gagnes += inventaire_ajouter_n(id);
                // Marked as skinned even with a full bag, so the beast cannot be skinned again.
                e.depece = true;
                if (gagnes == 0) C_hud.hud_annoncer("Votre sac est plein.", 1.4f);
                else
                {
                    C_hud.hud_chiffre(add3(e.pos, V3(0, 0.8f, 0)),
                           fmt("+%d %s", gagnes, C_objets.objet(id).nom), C_objets.couleur_rarete(C_objets.objet(id).rarete), 1.4f, 0.7f, 0.2f);
                    progresser(2, niveau_depecage(e), fabrication: false);
                }
                C_son.son_jouer(5, e.pos, 0.7f);
            }
        }
        recolte = -1;
    }

    /// <summary>
    /// Returns true while it shows a prompt or while a harvest is running. It only starts a harvest
    /// when agir is set and the player meets the requirements.
    /// </summary>
    public static bool metiers_invite(bool agir)
    {
        if (recolte != -1) return true;
        string toucheS = plat_nom_touche(TJ(BOUTON_RECOLTE));

        if (!C_instance.en_instance)
        {
            // Nearest available node within 2.4 of the archer. Ore nodes subtract 0.5 from their
            // distance, so they can be reached from 2.9 away.
            int meilleur = -1; float dmax = 2.4f;
            for (int i = 0; i < nb_gis; i++)
            {
                if (gis[i].repousse > 0) continue;
                Gisement g = gis[i];
                float dg = dist2d(g.pos.x, g.pos.z, archer.pos.x, archer.pos.z) - (g.genre >= G_CUIVRE ? 0.5f : 0f);
                if (dg < dmax) { dmax = dg; meilleur = i; }
            }
            if (meilleur >= 0)
            {
                Gisement g = gis[meilleur];
                // GENRES only uses trades 0 and 1, so any trade other than 1 is described as
                // herbalism.
                int mcat = GENRES[g.genre].Item2;
                bool ok = metier_appris[mcat] && metiers[mcat] >= GENRES[g.genre].Item4;
                // Three prompts: key plus action when allowed, a learn-the-trade hint when
                // unlearned, or the required level when too low.
                var r = ok ? fmt("%s  ·  %s : %s", toucheS, GENRES[g.genre].Item1,
                                                           C_objets.objet(GENRES[g.genre].Item3).nom)
                        : (!metier_appris[mcat]
                            ? fmt("%s : il faut apprendre l'%s (maîtres de Camelot)",
                                  C_objets.objet(GENRES[g.genre].Item3).nom, mcat == 1 ? "art du minage" : "herboristerie")
                            : fmt("%s : %s %d requise", C_objets.objet(GENRES[g.genre].Item3).nom,
                                  NOMS_METIERS[mcat], GENRES[g.genre].Item4));
                C_hud.hud_invite(true, r);
                if (agir && ok) { recolte = meilleur; recolte_t = 0; }
                // A node in range wins over any carcass, even when the player cannot harvest it.
                return true;
            }
        }
        // Takes the first eligible carcass in index order, not the nearest one.
        for (int i = 0; i < MAX_ENNEMIS; i++)
        {
            Ennemi e = ennemis[i];
            if (!e.actif || e.etat != C_ennemis.E_DYING || !bete(e) || e.depece) continue;
            // Skipped while it still has loot, when it is not in the player's current instance, or
            // when it is beyond 2.6 times its scale (the scale counts as at least 1).
            if (ennemi_a_butin(e) || e.instance != C_instance.en_instance
                || dist2d(e.pos.x, e.pos.z, archer.pos.x, archer.pos.z) > 2.6f * maxf(e.echelle, 1)) continue;
            // Without skinning there is no prompt at all, and the search stops at this carcass.
            if (!metier_appris[2]) return false;     // il faut connaître l'art du dépeçage
            bool okd = metiers[2] >= niveau_depecage(e);
            C_hud.hud_invite(true, okd ? fmt("%s  ·  Dépecer : %s", toucheS, C_ennemis.ennemi_nom(e))
                                         : fmt("%s : Dépeçage %d requis", C_ennemis.ennemi_nom(e), niveau_depecage(e)));
            if (agir && okd) { recolte = -2 - i; recolte_t = 0; }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Regrowth counts down every frame, whether or not a harvest is running.
    /// </summary>
    public static void metiers_maj(float dt)
    {
        for (int i = 0; i < nb_gis; i++) if (gis[i].repousse > 0) gis[i].repousse -= dt;
        if (recolte == -1) return;
        // Moving faster than 0.6, dying or opening a dialogue cancels the harvest without any
        // reward.
        if (archer.vitesse > 0.6f || archer.mort || C_hud.dialogue_ouvert)
        { recolte = -1; C_hud.hud_annoncer("Interrompu.", 0.8f); return; }
        recolte_t += dt / DUREE_RECOLTE;
        // Hides the prompt while the progress bar is shown.
        C_hud.hud_invite(false, "");
        if (recolte_t >= 1) terminer();
    }

    ///<summary>Une récolte est en cours.</summary>
    public static bool metiers_recolte_en_cours() { return recolte != -1; }

    /// <summary>Points pour la mini-carte. Un gisement épuisé ne s'affiche pas.</summary>
    public static int metiers_points(v3[] pos, int[] sorte, int max)
    {
        int n = 0;
        for (int i = 0; i < nb_gis && n < max; i++)
        {
            if (gis[i].repousse > 0) continue;
            pos[n] = gis[i].pos; sorte[n++] = gis[i].genre >= G_CUIVRE ? 1 : 0;
        }
        return n;
    }

    // ============================================================
    // DESSIN
    // ============================================================

    public static void metiers_dessiner()
    {
        // m_enclume is only set by metiers_init, so nothing is drawn before the meshes exist.
        if (m_enclume == null) return;
        if (!C_instance.en_instance)
        {
            v3 cam = scene.cam_pos;
            for (int i = 0; i < nb_gis; i++)
            {
                Gisement g = gis[i];
                if (g.repousse > 0) continue;
                v3 d = sub3(g.pos, cam);
                // Skips nodes more than 90 units away from the camera on the ground plane.
                if (d.x * d.x + d.z * d.z > 90 * 90) continue;
                // Plants are drawn 1.7 times larger; ore keeps its modelled size.
                float sc = g.genre >= G_CUIVRE ? 1f : 1.7f;
                var m = m4_trs(g.pos, V3(0, g.rot, 0), V3(sc, sc, sc));
                dessiner(m_genre[g.genre], g.genre >= G_CUIVRE ? mt_pierre : mt_plante, m);
                if (g.genre == G_LUNE) dessiner(m_fleur_lune, mt_lueur, m);
            }
            v3 e = position_enclume();
            // The anvil is drawn turned 0.6 rad and at 1.2 times its size; its obstacle uses the
            // unscaled position.
            dessiner(m_enclume, mt_pierre, m4_trs(e, V3(0, 0.6f, 0), V3(1.2f, 1.2f, 1.2f)));
        }
    }

    public static void metiers_interface()
    {
        // UI sizes are designed for a 1080-pixel-high screen and scaled from there.
        float ech = plat.hauteur / 1080f;
        if (!C_instance.en_instance && dist2d(archer.pos.x, archer.pos.z, position_enclume().x, position_enclume().z) < 20f)
            C_hud.etiquette_monde(add3(position_enclume(), V3(0, 1.1f, 0)), "Enclume", 0.16f, C4(.85f, .85f, .9f, .9f));

        if (recolte == -1) return;
        // A 300×18 bar centred horizontally at two thirds of the screen height, filled in
        // proportion to recolte_t.
        float l = 300 * ech, hb = 18 * ech;
        float x = (plat.largeur - l) / 2, y = plat.hauteur * 0.66f;
        string quoi = recolte >= 0 ? fmt("%s…", GENRES[gis[recolte].genre].Item1) : "Dépeçage…";
        ui_cadre(x - 3 * ech, y - 3 * ech, l + 6 * ech, hb + 6 * ech, C4(.04f, .04f, .03f, .9f), C4(.83f, .68f, .24f, .7f), maxf(1, ech));
        ui_rect(x, y, l * clampf(recolte_t, 0, 1), hb, C4(.75f, .60f, .20f, 1));
        ui_texte_centre(x + l / 2, y + 1 * ech, quoi, 14 * ech, C4(1, .95f, .85f, 1), 0);
    }

    // ============================================================
    // FENÊTRE « MÉTIERS »
    // ============================================================

    public static bool metiers_ouvert;
    /// <summary>
    /// Only tabs 3 to 5 can be selected, because the click handler accepts only crafting trades.
    /// </summary>
    static int onglet = 3;                       // on ouvre sur l'alchimie
    /// <summary>
    /// -1 means nothing is hovered. 0 or more is the index of a recipe whose button is hovered
    /// while crafting is refused. -2 or less encodes -2 - product id when a row body is hovered.
    /// </summary>
    static int survol_recette = -1;

    static Coul4 OR_M = C4(.95f, .78f, .35f, 1), TEXTE_M = C4(.92f, .87f, .76f, 1), PALE_M = C4(.65f, .62f, .56f, 1);

    // PICTO_ITEM de l'icône de chaque métier.
    readonly static int[] metiers_fenetre_PICTO_METIER = { 24, 25, 11, 13, 3, 26 };

    // Une ligne-résumé de ce qu'on y fait.
    readonly static string[] metiers_fenetre_QUOI =
    {
        "Récolte : plantes de la forêt et de la lande",
        "Récolte : filons de cuivre et de fer",
        "Récolte : cuirs et fourrures des bêtes abattues",
        "Fabrication : potions, élixirs, bâtons",
        "Fabrication : armures de cuir, arcs",
        "Fabrication : anneaux, armures, épées (à l'enclume)",
    };

    public class ZoneM
    {
        public float x, y, l, h;
        public static implicit operator bool(ZoneM z) { return z != null; }
        public ZoneM() { }
        public ZoneM(float p_x = 0f, float p_y = 0f, float p_l = 0f, float p_h = 0f) { x = p_x; y = p_y; l = p_l; h = p_h; }
        public ZoneM Clone() { return (ZoneM)MemberwiseClone(); }
    }

    /// <summary>
    /// Clears this frame's press of the toggle button and of Escape, and copies their current state
    /// into the previous-frame state, so the same press does not act again this frame.
    /// </summary>
    public static void metiers_basculer()
    {
        metiers_ouvert = !metiers_ouvert;
        plat.frappe[TJ(BOUTON_METIERS)] = plat.frappe[TOUCHE_ECHAP] = false;
        plat.touche_avant[TJ(BOUTON_METIERS)] = plat.touche[TJ(BOUTON_METIERS)];
        plat.touche_avant[TOUCHE_ECHAP] = plat.touche[TOUCHE_ECHAP];
        // The mouse is captured again only when this window and every other listed panel are
        // closed.
        plat_capturer_souris(!metiers_ouvert && !C_fiche.fiche_ouverte && !C_journal.journal_ouvert && !C_butin.butin_ouvert() && !C_marchand.marchand_ouvert());
    }

    /// <summary>
    /// Converts the inventory call into 1 or 0 so that callers can add up how many items fit.
    /// </summary>
    static int inventaire_ajouter_n(int id) { return C_objets.inventaire_ajouter(id) ? 1 : 0; }

    /// <summary>
    /// The checks run in a fixed order, and the first failure supplies the message: unlearned
    /// trade, level, materials, then anvil. On success pourquoi is set to null.
    /// </summary>
    static bool peut_fabriquer(Recette r, ref string pourquoi)
    {
        if (!metier_appris[r.metier]) { pourquoi = fmt("Vous n'avez pas appris : %s", NOMS_METIERS[r.metier]); return false; }
        if (metiers[r.metier] < r.niveau) { pourquoi = fmt("%s %d requis", NOMS_METIERS[r.metier], r.niveau); return false; }
        for (int j = 0; j < 3 && r.comp[j].id != 0; j++)
            if (C_objets.inventaire_compter(r.comp[j].id) < r.comp[j].n) { pourquoi = "Il manque des matériaux"; return false; }
        // Smithing is always refused inside an instance. Elsewhere it needs the merchant's anvil
        // within 4 or the town anvil within 4.5.
        if (r.metier == 5 && (C_instance.en_instance
            || dist2d(archer.pos.x, archer.pos.z, position_enclume().x, position_enclume().z) > 4
            && dist2d(archer.pos.x, archer.pos.z, C_ville.ville_enclume().x, C_ville.ville_enclume().z) > 4.5f))
        { pourquoi = "Il faut être près d'une enclume (chez le marchand, ou à la forge de Camelot)"; return false; }
        pourquoi = null;
        return true;
    }
    /// <summary>
    /// Uses peut_fabriquer for every check, then takes the ingredients.
    /// </summary>
    static void fabriquer(Recette r)
    {
        string pourquoi = null;
        if (!peut_fabriquer(r, ref pourquoi)) { C_hud.hud_annoncer(pourquoi, 1.4f); return; }
        // The ingredients are taken before the product is added. With a full bag they are lost,
        // nothing is gained and skill does not rise.
        for (int j = 0; j < 3 && r.comp[j].id != 0; j++) C_objets.inventaire_retirer_objets(r.comp[j].id, r.comp[j].n);
        int gagne = 0;
        for (int k = 0; k < r.quantite; k++) gagne += inventaire_ajouter_n(r.produit);
        if (gagne == 0) { C_hud.hud_annoncer("Votre sac est plein : l'objet tombe à vos pieds et se perd.", 1.8f); return; }
        C_hud.hud_annoncer(fmt("Fabriqué : %s", C_objets.objet(r.produit).nom), 1.4f);
        // Sound 23 for smithing, 7 for alchemy, 15 for everything else.
        C_son.son_jouer(r.metier == 5 ? 23 : (r.metier == 3 ? 7 : 15), archer.pos, 0.9f);   // ENCLUME / FEU / POTION
        progresser(r.metier, r.niveau, fabrication: true);
    }
    /// <summary>
    /// Half-open test: the left and top edges count as inside, the right and bottom edges do not.
    /// </summary>
    static bool dans_m(ZoneM z) { return plat.souris_x >= z.x && plat.souris_x < z.x + z.l && plat.souris_y >= z.y && plat.souris_y < z.y + z.h; }

    /// <summary>
    /// Draws the window and handles its clicks in one pass, so a craft clicked here takes effect
    /// during drawing and the rows after it already see the new inventory.
    /// </summary>
    public static void metiers_fenetre()
    {
        if (!metiers_ouvert) return;
        float ech = plat.hauteur / 1080f;
        float W = plat.largeur, H = plat.hauteur;
        float w = 1120 * ech, h = 700 * ech;
        float x = (W - w) / 2, y = (H - h) / 2, M = 22 * ech;
        ui_cadre(x, y, w, h, C4(.07f, .06f, .05f, .95f), C4(.83f, .68f, .24f, .75f), maxf(1, 2 * ech));
        ui_texte_centre(x + w / 2, y + 14 * ech, "Métiers", 30 * ech, OR_M, 1);
        ui_texte(x + M, y + 22 * ech, fmt("Métiers appris : %d / %d", metiers_nb_appris(), 2),
                 15 * ech, metiers_nb_appris() >= 2 ? OR_M : PALE_M);
        ZoneM fermer = new ZoneM { x = x + w - 40 * ech, y = y + 12 * ech, l = 28 * ech, h = 28 * ech };
        ui_cadre(fermer.x, fermer.y, fermer.l, fermer.h, dans_m(fermer) ? C4(.45f, .12f, .08f, 1) : C4(.25f, .08f, .06f, 1), OR_M, maxf(1, ech));
        ui_texte_centre(fermer.x + fermer.l / 2, fermer.y + 3 * ech, "×", 20 * ech, TEXTE_M);
        // Returns right after closing, so the rest of the window is not drawn this frame.
        if (plat.bouton_clic[0] && dans_m(fermer) || touche_appuyee(TOUCHE_ECHAP)) { metiers_basculer(); return; }

        // Métiers (gauche)
        float ox = x + M, oy = y + 64 * ech, L = 330 * ech;
        // Six trade cards, 86 units apart. Only the crafting trades react to hover and clicks.
        for (int m = 0; m < 6; m++)
        {
            ZoneM o = new ZoneM { x = ox, y = oy + m * 86 * ech, l = L, h = 78 * ech };
            bool artisanal = m >= 3;                 // seuls les métiers de fabrication ont des recettes
            bool choisi = artisanal && m == onglet, sur = artisanal && dans_m(o);
            ui_cadre(o.x, o.y, o.l, o.h, choisi ? C4(.24f, .20f, .1f, 1) : (sur ? C4(.16f, .14f, .1f, 1) : C4(.11f, .10f, .08f, 1)),
                     choisi ? OR_M : C4(.5f, .42f, .25f, .6f), maxf(1, ech));
            int picto = metiers_fenetre_PICTO_METIER[m];
            float px = o.x + 8 * ech, py = o.y + 10 * ech, ph = 44 * ech;
            C_objets.dessiner_picto(picto, px, py, ph, m == 3 ? RVB(.78f, .12f, .12f)
                                  : (m == 4 ? RVB(.45f, .32f, .2f) : (m == 5 ? RVB(.6f, .62f, .66f)
                                  : (m == 0 ? RVB(.42f, .6f, .38f) : (m == 1 ? RVB(.5f, .45f, .42f) : RVB(.5f, .38f, .26f))))),
                                  m == 0 ? RVB(.62f, .42f, .85f) : RVB(.9f, .5f, .25f));
            ui_texte(o.x + 62 * ech, o.y + 6 * ech, NOMS_METIERS[m], 18 * ech, choisi ? OR_M : TEXTE_M, 1);
            string niv = metier_appris[m] ? fmt("%d / %d", metiers[m], NIVEAU_MAX_METIER) : "Non appris";
            ui_texte(o.x + o.l - 10 * ech - ui_mesure(niv, 14 * ech, 0), o.y + 9 * ech, niv, 14 * ech, metier_appris[m] ? OR_M : PALE_M);
            // barre 1→75
            ui_rect(o.x + 62 * ech, o.y + 34 * ech, o.l - 74 * ech, 7 * ech, C4(.05f, .05f, .04f, 1));
            // The fill is proportional to level / 75; for example, level 30 fills 40% of the bar.
            if (metier_appris[m]) ui_rect(o.x + 62 * ech, o.y + 34 * ech, (o.l - 74 * ech) * metiers[m] / NIVEAU_MAX_METIER, 7 * ech, C4(.35f, .55f, .95f, 1));
            ui_texte(o.x + 62 * ech, o.y + 48 * ech, metiers_fenetre_QUOI[m], 12 * ech, PALE_M);
            if (sur && plat.bouton_clic[0]) onglet = m;
        }

        // Recettes (droite)
        float rx = ox + L + M, rw = x + w - M - rx;
        float yy = y + 64 * ech;
        // Lists the recipes whose trade is the selected tab, each row 72 units below the previous
        // one.
        ui_texte(rx, yy, fmt("Recettes — %s", NOMS_METIERS[onglet]), 20 * ech, OR_M, 1);
        yy += 34 * ech;
        survol_recette = -1;
        for (int i = 0; i < NB_RECETTES; i++)
        {
            Recette r = RECETTES[i];
            if (r.metier != onglet) continue;
            DefObjet d = C_objets.objet(r.produit);
            ZoneM lg = new ZoneM { x = rx, y = yy, l = rw, h = 66 * ech };
            string pourquoi = null;
            bool fabricable = peut_fabriquer(r, ref pourquoi);
            bool sur = dans_m(lg);
            ui_cadre(lg.x, lg.y, lg.l, lg.h, sur ? C4(.15f, .13f, .09f, 1) : C4(.10f, .09f, .07f, 1), C4(.5f, .42f, .25f, .5f), maxf(1, ech));
            ui_cadre(lg.x + 8 * ech, lg.y + 8 * ech, 50 * ech, 50 * ech, C4(.04f, .05f, .04f, 1), C_objets.couleur_rarete(d.rarete), maxf(1, 2 * ech));
            C_objets.dessiner_picto(C_objets.picto_objet(d), lg.x + 12 * ech, lg.y + 12 * ech, 42 * ech, d.coul, d.accent);
            ui_texte(lg.x + 68 * ech, lg.y + 6 * ech, d.nom, 17 * ech, C_objets.couleur_rarete(d.rarete), 1);
            // The level text is coloured by couleur_tache, matching the key at the bottom of the
            // window.
            Coul4 coulNiv = couleur_tache(r.niveau, r.metier, fabrication: true);
            string niv = fmt("niveau %d", r.niveau);
            ui_texte(lg.x + 68 * ech + ui_mesure(d.nom, 17 * ech, 1) + 12 * ech, lg.y + 9 * ech, niv, 13 * ech, coulNiv);
            // composants
            float cx = lg.x + 68 * ech;
            for (int j = 0; j < 3 && r.comp[j].id != 0; j++)
            {
                int n = C_objets.inventaire_compter(r.comp[j].id);
                // The owned count is capped at 99 in the text. It turns green once it covers the
                // required amount.
                string s = fmt("%s %d/%d", C_objets.objet(r.comp[j].id).nom, MIN(n, 99), r.comp[j].n);
                ui_texte(cx, lg.y + 36 * ech, s, 13 * ech, n >= r.comp[j].n ? C4(.5f, .95f, .45f, 1) : C4(.95f, .45f, .35f, 1));
                cx += ui_mesure(s, 13 * ech, 0) + 18 * ech;
            }
            ZoneM bouton = new ZoneM { x = lg.x + lg.l - 130 * ech, y = lg.y + 14 * ech, l = 118 * ech, h = 38 * ech };
            bool surbouton = dans_m(bouton);
            ui_cadre(bouton.x, bouton.y, bouton.l, bouton.h, fabricable ? (surbouton ? C4(.3f, .26f, .12f, 1) : C4(.2f, .17f, .09f, 1)) : C4(.10f, .10f, .09f, 1),
                     fabricable ? OR_M : C4(.4f, .38f, .33f, .7f), maxf(1, ech));
            ui_texte_centre(bouton.x + bouton.l / 2, bouton.y + 9 * ech, "Fabriquer", 16 * ech, fabricable ? (surbouton ? OR_M : TEXTE_M) : PALE_M);
            if (surbouton && plat.bouton_clic[0]) fabriquer(r);
            // The reason tooltip only appears for a refused recipe. A craftable button shows no
            // tooltip.
            if (surbouton && !fabricable) survol_recette = i;
            // Hovering the row outside the button shows the product's item sheet, whether or not
            // it can be crafted.
            if (sur && !surbouton) survol_recette = -2 - r.produit;       // le corps de la ligne : la fiche de l'objet
            yy += 72 * ech;
        }
        // Sur le bouton : pourquoi on ne peut pas fabriquer ; sur la ligne : la fiche de l'objet.
        if (survol_recette >= 0)
        {
            string q = null;
            // The reason is worked out again after the loop. If a craft made the recipe possible
            // in the meantime, q is null and no tooltip is drawn.
            peut_fabriquer(RECETTES[survol_recette], ref q);
            if (q != null)
            {
                float bw = ui_mesure(q, 14 * ech, 0);
                ui_cadre(plat.souris_x + 14 * ech, plat.souris_y + 10 * ech, bw + 16 * ech, 26 * ech,
                         C4(.04f, .05f, .08f, .96f), C4(.6f, .6f, .65f, .8f), maxf(1, ech));
                ui_texte(plat.souris_x + 22 * ech, plat.souris_y + 14 * ech, q, 14 * ech, TEXTE_M);
            }
        }
        else if (survol_recette <= -2) C_fiche.ui_bulle_objet(-2 - survol_recette, 1, false, "Fabriqué avec les matériaux ci-contre");

        ui_texte_centre(x + w / 2, y + h - 52 * ech,
                 "On n'apprend que deux métiers, auprès des maîtres artisans de Camelot (rue des Artisans) ; on peut en oublier un pour en changer.",
                 13 * ech, PALE_M);
        ui_texte_centre(x + w / 2, y + h - 30 * ech, "Les couleurs : orange, on progresse à coup sûr ; jaune, souvent ; vert, rarement ; gris, plus rien à apprendre.",
                 13 * ech, PALE_M);
    }

    // ============================================================
    // SAUVEGARDE
    // ============================================================

    public static void metiers_ecrire(StringBuilder t)
    {
        // Two lines per trade, "metier_i level" and "appris_i 0 or 1", each ending in CRLF.
        for (int m = 0; m < 6; m++)
        {
            t.Append(fmt("metier_%d %d\r\n", m, metiers[m]));
            t.Append(fmt("appris_%d %d\r\n", m, metier_appris[m] ? 1 : 0));
        }
    }
    /// <summary>
    /// A null text restores every trade to level 1 and unlearned.
    /// </summary>
    public static void metiers_restaurer(string t)
    {
        for (int i = 0; i < 6; i++)
            metiers[i] = t != null ? MIN(MAX(C_sauvegarde.sauvegarde_valeur(t, fmt("metier_%d", i), 1), 1), NIVEAU_MAX_METIER) : 1;
        // A save with no appris_0 key (read back as -1) is treated as one written before learning
        // existed.
        bool ancienne = t == null || C_sauvegarde.sauvegarde_valeur(t, "appris_0", -1) < 0;
        for (int i = 0; i < 6; i++) metier_appris[i] = !ancienne && C_sauvegarde.sauvegarde_valeur(t, fmt("appris_%d", i), 0) > 0;
        if (t != null && ancienne)
        {   // ancienne sauvegarde : on prend les deux métiers les plus avancés
            // Picks the two highest levels above 1; ties go to the lower index because of the
            // strict comparison. For example, levels {1, 30, 1, 30, 12, 1} make trades 1 and 3
            // learned. With only one level above 1, only one trade is learned.
            for (int k = 0; k < 2; k++)
            {
                int best = -1;
                for (int i = 0; i < 6; i++)
                    if (!metier_appris[i] && metiers[i] > 1 && (best < 0 || metiers[i] > metiers[best])) best = i;
                if (best >= 0) metier_appris[best] = true;
            }
            // Every trade left unlearned goes back to level 1.
            for (int i = 0; i < 6; i++) if (!metier_appris[i]) metiers[i] = 1;
        }
        // Cancels any harvest that was running when the save was loaded.
        recolte = -1;
    }

    // ============================================================
    // TESTS AUTOMATIQUES
    // ============================================================

    public static v3 test_gisement(int genre)
    {
        // Returns the first node of that genre, or the origin when there is none. The origin lies
        // inside the village disk that place_libre rejects, so it is never a real node.
        for (int i = 0; i < nb_gis; i++) if (gis[i].genre == genre) return gis[i].pos;
        return V3(0, 0, 0);
    }
    public static v3 test_enclume() { return position_enclume(); }
    /// <summary>
    /// Crafts with the first recipe that makes this product. Returns true only if the product count
    /// went up, so a refused craft or a full bag returns false. A product with no recipe also
    /// returns false.
    /// </summary>
    public static bool test_fabriquer(int produit)
    {
        for (int i = 0; i < NB_RECETTES; i++)
            if (RECETTES[i].produit == produit)
            {
                int avant = C_objets.inventaire_compter(produit);
                fabriquer(RECETTES[i]);
                return C_objets.inventaire_compter(produit) > avant;
            }
        return false;
    }
}
