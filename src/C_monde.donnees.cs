/*
 * Holds the static data for the world of C_monde: road segments as rows of x1, z1, x2, z2; plateau
 * tables of x, z and height, most with a fourth orientation column; 15 slots for the numbered
 * lots; fixed sets of fire and torch positions; and the table of enemy camps built from CampSup.
 * Apart from CampSup, nothing here runs logic; the fields are filled by their initialisers when
 * the class is first used. The fields have no access modifier, so they are private and only code
 * inside the partial class C_monde can reach them. Within this file, C# runs the initialisers in
 * textual order, so a field can rely on those declared above it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Monde de Camelot : routes, plateaux des pays, 15 lots numérotés, camps des ennemis
public static partial class C_monde
{
    /// <summary>
    /// Both are uint, so any arithmetic on them wraps modulo 2^32 in the default unchecked context
    /// instead of turning negative.
    /// </summary>
    static uint graine_globale = 12345;
    static uint rng = 7;
    static float sol_chateau_y = -1000f; // hauteur du sol de la salle du Graal

    // chemins secondaires : x1, z1, x2, z2
    static readonly float[,] CHEMINS_AVALON =
    {
        {410,-1570, 330,-1830},
        {-300,-1410, -300,-1470}, {-300,-1470, -70,-1540}, {-70,-1540, 50,-1668},
        {80,-1690, 378,-1518}, {438,-1570, 480,-1738}, {-5,-1730, -406,-1766}, {40,-1775, 0,-1850}, {-300,-1470, -430,-1734}
    };
    /// <summary>
    /// Unlike the four-column plateau tables, each row has just three values. Two terraces,
    /// (-300,-1470) and (-70,-1540), sit exactly on endpoints of CHEMINS_AVALON, so moving a path
    /// end without moving its terrace separates them.
    /// </summary>
    static readonly float[,] hauteur_marais_SEC = // x, z, h — terrasses du Marais
    {
        {-300,-1470,26}, {-70,-1540,34}, {430,-1530,46}, {480,-1770,40},
        {-470,-1790,64}, {-300,-1400,40}, {46,-1652,16}, {-400,-1746,16}
    };
    // les corniches du Tor : x, z, hauteur, orientation
    static readonly float[,] GORRE_PLATS =
    {
        {330,-2268,26, 0}, {590,-2300,34, 0}, {-530,-2260,34, 0}, {90,-2385,34, 0},
        {40,-2640,70, 1.5f}, {520,-2640,40, 0}, {-480,-2660,16, 5}
    };
    // la Vallée Douloureuse : falaises abruptes, échines
    static readonly float[,] DOUVRES_PLATS =
    { // les échines, les roches blanches
        { -40,-4720,28, 0}, {-300,-4700,30, 0}, {-560,-4780,42, .5f}, {-650,-4880,20, 0},
        { -320,-4930,20, 0}, {-520,-5110,44, 1.0f}, {380,-4840,64, 2}, {220,-4960,34, 0},
        { 40,-5010,30, 1.5f}, {-120,-5130,75, 0}, {-90,-5058,14, 0}
    };
    // la Forêt de Norgales : douce descente — clairières
    static readonly float[,] NORGALES_PLATS =
    { // clairières et rochers
        { 300,-3060,66, 1.0f}, {-200,-3088,22, 0}, {-540,-3150,30, 0}, {390,-3330,30, 0},
        { -60,-3280,30, 1.5f}, { 110,-3470,36, 7}, {-300,-3540,36, 3}
    };
    // La Gaste : forêt périlleuse, verte et confuse
    static readonly float[,] GASTE6_PLATS =
    {
        { 250,-3895,22, 0}, // la colline au milieu de la Gaste
        { -560,-4090,36, 2.0f}, // un petit bois
        { 40,-4080,26, 0}, { -260,-4260,14, 6},
        { 180,-4250,68, 3}, // la Hauteforêt : la plus haute du pays
        { 540,-4300,40, 0}, // un vallon vert
        { 426,-4040,16, 0} // devant la chapelle
    };

    /// <summary>
    /// lots, m_lots and mt_lots are all sized 15, one slot per numbered lot, and index i refers to
    /// the same lot in each; a change of size must be made to all three.
    /// </summary>
    static Construction[] lots = J.nouveaux<Construction>(15);
    static Maillage[] m_lots = new Maillage[15];
    static Materiau[] mt_lots = new Materiau[15];
    /// <summary>
    /// Fixed capacities of 4, 8, 2 and 4 positions; code that fills these arrays must stay within
    /// those counts.
    /// </summary>
    static v3[] pos_flammes = new v3[4];
    static v3[] pos_flammes_lande = new v3[8];
    static v3[] pos_torches_caverne = new v3[2]; // les torches de la Caverne Périlleuse
    static v3[] pos_flammes_felons = new v3[4]; // les feux du camp des trois Felons montés
    static float energie_feu = 2.6f;
    static v3 GRIS_PIERRE = J.RVB(0.6f, 0.61f, 0.63f);

    /// <summary>
    /// Starts at -1, below any valid index, as monde_maj_zone does.
    /// </summary>
    static int grille_n = -1;
    /// <summary>
    /// Every row of CHEMINS_AVALON is repeated here row for row, so editing one table without the
    /// other makes them disagree. Many segments share endpoints: (0,-4) starts several roads, and
    /// chains such as (0,-4)→(0,-200)→(0,-600) continue one row into the next. The fractional z
    /// values -2439.06, -2507.06, -2449.44 and -2517.44 repeat exactly where two segments meet; a
    /// join only stays closed if both rows change together.
    /// </summary>
    static readonly float[,] CHEMINS =
    { // x1, z1, x2, z2
        {0,-4,-66,80},{0,-4,64,52},{0,-4,-16,44},{-66,80,-140,180},{64,52,160,124},{-16,44,-8,140},
        {-8,140,36,272},{36,272,48,328},
        {0,-4,208,-156}, // le chemin du Camp des Sept Bâtons
        {-66,80,-224,-104}, // le chemin de la lande de Sorelois
        {0,-4,0,-200},{0,-200,0,-600},{0,-600,0,-800},{0,-800,-20,-988}, // l'antique chemin d'Avenir
        {0,-800,-165,-715},{0,-800,170,-835}, // les chemins des chevaliers d'Avenir
        {-8,140,230,232},{230,232,408,180},{408,180,370,18},{372,-30,418,-108},
        {340,-10,230,232},{0,-4,85,-32},{-224,-104,-490,-54},
        {0,-800,-488,-898},
        {0,-800,300,-1020},{300,-1020,508,-920},{0,-600,430,-546},{0,-600,-438,-546},{0,-800,344,-748},
        {0,-800,-300,-1010},
        {-300,-1010,-300,-1410},{-300,-1040,-436,-1086},{-488,-898,-300,-1010},{-300,-1410,-300,-1470}, // la route du Marais
        {-300,-1470,-70,-1540},{-70,-1540,50,-1668},{80,-1690,378,-1518},{438,-1570,480,-1738}, // un chemin par butte d'Avalon
        {-5,-1730,-406,-1766},{40,-1775,0,-1850},{-300,-1470,-430,-1734},{410,-1570,330,-1830},{330,-1830,330,-2230}, // les routes neuves d'Avalon
        {330,-2230,330,-2268}, // la route du Pas de Char : le plateau du Tor
        {330,-2268,560,-2292},{330,-2268,112,-2359},{70,-2375,-190,-2330},{-260,-2324,-514,-2261},
        {330,-2268,500,-2439.06f},{500,-2439.06f,500,-2507.06f},{500,-2507.06f,104,-2640},{-230,-2330,-400,-2449.44f},{-400,-2517.44f,-24,-2640},{104,-2640,478,-2636},{-24,-2640,-436,-2650},{-24,-2640,-200,-2640},
        {-200,-2640,-200,-3040},{-200,-3040,-200,-3088},{-200,-3088,242,-3060},{-200,-3088,-510,-3140},{-200,-3088,-60,-3250},
        {300,-3118,360,-3306},{-60,-3310,90,-3430},{-540,-3180,-480,-3380},{-460,-3450,-330,-3520},{-90,-3300,-270,-3510},
        {150,-3450,250,-3450},{300,-3118,250,-3450},{250,-3450,250,-3850},{250,-3850,250,-3895},{250,-3895,-320,-3900},{-360,-3930,-530,-4050},
        {250,-3895,420,-4020},{250,-3895,60,-4054},{20,-4100,-236,-4240},{40,-4106,180,-4190},{240,-4250,496,-4296},{-530,-4120,-280,-4250},{420,-4060,520,-4260},{180,-4190,-100,-4260},{-100,-4260,-100,-4660},{-100,-4660,-40,-4720},{-40,-4720,-270,-4700},{-300,-4700,-520,-4770},{-560,-4810,-630,-4860},{-40,-4720,-300,-4920},{-340,-4950,-480,-5080},{-40,-4720,430,-4600},{-40,-4720,324,-4840},{380,-4896,400,-5050},{380,-4896,240,-4940},{200,-4970,40,-4984},{-300,-4940,34,-4984},{10,-5020,-90,-5060},{-90,-5060,-120,-5130}
    };
    // index spatial des segments des routes
    static Dictionary<long, List<v3>> fg = new Dictionary<long, List<v3>>();
    /// <summary>
    /// Four UV corners taken in turn around the unit square; each consecutive pair, and the last
    /// with the first, differ in just one coordinate.
    /// </summary>
    static readonly float[,] carte_uv = { { 0, 1 }, { 1, 1 }, { 1, 0 }, { 0, 0 } };

    // bois regroupés en 7 maillages partagés (un par groupe)
    static Groupe[] g_bois = new Groupe[NB_FEUILLUS + NB_SAPINS];
    /// <summary>
    /// Same length as g_bois, NB_FEUILLUS + NB_SAPINS, so index i in both arrays names the same
    /// group.
    /// </summary>
    static Groupe[] g_feuillage = new Groupe[NB_FEUILLUS + NB_SAPINS];
    /// <summary>
    /// Five values that decrease from 0.8 to 0.2 in steps of 0.14 or 0.16.
    /// </summary>
    static readonly float[] construire_cibles_r = { 0.8f, 0.66f, 0.5f, 0.34f, 0.2f };
    /// <summary>
    /// Six rows, each holding two coordinates.
    /// </summary>
    static readonly float[,] construire_cibles_pos = { { 6f, 16f }, { -7f, 20f }, { 14f, 24f }, { -15f, 11f }, { 0f, 30f }, { 20f, 10f } };

    /// <summary>
    /// Holds -1 until a zone is recorded.
    /// </summary>
    static int monde_maj_zone = -1; // la dernière zone touchée

    // peupler les parages : espèce, x, z, rayons, nombre max, niveaux, teinte, échelle, nom
    static readonly C_monde.CampSup[] CAMPS =
    {
        new CampSup(2, 110, -40, 12, 44, 7, 5, 6, J.RVB(0.62f, 0.45f, 0.85f), 1f, "Loup ensorcelé"),
        new CampSup(1, 430, -130, 6, 30, 6, 3, 4, J.RVB(0.78f, 0.84f, 0.7f), 1f, "Pillard du ravin"),
        new CampSup(3, -520, -60, 5, 22, 8, 7, 9, J.RVB(0.62f, 0.55f, 0.75f), 1f, "Mercenaire de Morgane"),
        new CampSup(4, -560, -930, 6, 30, 5, 17, 19, J.RVB(0.82f, 0.82f, 0.78f), 1f, "Mort sans repos"),
        new CampSup(5, -560, -930, 8, 30, 3, 17, 18, J.RVB(0.82f, 0.82f, 0.78f), 1f, "Archer sans repos"),
        new CampSup(2, 560, -950, 8, 40, 7, 17, 19, J.RVB(0.32f, 0.3f, 0.3f), 1.2f, "Loup noir de la Gaste"),
        new CampSup(3, 500, -590, 6, 34, 9, 11, 13, J.RVB(0.72f, 0.52f, 0.42f), 1f, "Écorcheur de la Gaste"),
        new CampSup(3, -510, -590, 6, 34, 9, 12, 14, J.RVB(0.62f, 0.68f, 0.8f), 1.1f, "Pillard saxon"),
        new CampSup(4, 400, -770, 5, 30, 6, 14, 16, J.RVB(0.78f, 0.66f, 0.54f), 1f, "Moine damné"),
        new CampSup(5, 400, -770, 8, 30, 3, 14, 15, J.RVB(0.78f, 0.66f, 0.54f), 1f, "Frère archer damné"),
        new CampSup(10, -470, -1100, 6, 34, 8, 18, 20, J.RVB(0.48f, 0.42f, 0.62f), 1f, "Éclaireur de Morgane"),
        new CampSup(4, -70, -1540, 6, 36, 7, 21, 23, J.RVB(0.5f, 0.72f, 0.62f), 1f, "Noyé du marais"),
        new CampSup(5, -70, -1540, 8, 36, 3, 21, 22, J.RVB(0.5f, 0.72f, 0.62f), 1f, "Noyé archer"),
        new CampSup(2, 480, -1770, 8, 40, 8, 22, 24, J.RVB(0.68f, 0.74f, 0.84f), 1.15f, "Loup des brumes"),
        new CampSup(6, 40, -1720, 26, 54, 7, 24, 26, J.RVB(0.68f, 0.7f, 0.74f), 1.15f, "Gardien de pierre du Tor"),
        new CampSup(10, -470, -1790, 8, 48, 10, 26, 28, J.RVB(0.58f, 0.44f, 0.78f), 1.05f, "Chevalier de Morgane"),
        new CampSup(4, 0, -1875, 3, 16, 4, 27, 28, J.RVB(0.42f, 0.62f, 0.64f), 1.1f, "Garde du Sanctuaire"),
        new CampSup(3, 590, -2300, 6, 34, 9, 31, 33, J.RVB(0.66f, 0.46f, 0.42f), 1.05f, "Garde de Gorre"),
        new CampSup(1, -530, -2260, 6, 34, 9, 32, 34, J.RVB(0.6f, 0.66f, 0.78f), 1.15f, "Mineur maudit"),
        new CampSup(4, -530, -2260, 4, 30, 4, 33, 34, J.RVB(0.62f, 0.74f, 0.9f), 1f, "Spectre de la mine"),
        new CampSup(2, -230, -2330, 10, 60, 9, 33, 35, J.RVB(1.3f, 1.32f, 1.38f), 1.2f, "Loup des cimes"),
        new CampSup(4, 90, -2385, 6, 32, 6, 34, 36, J.RVB(0.78f, 0.72f, 0.62f), 1.05f, "Mort de l'Avenir"),
        new CampSup(5, 90, -2385, 8, 32, 3, 34, 35, J.RVB(0.78f, 0.72f, 0.62f), 1f, "Archer de l'Avenir"),
        new CampSup(4, 542, -2447.06f, 4, 18, 7, 35, 37, J.RVB(0.48f, 0.72f, 0.68f), 1.05f, "Noyé du Pont sous l'Eau"),
        new CampSup(6, -446, -2453.44f, 4, 18, 6, 36, 38, J.RVB(0.74f, 0.74f, 0.8f), 1.15f, "Gardien du Pont de l'Épée"),
        new CampSup(9, -330, -2528.44f, 6, 34, 5, 36, 37, J.RVB(0.72f, 0.66f, 0.6f), 1.1f, "Ours des gorges"),
        new CampSup(10, 520, -2640, 8, 44, 10, 37, 39, J.RVB(0.55f, 0.4f, 0.4f), 1.05f, "Chevalier de Méléagant"),
        new CampSup(10, -480, -2660, 20, 42, 6, 38, 40, J.RVB(0.5f, 0.4f, 0.62f), 1.08f, "Garde de la tour"),
        new CampSup(5, -480, -2660, 18, 34, 3, 38, 39, J.RVB(0.6f, 0.52f, 0.72f), 1f, "Archer de la tour"),
        // la lande
        new CampSup(2, -540, -3150, 8, 48, 9, 41, 43, J.RVB(0.92f, 0.86f, 0.8f), 1.15f, "Loup de la lande"),
        new CampSup(0, -530, -3120, 6, 40, 5, 41, 42, J.RVB(0.45f, 0.42f, 0.42f), 1.15f, "Sanglier noir"),
        new CampSup(3, 390, -3330, 6, 32, 9, 43, 45, J.RVB(0.55f, 0.6f, 0.76f), 1.05f, "Pirate des Îles Lointaines"),
        new CampSup(6, -60, -3280, 14, 32, 6, 44, 46, J.RVB(0.66f, 0.68f, 0.7f), 1.15f, "Gardien du cromlech"),
        new CampSup(4, -60, -3280, 8, 28, 4, 44, 45, J.RVB(0.72f, 0.76f, 0.6f), 1f, "Druide mort"),
        new CampSup(9, -500, -3430, 8, 40, 6, 45, 47, J.RVB(0.75f, 0.62f, 0.5f), 1.1f, "Ours d'Estregales"),
        new CampSup(2, -530, -3410, 6, 36, 5, 45, 46, J.RVB(0.7f, 0.65f, 0.6f), 1.1f, "Loup d'Estregales"),
        new CampSup(10, 110, -3470, 10, 44, 9, 46, 48, J.RVB(0.6f, 0.55f, 0.76f), 1.05f, "Chevalier enchanté"),
        new CampSup(4, 110, -3470, 10, 40, 4, 46, 47, J.RVB(0.68f, 0.64f, 0.7f), 1.05f, "Mort de la Garde"),
        new CampSup(10, -300, -3540, 10, 44, 8, 48, 50, J.RVB(0.45f, 0.4f, 0.56f), 1.08f, "Geôlier des reines"),
        new CampSup(5, -300, -3540, 10, 36, 3, 48, 49, J.RVB(0.55f, 0.5f, 0.66f), 1f, "Archer de Chariot"),
        // la Gaste et le Kent
        new CampSup(2, -360, -3900, 8, 50, 9, 51, 53, J.RVB(0.85f, 0.85f, 0.86f), 1.25f, "Loup gris de la Gaste"),
        new CampSup(9, -400, -3950, 6, 32, 5, 52, 54, J.RVB(0.55f, 0.5f, 0.48f), 1.15f, "Ours de la Forêt Périlleuse"),
        new CampSup(10, -560, -4090, 10, 44, 8, 53, 55, J.RVB(0.62f, 0.46f, 0.36f), 1.05f, "Homme des sept frères"),
        new CampSup(3, -560, -4090, 10, 40, 4, 53, 54, J.RVB(0.62f, 0.5f, 0.4f), 1.05f, "Sergent des sept frères"),
        new CampSup(4, 390, -4070, 4, 24, 7, 52, 54, J.RVB(0.5f, 0.6f, 0.56f), 1.05f, "Noyé de la mer morte"),
        new CampSup(4, 40, -4080, 6, 32, 6, 55, 57, J.RVB(0.66f, 0.62f, 0.56f), 1.05f, "Mort de la Chapelle Périlleuse"),
        new CampSup(5, 40, -4080, 8, 32, 3, 55, 56, J.RVB(0.66f, 0.62f, 0.56f), 1f, "Archer de la Chapelle Périlleuse"),
        new CampSup(6, -260, -4260, 16, 38, 6, 56, 58, J.RVB(0.62f, 0.6f, 0.58f), 1.2f, "Gardien du tertre"),
        new CampSup(10, 540, -4300, 8, 44, 9, 58, 60, J.RVB(0.42f, 0.46f, 0.66f), 1.08f, "Chevalier de Claudas"),
        new CampSup(3, 540, -4300, 8, 40, 5, 57, 59, J.RVB(0.48f, 0.5f, 0.62f), 1.05f, "Homme d'armes de Claudas"),
        // la lande de Kent, le rivage, la Vallée Douloureuse et l'Avenir
        new CampSup(2, -300, -4700, 6, 44, 8, 61, 62, J.RVB(0.8f, 0.76f, 0.7f), 1.2f, "Loup de la lande de Kent"),
        new CampSup(0, -280, -4730, 6, 36, 5, 61, 62, J.RVB(0.55f, 0.48f, 0.42f), 1.15f, "Sanglier de Kent"),
        new CampSup(3, -650, -4880, 6, 30, 8, 62, 63, J.RVB(0.7f, 0.66f, 0.56f), 1.05f, "Pillard saxon"),
        new CampSup(3, -520, -5110, 8, 44, 10, 63, 65, J.RVB(0.66f, 0.7f, 0.8f), 1.08f, "Guerrier saxon"),
        new CampSup(2, -550, -5070, 6, 30, 5, 63, 64, J.RVB(0.5f, 0.42f, 0.36f), 1.15f, "Chien de guerre saxon"),
        new CampSup(4, 470, -4600, 6, 40, 8, 64, 65, J.RVB(0.55f, 0.66f, 0.64f), 1.05f, "Noyé de la flotte"),
        new CampSup(5, 450, -4620, 6, 30, 4, 64, 64, J.RVB(0.55f, 0.66f, 0.64f), 1f, "Archer noyé"),
        new CampSup(2, 420, -5080, 6, 40, 7, 62, 63, J.RVB(1.2f, 1.2f, 1.2f), 1.2f, "Loup des falaises"),
        new CampSup(9, 370, -5050, 6, 30, 4, 63, 64, J.RVB(0.7f, 0.6f, 0.5f), 1.1f, "Ours des falaises"),
        new CampSup(10, 220, -4960, 8, 40, 8, 65, 67, J.RVB(0.6f, 0.45f, 0.7f), 1.05f, "Chevalier de Mordred"),
        new CampSup(3, 220, -4960, 8, 36, 5, 65, 66, J.RVB(0.62f, 0.5f, 0.7f), 1.05f, "Sergent de Mordred"),
        new CampSup(10, 40, -5010, 28, 50, 9, 67, 69, J.RVB(0.55f, 0.42f, 0.66f), 1.06f, "Assiégeant de la Tour"),
        new CampSup(3, 40, -5010, 28, 50, 6, 67, 68, J.RVB(0.6f, 0.5f, 0.66f), 1.05f, "Sergent du siège"),
        new CampSup(10, -120, -5130, 8, 50, 10, 68, 70, J.RVB(0.5f, 0.38f, 0.62f), 1.08f, "Chevalier de l'ost de Mordred"), // l'ost de Mordred
        new CampSup(3, -120, -5130, 8, 46, 8, 68, 70, J.RVB(0.56f, 0.46f, 0.62f), 1.05f, "Homme d'armes de Mordred")
    };
    /// <summary>
    /// Runs during type initialisation. Fields declared above it in this file, CAMPS included, are
    /// already set; fields in other files of the partial class have no guaranteed order relative to
    /// this call.
    /// </summary>
    static float[] minuteur_chefs = minuteurs_chefs_init();
    /// <summary>
    /// Five two-value offsets: the first four form mirror pairs, (7, ±3.5) and (11, ±6), and the
    /// last lies on the axis at (13, 0).
    /// </summary>
    static readonly float[,] apparaitre_garde_places = { { 7f, -3.5f }, { 7f, 3.5f }, { 11f, -6f }, { 11f, 6f }, { 13f, 0f } };
    /// <summary>
    /// Starts at 4.
    /// </summary>
    static float minuteur_rodeurs = 4f;

    /// <summary>
    /// One camp row: a species code, a centre, two radii, a maximum count, a level range, a tint, a
    /// scale and a name. The class is public and nested, so code outside C_monde can also create
    /// and copy camps.
    /// </summary>
    public class CampSup
    {
        /// <summary>
        /// Across CAMPS, codes 0 to 6, 9 and 10 appear.
        /// </summary>
        public int espece;
        /// <summary>
        /// Several camp centres match plateau rows exactly: (590,-2300), (-530,-2260) and
        /// (90,-2385) are rows of GORRE_PLATS, for instance. Moving a plateau leaves its camp where
        /// it was.
        /// </summary>
        public float x;
        public float z;
        /// <summary>
        /// In every CAMPS entry rmin is below rmax; for example, 12 and 44 for the first entry, and
        /// 28 and 50 for the siege of the tower.
        /// </summary>
        public float rmin;
        public float rmax;
        /// <summary>
        /// In the table this runs from 3 to 10 for each entry.
        /// </summary>
        public int max;
        /// <summary>
        /// In every CAMPS entry niv_min is at most niv_max; they are equal only for "Archer noyé",
        /// at 64 and 64, which gives a single possible level.
        /// </summary>
        public int niv_min;
        public int niv_max;
        /// <summary>
        /// Components may exceed 1: "Loup des cimes" uses (1.3, 1.32, 1.38) and "Loup des falaises"
        /// uses 1.2 for each.
        /// </summary>
        public v3 teinte;
        /// <summary>
        /// The constructor defaults this to 0, while every CAMPS entry passes a value from 1 to
        /// 1.25.
        /// </summary>
        public float echelle;
        public string nom;

        /// <summary>
        /// Lets code test a camp with if (camp). Because CampSup defines no == operator, camp !=
        /// null is a plain reference comparison, and the conversion does not call itself.
        /// </summary>
        public static implicit operator bool(CampSup camp)
        {
            return camp != null;
        }

        /// <summary>
        /// A call to new CampSup() binds to this overload rather than the one whose parameters are
        /// all optional, because C# prefers a candidate that needs no default arguments. Every
        /// field then keeps its type default: echelle 0, nom null.
        /// </summary>
        public CampSup()
        {
        }

        /// <summary>
        /// Assigns each parameter to the field of the same role, in declaration order. The CAMPS
        /// table passes all eleven arguments by position, so reordering these parameters would
        /// silently shift every entry.
        /// </summary>
        public CampSup(int p_espece = 0, float p_x = 0f, float p_z = 0f, float p_rmin = 0f, float p_rmax = 0f, int p_max = 0, int p_niv_min = 0, int p_niv_max = 0, v3 p_teinte = default, float p_echelle = 0f, string p_nom = null)
        {
            espece = p_espece;
            x = p_x;
            z = p_z;
            rmin = p_rmin;
            rmax = p_rmax;
            max = p_max;
            niv_min = p_niv_min;
            niv_max = p_niv_max;
            teinte = p_teinte;
            echelle = p_echelle;
            // When p_nom is null, nom keeps its default value of null.
            if (p_nom != null) nom = p_nom;
        }

        /// <summary>
        /// A shallow copy: each field is copied as it stands, so reference fields such as nom point
        /// to the same object as in the source. A string cannot be changed, so sharing nom has no
        /// visible effect.
        /// </summary>
        public CampSup Clone()
        {
            return (CampSup)MemberwiseClone();
        }
    }
}
