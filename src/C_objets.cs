/*
 * Holds the game's item catalogue and the player's inventory as static state, and derives from
 * them prices, equipment bonuses, loot drops and item icons. Item ids are indices into CATALOGUE.
 * The same integers fill the 12 equipment slots, the 24-slot bag with its parallel stack counts,
 * and each monster's loot array, with 0 meaning an empty slot everywhere because objet(0) returns
 * null. The bag operations (add, equip, remove, move, sort, use, count) edit equipement, sac and
 * quantite in place, and equipping or unequipping then calls C_archer.archer_maj_equipement.
 * Potions act at once behind a shared cooldown, while meals only set per-second rates that
 * repas_maj must apply on each update. butin_generer fills an Ennemi's loot and coins from boss,
 * zone and species tables using its own xorshift sequence, and dessiner_picto draws 16×16
 * pixel-art icons from the PICTOS strings.
 */
using UnityEngine;

/// <summary>
/// Every member is static, so there is exactly one inventory for the whole program;
/// inventaire_depart puts it in its starting state and inventaire_vider empties it.
/// </summary>
public static class C_objets
{
    // ================================================================== //
    //  DEFINITIONS — catalogue, emplacements, pictogrammes               //
    // ================================================================== //
    const int NB_EMP = 12, NB_SAC = 24, STACK_LIMITE = 20, E_BUTIN_MAX = 8;
    /// <summary>
    /// EMP_ARME is the weapon slot index, since TYPE_DE[11] is 26 and NOMS_EMP[11] is "Arme".
    /// OBJ_PIERRE_RAPPEL is the catalogue id that inventaire_depart places in the bag, that
    /// inventaire_jeter refuses to discard and that inventaire_utiliser hands over to C_liens
    /// instead of consuming.
    /// </summary>
    const int EMP_ARME = 11, OBJ_PIERRE_RAPPEL = 168;
    /// <summary>
    /// Type codes as stored in each catalogue entry and used as indices into NOMS_TYPE and
    /// rang_tri_ordre. Exactly these five types stack in objet_empilable; the equipment types 0 to
    /// 9 and the weapon type 26 never do, which is why worn items always come back to the bag as a
    /// stack of 1.
    /// </summary>
    const int TYPE_DIVERS = 10, TYPE_MATERIAU = 11, TYPE_POTION = 13, TYPE_HERBE = 24, TYPE_MINERAI = 25;
    /// <summary>
    /// Class codes compared with J.archer.classe. An item's classe field is stored one higher: 0
    /// means any class, and inventaire_equiper accepts the item only when classe equals the
    /// character's class plus one, so an item with classe 2 is reserved to CLS_GUERRIER and 3 to
    /// CLS_DRUIDE.
    /// </summary>
    const int CLS_GUERRIER = 1, CLS_DRUIDE = 2;
    /// <summary>
    /// Sound ids handed to C_son.son_jouer and son_interface: SON_POTION for potions, the elixir
    /// and drinks, SON_RAMASSAGE for solid food and for items received through objet_recu.
    /// </summary>
    const int SON_RAMASSAGE = 5, SON_POTION = 7;
    /// <summary>
    /// Boss identifiers compared with Ennemi.chef in butin_generer, where each selects its own loot
    /// list. Their numeric order matters: the healing potion there is the major one for CHEF_VERT
    /// and for every chef numbered CHEF_ONTZLAKE (13) or higher, so renumbering or inserting a chef
    /// changes which potion it drops.
    /// </summary>
    const int CHEF_GROGNARD = 1, CHEF_ALPHA = 2, CHEF_GAUDIN = 3, CHEF_OSSIAN = 4, CHEF_VERT = 5, CHEF_CROCS = 6, CHEF_BRIAN = 7, CHEF_RION = 8,
        CHEF_BLANCHE = 9, CHEF_MALDUIT = 10, CHEF_CERDIC = 11, CHEF_PRIEUR = 12, CHEF_ONTZLAKE = 13, CHEF_BRUME = 14, CHEF_DAMAS = 15,
        CHEF_GUINAS = 16, CHEF_GRIMBERT = 17, CHEF_GIVRECROC = 18, CHEF_PASSEUR = 19, CHEF_GARDE_EPEE = 20, CHEF_MELEAGANT = 21,
        CHEF_GUEULE_LANDE = 22, CHEF_HENGIST = 23, CHEF_VEILLEUR = 24, CHEF_OURS_ROI = 25, CHEF_CARADOS = 26, CHEF_TARQUIN = 27,
        CHEF_FAIMGRISE = 28, CHEF_BRISECHENE = 29, CHEF_HERNOX = 30, CHEF_ABBE_NOIR = 31, CHEF_GARDIEN_LANCE = 32, CHEF_CLAUDAS = 33,
        CHEF_GUEULE_BLANCHE = 34, CHEF_CYNRIC = 35, CHEF_NOYE_GREVE = 36, CHEF_CHEVALIER_NOIR = 37, CHEF_ARRANT = 38, CHEF_MELEHAN = 39;

    static uint graine_globale = 12345;
    static float hasard() { return (J.hasard_u32(ref graine_globale) & 0xFFFFFF) / 16777216f; }
    static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }

    /// <summary>
    /// Shared gold colour, used as the second colour of many catalogue entries and as the fixed
    /// colour of '*' cells in dessiner_picto for every icon except rows 2 and 7.
    /// </summary>
    static readonly v3 OR_C = J.V3(0.85f, 0.68f, 0.25f);
    /// <summary>
    /// Shared iron grey, used as the main or accent colour of metal pieces in the catalogue.
    /// </summary>
    static readonly v3 FER = J.V3(0.52f, 0.54f, 0.58f);

    /// <summary>
    /// Item table indexed by item id; entry 0 is the empty item that objet() never returns. The
    /// first number after each name is the type code matched against TYPE_DE, NOMS_TYPE and the
    /// TYPE_ constants (13 potions, 24 herbs, 25 ores, 26 weapons). Ids are hard-coded all through
    /// the class (potions 26, 27 and 86, elixir 66, meals 114 to 125 and 130, the stone 168, the
    /// loot lists, the price switches), so new entries can only be appended: inserting one would
    /// shift every later id.
    /// </summary>
    static readonly DefObjet[] CATALOGUE = new DefObjet[] {
        new DefObjet(),   // 0 : aucun
        new DefObjet("Tunique de forestier", 3, 2, 1, J.RVB(0.15f, 0.42f, 0.18f), OR_C, 12, 2, 1, "Vert comme les fougères de Brocéliande."),
        new DefObjet("Épaulières de chasseur", 1, 2, 2, J.RVB(0.4f, 0.26f, 0.15f), FER, 8, 1, 1, "Cuir bouilli et lames d'acier."),
        new DefObjet("Pendentif de Viviane", 2, 3, 3, OR_C, J.RVB(0.16f, 0.38f, 0.9f), 0, 2, 3, "Une goutte du lac de la Dame, prise dans l'or."),
        new DefObjet("Ceinture de cuir", 6, 1, 2, J.RVB(0.4f, 0.26f, 0.15f), OR_C, 3, 0, 0),
        new DefObjet("Brassards de cuir", 5, 1, 2, J.RVB(0.4f, 0.26f, 0.15f), OR_C, 3, 0, 1, "Protègent l'avant-bras de la corde."),
        new DefObjet("Braies de laine", 8, 1, 1, J.RVB(0.29f, 0.27f, 0.2f), OR_C, 4, 0, 0),
        new DefObjet("Bottes de marche", 9, 1, 2, J.RVB(0.4f, 0.26f, 0.15f), OR_C, 4, 0, 0),
        new DefObjet("Gants d'archer", 4, 2, 2, J.RVB(0.48f, 0.32f, 0.19f), OR_C, 3, 0, 2, "Doigts renforcés pour tendre l'arc."),
        new DefObjet("Anneau de cuivre", 7, 1, 3, J.RVB(0.82f, 0.5f, 0.3f), J.RVB(0.8f, 0.25f, 0.2f), 0, 1, 0),
        new DefObjet("Défense de sanglier", 10, 0, 0, J.RVB(0.92f, 0.88f, 0.76f), OR_C, 0, 0, 0, "Les marchands de Camelot en donnent quelques deniers."),
        new DefObjet("Cuir de sanglier", 11, 1, 0, J.RVB(0.45f, 0.32f, 0.22f), OR_C, 0, 0, 0, "Un bon cuir épais, pour un artisan."),
        new DefObjet("Casque de pillard rouillé", 0, 1, 3, J.RVB(0.55f, 0.43f, 0.34f), J.RVB(0.4f, 0.3f, 0.2f), 6, 1, 0, "Il sent le gobelin."),
        new DefObjet("Gantelets cloutés", 4, 1, 2, J.RVB(0.3f, 0.26f, 0.24f), FER, 5, 1, 0),
        new DefObjet("Jambières de mailles", 8, 2, 3, FER, OR_C, 12, 2, 0),
        new DefObjet("Bottes de pillard", 9, 1, 2, J.RVB(0.28f, 0.19f, 0.12f), FER, 5, 0, 1),
        new DefObjet("Ceinture à boucle de bronze", 6, 2, 2, J.RVB(0.32f, 0.18f, 0.1f), J.RVB(0.8f, 0.52f, 0.25f), 4, 2, 0),
        new DefObjet("Brassards de fer", 5, 2, 3, FER, OR_C, 6, 1, 0),
        new DefObjet("Spallières de fer", 1, 2, 3, FER, J.RVB(0.75f, 0.6f, 0.3f), 12, 2, 0, "Martelées par un forgeron de la lande."),
        new DefObjet("Cotte de mailles du pillard", 3, 3, 3, FER, OR_C, 24, 4, 0, "Volée à un chevalier de passage, sans doute."),
        new DefObjet("Collier de crocs", 2, 2, 3, J.RVB(0.86f, 0.82f, 0.7f), J.RVB(0.7f, 0.2f, 0.15f), 0, 1, 2, "Des crocs de loup enfilés sur un lacet."),
        new DefObjet("Anneau du pillard", 7, 2, 3, J.RVB(0.75f, 0.76f, 0.8f), J.RVB(0.2f, 0.7f, 0.3f), 0, 1, 2),
        new DefObjet("Anneau du sénéchal", 7, 3, 3, J.RVB(0.9f, 0.72f, 0.3f), J.RVB(0.8f, 0.1f, 0.12f), 0, 3, 3, "Offert par Sire Keu au nom du roi Arthur."),
        new DefObjet("Heaume de Camelot", 0, 4, 3, J.RVB(0.82f, 0.7f, 0.36f), J.RVB(0.16f, 0.38f, 0.9f), 18, 4, 2, "Forgé pour la garde du roi. Une fleur de lys orne le nasal."),
        new DefObjet("Tunique de lin", 3, 1, 1, J.RVB(0.78f, 0.72f, 0.6f), OR_C, 3, 0, 0),
        new DefObjet("Os rongé", 10, 0, 0, J.RVB(0.86f, 0.82f, 0.7f), OR_C, 0, 0, 0, "Un gobelin l'a laissé de côté pour plus tard."),
        new DefObjet("Potion de soin mineure", 13, 1, 0, J.RVB(0.78f, 0.12f, 0.12f), J.RVB(1.0f, 0.6f, 0.6f), 0, 0, 0, "Rend 60 points de vie. Glissez-la dans la barre d'action."),
        new DefObjet("Potion de soin", 13, 2, 0, J.RVB(0.90f, 0.10f, 0.30f), J.RVB(1.0f, 0.7f, 0.85f), 0, 0, 0, "Rend 160 points de vie. Glissez-la dans la barre d'action."),
        new DefObjet("Bottes du chef pillard", 9, 3, 2, J.RVB(0.24f, 0.16f, 0.1f), J.RVB(0.8f, 0.52f, 0.25f), 10, 3, 2, "Elles ont foulé bien des convois."),
        new DefObjet("Ceinturon de Grognard", 6, 3, 2, J.RVB(0.35f, 0.12f, 0.08f), OR_C, 7, 4, 1, "Une boucle taillée dans un crâne de loup."),
        new DefObjet("Mantelet en peau de loup", 1, 4, 4, J.RVB(0.5f, 0.46f, 0.42f), FER, 16, 5, 3, "La fourrure du loup qui gardait le camp."),
        new DefObjet("Chevalière du chef", 7, 4, 3, J.RVB(0.85f, 0.68f, 0.25f), J.RVB(0.9f, 0.15f, 0.1f), 0, 4, 4, "Grognard la portait au pouce."),
        new DefObjet("Gantelets de la Dame", 4, 4, 3, J.RVB(0.7f, 0.82f, 0.9f), J.RVB(0.3f, 0.6f, 1f), 9, 2, 5, "Tissés d'argent par les fées du lac."),
        new DefObjet("Larme du Lac", 2, 4, 3, J.RVB(0.85f, 0.88f, 0.92f), J.RVB(0.3f, 0.75f, 1f), 0, 5, 4, "Viviane l'a pleurée pour toi."),
        new DefObjet("Tunique de chasseur", 3, 2, 2, J.RVB(0.36f, 0.3f, 0.16f), OR_C, 14, 2, 2, "Cuir souple, coutures doubles."),
        new DefObjet("Capuche de brigand", 0, 2, 1, J.RVB(0.2f, 0.23f, 0.17f), J.RVB(0.5f, 0.12f, 0.1f), 8, 2, 3, "Elle sent la fumée et le crime."),
        new DefObjet("Pourpoint de cuir clouté", 3, 3, 2, J.RVB(0.33f, 0.23f, 0.15f), FER, 30, 5, 4, "Des clous de fer dans un cuir épais."),
        new DefObjet("Mitaines du braconnier", 4, 2, 2, J.RVB(0.30f, 0.22f, 0.15f), OR_C, 7, 1, 4),
        new DefObjet("Jambières de cuir bouilli", 8, 2, 2, J.RVB(0.42f, 0.29f, 0.17f), FER, 16, 3, 2),
        new DefObjet("Bottes du rôdeur", 9, 3, 2, J.RVB(0.25f, 0.20f, 0.14f), J.RVB(0.3f, 0.5f, 0.25f), 13, 3, 4, "Silencieuses sur la bruyère."),
        new DefObjet("Collier de l'alpha", 2, 3, 3, J.RVB(0.86f, 0.82f, 0.7f), J.RVB(0.4f, 0.4f, 0.45f), 0, 4, 4, "Le croc du chef de la meute."),
        new DefObjet("Fourrure de loup", 11, 1, 0, J.RVB(0.5f, 0.49f, 0.46f), OR_C, 0, 0, 0, "Épaisse et grise. Un fourreur en donnerait un bon prix."),
        new DefObjet("Croc de loup", 10, 0, 0, J.RVB(0.93f, 0.90f, 0.80f), OR_C, 0, 0, 0),
        new DefObjet("Brassards d'os", 5, 3, 3, J.RVB(0.85f, 0.81f, 0.70f), J.RVB(0.45f, 0.9f, 1f), 13, 4, 3, "Des os gravés de runes qui ne dorment pas."),
        new DefObjet("Spallières du chevalier félon", 1, 3, 3, J.RVB(0.25f, 0.25f, 0.28f), J.RVB(0.6f, 0.1f, 0.08f), 22, 4, 3, "Il a trahi son roi ; elles l'ont suivi."),
        new DefObjet("Anneau de jais", 7, 3, 3, J.RVB(0.15f, 0.14f, 0.16f), J.RVB(0.45f, 0.9f, 1f), 0, 4, 5),
        new DefObjet("Ceinture du gardien", 6, 3, 3, J.RVB(0.5f, 0.38f, 0.30f), FER, 11, 4, 3),
        new DefObjet("Poussière d'os", 10, 0, 0, J.RVB(0.82f, 0.80f, 0.74f), OR_C, 0, 0, 0, "Les alchimistes de Camelot en achètent."),
        new DefObjet("Heaume du Val sans Retour", 0, 4, 3, J.RVB(0.22f, 0.22f, 0.26f), J.RVB(0.9f, 0.2f, 0.1f), 28, 6, 5, "Une fente étroite, et deux braises au fond."),
        new DefObjet("Cuirasse du Val sans Retour", 3, 4, 3, J.RVB(0.22f, 0.22f, 0.26f), J.RVB(0.9f, 0.2f, 0.1f), 42, 7, 6, "Forgée pour Bréhus par les fées de Morgane."),
        new DefObjet("Jambières du Val sans Retour", 8, 4, 3, J.RVB(0.22f, 0.22f, 0.26f), J.RVB(0.9f, 0.2f, 0.1f), 32, 6, 5),
        new DefObjet("Solerets du Val sans Retour", 9, 4, 3, J.RVB(0.22f, 0.22f, 0.26f), J.RVB(0.9f, 0.2f, 0.1f), 22, 5, 5),
        new DefObjet("Gantelets du Val sans Retour", 4, 4, 3, J.RVB(0.22f, 0.22f, 0.26f), J.RVB(0.9f, 0.2f, 0.1f), 17, 5, 6),
        new DefObjet("Anneau de Morgane", 7, 4, 3, J.RVB(0.85f, 0.68f, 0.25f), J.RVB(0.55f, 0.15f, 0.75f), 0, 7, 7, "Viviane l'a repris à sa sœur. Elle te le confie."),
        new DefObjet("Pèlerine de Gueule-Grise", 1, 4, 4, J.RVB(0.2f, 0.2f, 0.22f), J.RVB(0.75f, 0.75f, 0.78f), 20, 5, 5, "Dodinel l'a taillée dans la fourrure du loup alpha."),
        new DefObjet("Chevalière au lion", 7, 4, 3, J.RVB(0.88f, 0.7f, 0.28f), J.RVB(0.9f, 0.55f, 0.1f), 0, 6, 6, "Le lion d'Yvain, gravé dans l'or."),
        new DefObjet("Amulette de Blaise", 2, 4, 3, J.RVB(0.75f, 0.72f, 0.62f), J.RVB(0.35f, 0.85f, 0.45f), 0, 6, 6, "Le vieil ermite y a enfermé une prière de Merlin."),
        new DefObjet("Chaperon de Gaudin", 0, 3, 1, J.RVB(0.62f, 0.08f, 0.06f), J.RVB(0.08f, 0.08f, 0.09f), 12, 4, 4, "Rouge comme les bourses qu'il a vidées."),
        new DefObjet("Gants du coupe-bourse", 4, 3, 2, J.RVB(0.22f, 0.16f, 0.12f), J.RVB(0.6f, 0.1f, 0.08f), 10, 3, 5),
        new DefObjet("Ceinture d'Ossian", 6, 3, 3, J.RVB(0.45f, 0.38f, 0.30f), J.RVB(0.7f, 0.1f, 0.06f), 12, 5, 4, "Le capitaine des os la portait déjà de son vivant."),
        new DefObjet("Cuissardes en peau de loup", 8, 3, 4, J.RVB(0.45f, 0.43f, 0.40f), J.RVB(0.3f, 0.22f, 0.15f), 18, 4, 4),
        new DefObjet("Sauge des bois", 24, 1, 0, J.RVB(0.42f, 0.6f, 0.38f), J.RVB(0.62f, 0.42f, 0.85f), 0, 0, 0, "Elle pousse à l'ombre des chênes. Base des potions de soin."),
        new DefObjet("Fleur de lune", 24, 2, 0, J.RVB(0.35f, 0.55f, 0.50f), J.RVB(0.7f, 0.9f, 1f), 0, 0, 0, "Ne fleurit que sur la lande, et luit faiblement la nuit."),
        new DefObjet("Racine de mandragore", 24, 3, 0, J.RVB(0.45f, 0.32f, 0.2f), J.RVB(0.85f, 0.15f, 0.12f), 0, 0, 0, "On dit qu'elle crie quand on l'arrache."),
        new DefObjet("Minerai de cuivre", 25, 1, 0, J.RVB(0.5f, 0.45f, 0.42f), J.RVB(0.9f, 0.5f, 0.25f), 0, 0, 0, "Un forgeron en fera des anneaux et des rivets."),
        new DefObjet("Minerai de fer", 25, 2, 0, J.RVB(0.42f, 0.4f, 0.4f), J.RVB(0.65f, 0.35f, 0.25f), 0, 0, 0, "Lourd et rouillé. Le cœur de toute forge."),
        new DefObjet("Élixir de mana", 13, 2, 0, J.RVB(0.2f, 0.4f, 0.95f), J.RVB(0.6f, 0.8f, 1f), 0, 0, 0, "Rend 80 points de mana. Pour les druides."),
        new DefObjet("Arc de chasse gainé", 26, 2, 2, J.RVB(0.42f, 0.28f, 0.16f), OR_C, 0, 0, 1, "Une poignée de cuir qui ne glisse pas.", 8, 14, 1),
        new DefObjet("Arc long du forestier", 26, 3, 2, J.RVB(0.30f, 0.20f, 0.12f), J.RVB(0.3f, 0.6f, 0.25f), 0, 2, 3, "De l'if de Brocéliande, tendu de boyau et de fourrure.", 16, 14, 1),
        new DefObjet("Épée de fer", 26, 2, 3, FER, OR_C, 0, 1, 0, "Simple et solide.", 8, 17, 2),
        new DefObjet("Épée du chevalier", 26, 3, 3, J.RVB(0.75f, 0.77f, 0.82f), OR_C, 0, 3, 2, "Garde de cuivre, fil d'un bon acier.", 16, 17, 2),
        new DefObjet("Bâton de sauge", 26, 2, 2, J.RVB(0.4f, 0.3f, 0.18f), J.RVB(0.6f, 0.45f, 0.85f), 0, 1, 1, "La sauge tressée autour du bois apaise l'esprit.", 8, 23, 3),
        new DefObjet("Bâton de lune", 26, 3, 2, J.RVB(0.32f, 0.26f, 0.20f), J.RVB(0.7f, 0.9f, 1f), 0, 3, 2, "Une fleur de lune prise dans la résine, et une racine qui murmure.", 16, 23, 3),
        new DefObjet("Bottes du coureur des bois", 9, 2, 2, J.RVB(0.36f, 0.26f, 0.16f), J.RVB(0.5f, 0.49f, 0.46f), 9, 1, 3, "Cousues de cuir et doublées de fourrure."),
        new DefObjet("Peau d'ours", 11, 2, 0, J.RVB(0.32f, 0.22f, 0.14f), OR_C, 0, 0, 0, "Lourde et chaude. Les fourreurs de Camelot se la disputent."),
        new DefObjet("Griffe d'ours", 10, 0, 0, J.RVB(0.85f, 0.8f, 0.7f), OR_C, 0, 0, 0, "Longue comme un doigt."),
        new DefObjet("Blason brisé", 10, 0, 0, J.RVB(0.6f, 0.12f, 0.1f), J.RVB(0.85f, 0.7f, 0.3f), 0, 0, 0, "Les armes d'une maison de la Table Ronde, cachées sous un tabard noir."),
        new DefObjet("Heaume du félon", 0, 3, 3, J.RVB(0.20f, 0.20f, 0.23f), J.RVB(0.48f, 0.16f, 0.62f), 26, 6, 4, "Une fente étroite, et rien derrière qu'on veuille voir."),
        new DefObjet("Haubert noirci", 3, 3, 3, J.RVB(0.30f, 0.31f, 0.34f), J.RVB(0.48f, 0.16f, 0.62f), 46, 8, 5, "Les mailles ont été trempées dans la suie, pour ne plus briller."),
        new DefObjet("Grèves de fer noir", 8, 2, 3, J.RVB(0.22f, 0.22f, 0.25f), FER, 28, 5, 3),
        new DefObjet("Gantelets du félon", 4, 2, 3, J.RVB(0.22f, 0.22f, 0.25f), J.RVB(0.48f, 0.16f, 0.62f), 15, 3, 5),
        new DefObjet("Mantelet en peau d'ours", 1, 3, 4, J.RVB(0.32f, 0.22f, 0.14f), FER, 28, 7, 4, "On le sent peser sur les épaules, et on n'a plus jamais froid."),
        new DefObjet("Bottes fourrées de la Gaste", 9, 2, 4, J.RVB(0.30f, 0.21f, 0.13f), J.RVB(0.25f, 0.18f, 0.1f), 18, 4, 4),
        new DefObjet("Brassards de houx", 5, 3, 2, J.RVB(0.2f, 0.3f, 0.14f), J.RVB(0.75f, 0.08f, 0.06f), 17, 5, 6, "Du cuir vert, cousu de feuilles de houx qui ne fanent pas."),
        new DefObjet("Anneau de la Gaste", 7, 3, 3, J.RVB(0.6f, 0.62f, 0.58f), J.RVB(0.3f, 0.75f, 0.35f), 0, 6, 7),
        new DefObjet("Collier de griffes d'ours", 2, 2, 3, J.RVB(0.85f, 0.8f, 0.7f), J.RVB(0.32f, 0.22f, 0.14f), 0, 4, 6),
        new DefObjet("Potion de soin majeure", 13, 3, 0, J.RVB(0.85f, 0.08f, 0.45f), J.RVB(1.0f, 0.85f, 0.95f), 0, 0, 0, "Rend 320 points de vie."),
        new DefObjet("Bottes du pèlerin", 9, 3, 2, J.RVB(0.38f, 0.28f, 0.18f), J.RVB(0.85f, 0.85f, 0.8f), 22, 6, 6, "Elles sont allées jusqu'à Saint-Jacques et n'ont jamais glissé."),
        new DefObjet("Pentacle de Gauvain", 2, 4, 3, J.RVB(0.9f, 0.72f, 0.24f), J.RVB(0.62f, 0.07f, 0.05f), 0, 9, 8, "Cinq branches, cinq vertus, nouées sans fin."),
        new DefObjet("Spallières de Camelot", 1, 4, 3, J.RVB(0.8f, 0.8f, 0.84f), J.RVB(0.85f, 0.68f, 0.25f), 36, 8, 7, "De l'armurerie du roi, frappées du dragon des Pendragon."),
        new DefObjet("Ceinture verte", 6, 4, 1, J.RVB(0.18f, 0.5f, 0.2f), J.RVB(0.9f, 0.75f, 0.3f), 20, 12, 8, "Soie verte brodée d'or. On dit qu'elle protège de la mort celui qui la noue."),
        new DefObjet("Heaume de la Chapelle Verte", 0, 4, 3, J.RVB(0.38f, 0.56f, 0.34f), J.RVB(0.85f, 0.7f, 0.3f), 34, 9, 7, "Du houx gravé sur l'acier vert."),
        new DefObjet("Jambières du Chevalier Vert", 8, 4, 3, J.RVB(0.38f, 0.56f, 0.34f), J.RVB(0.85f, 0.7f, 0.3f), 40, 9, 8),
        new DefObjet("Arc de houx vert", 26, 4, 2, J.RVB(0.22f, 0.40f, 0.18f), J.RVB(0.75f, 0.08f, 0.06f), 0, 5, 7, "Taillé dans une branche du houx que tenait le Chevalier Vert.", 28, 14, 1),
        new DefObjet("Hache du Chevalier Vert", 26, 4, 3, J.RVB(0.50f, 0.68f, 0.46f), J.RVB(0.85f, 0.7f, 0.3f), 0, 7, 5, "Celle-là même qui devait trancher le cou de Gauvain.", 28, 17, 2),
        new DefObjet("Bâton de la Chapelle", 26, 4, 2, J.RVB(0.28f, 0.36f, 0.18f), J.RVB(0.4f, 1f, 0.5f), 0, 6, 6, "Une rune verte y luit encore, arrachée à une pierre du cercle.", 28, 23, 3),
        new DefObjet("Éclat de pierre féerique", 10, 1, 0, J.RVB(0.62f, 0.40f, 0.85f), J.RVB(0.9f, 0.8f, 1f), 0, 0, 0, "Il luit d'une lueur violette, et il est froid comme la glace."),
        new DefObjet("Lettre scellée de Morgane", 10, 2, 0, J.RVB(0.85f, 0.8f, 0.65f), J.RVB(0.4f, 0.1f, 0.55f), 0, 0, 0, "Un sceau de cire violette : une lune noire dans un croissant."),
        new DefObjet("Sac de grain", 10, 1, 0, J.RVB(0.75f, 0.65f, 0.42f), J.RVB(0.5f, 0.38f, 0.2f), 0, 0, 0, "Le froment de Gué-Fleuri, volé par les pillards."),
        new DefObjet("Anneau funéraire", 10, 1, 0, J.RVB(0.7f, 0.6f, 0.35f), J.RVB(0.3f, 0.25f, 0.2f), 0, 0, 0, "Un anneau de bronze noirci, gravé d'un nom qu'on ne lit plus."),
        new DefObjet("Bottes de laboureur", 9, 1, 2, J.RVB(0.36f, 0.25f, 0.15f), J.RVB(0.3f, 0.22f, 0.14f), 6, 1, 1, "Elles ont connu plus de sillons que de chemins."),
        new DefObjet("Brassards du Gué", 5, 2, 2, J.RVB(0.42f, 0.3f, 0.18f), J.RVB(0.3f, 0.5f, 0.75f), 8, 2, 2),
        new DefObjet("Collier de crocs noirs", 2, 3, 3, J.RVB(0.2f, 0.2f, 0.18f), J.RVB(0.85f, 0.8f, 0.7f), 0, 3, 4, "Les crocs du chef des pillards, enfilés sur un lacet de cuir."),
        new DefObjet("Anneau de la Table Ronde", 7, 3, 3, J.RVB(0.85f, 0.68f, 0.25f), J.RVB(0.7f, 0.1f, 0.08f), 0, 4, 4, "Un cercle d'or, sans commencement ni fin, comme la Table du roi."),
        new DefObjet("Épaulières de la garde royale", 1, 3, 3, J.RVB(0.75f, 0.76f, 0.8f), J.RVB(0.7f, 0.1f, 0.08f), 14, 3, 3),
        new DefObjet("Tabard de Camelot", 3, 3, 1, J.RVB(0.66f, 0.1f, 0.08f), J.RVB(0.9f, 0.72f, 0.24f), 24, 4, 3, "De gueules au losange d'or : on le reconnaît de loin."),
        new DefObjet("Anneau de Pendragon", 7, 4, 3, J.RVB(0.9f, 0.72f, 0.24f), J.RVB(0.7f, 0.08f, 0.06f), 0, 6, 6, "Le dragon d'Uther, gravé dans l'or. Le roi l'a ôté de son propre doigt."),
        new DefObjet("Brassards de l'ermite", 5, 3, 2, J.RVB(0.34f, 0.28f, 0.2f), J.RVB(0.6f, 0.6f, 0.55f), 21, 7, 6),
        new DefObjet("Ceinture funéraire", 6, 3, 2, J.RVB(0.22f, 0.2f, 0.2f), J.RVB(0.7f, 0.6f, 0.35f), 24, 8, 6, "Des anneaux de bronze cousus sur le cuir, un pour chaque mort apaisé."),
        new DefObjet("Couronne du roi Rion", 0, 4, 3, J.RVB(0.85f, 0.66f, 0.2f), J.RVB(0.6f, 0.1f, 0.5f), 40, 12, 9, "Il voulait la barbe d'Arthur pour border son manteau. Il n'a gardé que sa couronne."),
        new DefObjet("Gants de chasse de Perceval", 4, 3, 2, J.RVB(0.45f, 0.32f, 0.2f), J.RVB(0.25f, 0.4f, 0.2f), 20, 7, 9, "Usés aux doigts par les javelots."),
        new DefObjet("Pèlerine de Blanchecrins", 1, 4, 4, J.RVB(0.92f, 0.92f, 0.94f), J.RVB(0.6f, 0.6f, 0.65f), 42, 11, 10, "Blanche comme la neige des montagnes de Galles."),
        new DefObjet("Heaume de la Lune noire", 0, 3, 3, J.RVB(0.25f, 0.24f, 0.30f), J.RVB(0.5f, 0.2f, 0.7f), 18, 4, 3),
        new DefObjet("Haubert de la Lune noire", 3, 3, 3, J.RVB(0.30f, 0.30f, 0.36f), J.RVB(0.5f, 0.2f, 0.7f), 30, 5, 4, "Une lune noire dans un croissant d'argent, sur la poitrine."),
        // 114-125 : alimentation (table des repas ci-dessous)
        new DefObjet("Pain de campagne", 10, 1, 0, J.RVB(0.72f, 0.48f, 0.22f), OR_C, 0, 0, 0, "Tout chaud sorti du four de Jehan. Rend 90 points de vie en 12 secondes.", 0, 42),
        new DefObjet("Miche au miel", 10, 1, 0, J.RVB(0.85f, 0.60f, 0.20f), OR_C, 0, 0, 0, "Dorée et sucrée. Rend 160 points de vie en 12 secondes.", 0, 42),
        new DefObjet("Tourte à la viande", 10, 2, 0, J.RVB(0.60f, 0.36f, 0.18f), OR_C, 0, 0, 0, "De quoi tenir jusqu'au soir. Rend 300 points de vie en 15 secondes.", 0, 42),
        new DefObjet("Pomme rouge", 10, 1, 0, J.RVB(0.80f, 0.14f, 0.10f), J.RVB(0.35f, 0.60f, 0.20f), 0, 0, 0, "Les pommes de Perrine sont les meilleures du royaume. Rend 50 points de vie en 8 secondes.", 0, 43),
        new DefObjet("Poire du verger", 10, 1, 0, J.RVB(0.72f, 0.72f, 0.25f), J.RVB(0.35f, 0.60f, 0.20f), 0, 0, 0, "Juteuse à souhait. Rend 70 points de vie en 8 secondes.", 0, 43),
        new DefObjet("Panier de cerises", 10, 1, 0, J.RVB(0.55f, 0.04f, 0.10f), J.RVB(0.35f, 0.60f, 0.20f), 0, 0, 0, "Cueillies ce matin. Rend 120 points de vie en 10 secondes.", 0, 43),
        new DefObjet("Botte de carottes", 10, 1, 0, J.RVB(0.90f, 0.45f, 0.10f), J.RVB(0.30f, 0.60f, 0.20f), 0, 0, 0, "Du potager de Rogier. Rend 60 points de vie en 8 secondes.", 0, 44),
        new DefObjet("Navets nouveaux", 10, 1, 0, J.RVB(0.85f, 0.80f, 0.75f), J.RVB(0.30f, 0.60f, 0.20f), 0, 0, 0, "Croquants, un peu poivrés. Rend 80 points de vie en 10 secondes.", 0, 44),
        new DefObjet("Fromage de chèvre", 10, 1, 0, J.RVB(0.95f, 0.90f, 0.70f), OR_C, 0, 0, 0, "Affiné dans les caves de Camelot. Rend 140 points de vie en 10 secondes.", 0, 45),
        new DefObjet("Gourde d'eau fraîche", 10, 1, 0, J.RVB(0.30f, 0.50f, 0.85f), OR_C, 0, 0, 0, "Puisée à la fontaine de la place. Rend 40 points de vie et 100 de mana en 12 secondes.", 0, 46),
        new DefObjet("Chope de cidre", 10, 1, 0, J.RVB(0.85f, 0.60f, 0.15f), OR_C, 0, 0, 0, "Le cidre du Dragon d'Or. Rend 120 points de vie et 60 de mana en 12 secondes.", 0, 46),
        new DefObjet("Ragoût du Dragon d'Or", 10, 2, 0, J.RVB(0.55f, 0.32f, 0.16f), OR_C, 0, 0, 0, "Agnès ne dit pas ce qu'elle y met. Rend 260 points de vie et 60 de mana en 15 secondes.", 0, 47),
        new DefObjet("Chaperon de laine", 0, 1, 1, J.RVB(0.35f, 0.30f, 0.55f), OR_C, 3, 0, 0),
        new DefObjet("Mantelet de voyage", 1, 1, 1, J.RVB(0.45f, 0.35f, 0.25f), OR_C, 3, 0, 0),
        new DefObjet("Ceinture d'étoffe", 6, 1, 1, J.RVB(0.6f, 0.18f, 0.15f), OR_C, 2, 0, 0),
        new DefObjet("Cotte de drap bleu", 3, 2, 1, J.RVB(0.2f, 0.3f, 0.6f), OR_C, 9, 1, 1, "Le beau drap de Camelot, teint à la guède."),
        new DefObjet("Pot de miel", 10, 1, 0, J.RVB(0.9f, 0.65f, 0.15f), OR_C, 0, 0, 0, "Le miel des ruches du hameau, dans un pot de Mahaut. Rend 200 points de vie en 12 secondes.", 0, 46),
        new DefObjet("Sac de grain du moulin", 10, 1, 0, J.RVB(0.8f, 0.72f, 0.5f), OR_C, 0, 0, 0, "Marqué de la roue rouge du moulin de Guérin."),
        new DefObjet("Hache saxonne", 10, 1, 0, J.RVB(0.55f, 0.56f, 0.60f), OR_C, 0, 0, 0, "Une lourde hache à barbe, venue d'outre-mer.", 0, 17),
        new DefObjet("Relique de Saint-Aaron", 10, 1, 0, J.RVB(0.9f, 0.75f, 0.35f), OR_C, 0, 0, 0, "Un petit reliquaire d'or, volé sur l'autel de l'abbaye."),
        new DefObjet("Lettre d'Accolon", 10, 2, 0, J.RVB(0.85f, 0.80f, 0.68f), J.RVB(0.45f, 0.15f, 0.60f), 0, 0, 0, "Scellée d'une pomme d'or. Elle est adressée à « ma dame Morgane, en Avalon »."),
        new DefObjet("Lanterne de saule", 10, 1, 0, J.RVB(0.5f, 0.85f, 0.6f), OR_C, 0, 0, 0, "Les noyés la portent pour égarer les vivants dans la brume. Elle luit encore, d'un vert pâle."),
        new DefObjet("Pomme d'or d'Avalon", 10, 2, 0, J.RVB(0.95f, 0.75f, 0.2f), J.RVB(0.35f, 0.6f, 0.2f), 0, 0, 0, "Avalon, l'île des pommes. Celles des jardins de Morgane sont d'or, et ne pourrissent jamais.", 0, 43),
        new DefObjet("Fourreau d'Excalibur", 10, 4, 0, J.RVB(0.6f, 0.15f, 0.12f), J.RVB(0.9f, 0.72f, 0.24f), 0, 0, 0, "Merlin disait qu'il valait dix fois l'épée : tant qu'on le porte, on ne perd pas une goutte de sang. Morgane l'avait volé."),
        new DefObjet("Chaperon du meunier", 0, 3, 1, J.RVB(0.55f, 0.18f, 0.14f), J.RVB(0.85f, 0.8f, 0.6f), 14, 5, 5, "Blanc de farine, rouge de la roue du moulin."),
        new DefObjet("Gants de meunier", 4, 3, 2, J.RVB(0.6f, 0.5f, 0.36f), OR_C, 12, 4, 5),
        new DefObjet("Ceinturon de Malduit", 6, 3, 2, J.RVB(0.3f, 0.18f, 0.12f), J.RVB(0.7f, 0.2f, 0.12f), 14, 6, 5, "Des crochets d'écorcheur pendent encore à la boucle."),
        new DefObjet("Brassards saxons", 5, 3, 3, J.RVB(0.5f, 0.52f, 0.56f), J.RVB(0.3f, 0.4f, 0.6f), 16, 5, 5),
        new DefObjet("Torque saxon", 2, 3, 3, J.RVB(0.85f, 0.66f, 0.25f), J.RVB(0.3f, 0.4f, 0.6f), 0, 6, 6, "Un collier d'or tordu, à têtes de loups."),
        new DefObjet("Jambières de Cerdic", 8, 3, 3, J.RVB(0.45f, 0.48f, 0.52f), J.RVB(0.3f, 0.4f, 0.6f), 30, 8, 6),
        new DefObjet("Chapelet de Saint-Aaron", 2, 3, 3, J.RVB(0.45f, 0.30f, 0.18f), J.RVB(0.9f, 0.75f, 0.35f), 0, 7, 5, "Cinquante grains de buis, et une croix d'argent."),
        new DefObjet("Sandales du pèlerin", 9, 3, 2, J.RVB(0.5f, 0.36f, 0.22f), OR_C, 20, 6, 6),
        new DefObjet("Anneau du prieur", 7, 3, 3, J.RVB(0.75f, 0.75f, 0.8f), J.RVB(0.5f, 0.1f, 0.5f), 0, 6, 7, "Un améthyste, comme en portent les abbés."),
        new DefObjet("Épaulières de Bédoier", 1, 4, 3, J.RVB(0.78f, 0.80f, 0.84f), J.RVB(0.2f, 0.3f, 0.6f), 40, 10, 9, "Le plus fidèle des chevaliers d'Arthur les portait à la bataille de Badon."),
        new DefObjet("Anneau de la Table Ronde", 7, 4, 3, J.RVB(0.9f, 0.72f, 0.24f), J.RVB(0.7f, 0.08f, 0.06f), 0, 10, 10, "Gravé d'un cercle sans commencement ni fin."),
        new DefObjet("Gantelets de Logres", 4, 4, 3, J.RVB(0.78f, 0.80f, 0.84f), J.RVB(0.85f, 0.68f, 0.25f), 32, 10, 9),
        new DefObjet("Bottes du passeur", 9, 3, 2, J.RVB(0.3f, 0.32f, 0.3f), J.RVB(0.5f, 0.85f, 0.6f), 28, 9, 9, "Elles n'ont jamais pris l'eau, dit Barinthe. Il ment peut-être."),
        new DefObjet("Brassards du passeur", 5, 3, 2, J.RVB(0.34f, 0.3f, 0.26f), J.RVB(0.5f, 0.85f, 0.6f), 24, 9, 8),
        new DefObjet("Pèlerine de brume", 1, 3, 4, J.RVB(0.7f, 0.74f, 0.78f), J.RVB(0.5f, 0.6f, 0.7f), 36, 10, 10, "Tissée par les femmes de Lac-Brume avec la laine des moutons des îles."),
        new DefObjet("Gants du pêcheur", 4, 3, 2, J.RVB(0.4f, 0.36f, 0.3f), OR_C, 26, 11, 10),
        new DefObjet("Collier de crocs de brume", 2, 4, 3, J.RVB(0.9f, 0.9f, 0.88f), J.RVB(0.5f, 0.6f, 0.75f), 0, 13, 12, "Les crocs de Brumegueule, enfilés sur un lacet d'argent."),
        new DefObjet("Tunique de Lac-Brume", 3, 3, 1, J.RVB(0.32f, 0.42f, 0.48f), J.RVB(0.85f, 0.85f, 0.8f), 40, 12, 11),
        new DefObjet("Heaume du Tor", 0, 4, 3, J.RVB(0.7f, 0.72f, 0.76f), J.RVB(0.9f, 0.85f, 0.6f), 46, 13, 12, "Trouvé sous les pierres de la tour Saint-Michel. Nul ne sait qui l'a forgé."),
        new DefObjet("Ceinture de Joseph", 6, 4, 2, J.RVB(0.42f, 0.3f, 0.2f), J.RVB(0.9f, 0.75f, 0.35f), 30, 14, 12, "Joseph d'Arimathie, dit le frère, l'aurait portée en venant d'Orient."),
        new DefObjet("Anneau de pomme d'or", 7, 4, 3, J.RVB(0.95f, 0.75f, 0.2f), J.RVB(0.35f, 0.6f, 0.2f), 0, 14, 14),
        new DefObjet("Jambières de Lancelot", 8, 4, 3, J.RVB(0.82f, 0.84f, 0.88f), J.RVB(0.15f, 0.2f, 0.55f), 56, 15, 14, "D'argent, à trois bandes de gueules : les armes de Lancelot du Lac."),
        new DefObjet("Haubert de Sire Damas", 3, 4, 3, J.RVB(0.36f, 0.32f, 0.42f), J.RVB(0.95f, 0.75f, 0.2f), 62, 16, 14),
        new DefObjet("Arc d'Avalon", 26, 4, 2, J.RVB(0.85f, 0.8f, 0.7f), J.RVB(0.95f, 0.75f, 0.2f), 0, 10, 14, "Taillé dans un pommier d'Avalon : la corde chante comme une harpe.", 42, 14, 1),
        new DefObjet("Épée d'Accolon", 26, 4, 3, J.RVB(0.75f, 0.78f, 0.84f), J.RVB(0.5f, 0.2f, 0.7f), 0, 14, 10, "Morgane l'avait fait forger à l'image d'Excalibur, pour tromper son frère.", 42, 17, 2),
        new DefObjet("Bâton de pommier d'Avalon", 26, 4, 2, J.RVB(0.5f, 0.38f, 0.24f), J.RVB(0.95f, 0.75f, 0.2f), 0, 12, 12, "Une pomme d'or y a poussé, et n'est jamais tombée.", 42, 23, 3),
        new DefObjet("Heaume de Pendragon", 0, 4, 3, J.RVB(0.85f, 0.7f, 0.3f), J.RVB(0.7f, 0.08f, 0.06f), 60, 18, 16, "Un dragon d'or en cimier. Le roi ne l'a jamais donné à personne avant toi."),
        new DefObjet("Spallières d'Accolon", 1, 4, 3, J.RVB(0.62f, 0.60f, 0.70f), J.RVB(0.5f, 0.2f, 0.7f), 58, 17, 15, "Parure du Sanctuaire."),
        new DefObjet("Bottes de l'eau dormante", 9, 4, 3, J.RVB(0.40f, 0.55f, 0.58f), J.RVB(0.5f, 0.2f, 0.7f), 44, 16, 16, "Parure du Sanctuaire."),
        new DefObjet("Gantelets d'Accolon", 4, 4, 3, J.RVB(0.62f, 0.60f, 0.70f), J.RVB(0.5f, 0.2f, 0.7f), 44, 16, 15, "Parure du Sanctuaire."),
        // 168 : pierre de rappel
        new DefObjet("Pierre de rappel", 10, 3, 0, J.RVB(0.45f, 0.42f, 0.50f), J.RVB(0.55f, 0.75f, 1f), 0, 0, 0, "Un galet gravé d'une rune par Merlin. Clic (ou dans la barre d'action) : en 6 secondes d'incantation, vous ramène au château de Camelot, ou à la pierre de lien que vous avez choisie. Touchez une pierre de lien (E) pour y attacher votre pierre de rappel. Recharge : 3 minutes.", 0, 48),
        new DefObjet("Bottes de la Rivière Rouge", 9, 3, 2, J.RVB(0.4f, 0.26f, 0.16f), J.RVB(0.6f, 0.2f, 0.14f), 22, 6, 6, "Graissées au suif chaque hiver : l'eau n'y est jamais entrée."),
        new DefObjet("Bannière au dragon blanc", 10, 1, 0, J.RVB(0.9f, 0.9f, 0.86f), J.RVB(0.7f, 0.1f, 0.08f), 0, 0, 0, "La bannière d'un chef de bande saxon, roulée autour de sa hampe."),
        new DefObjet("Mantelet de Gaune", 1, 3, 1, J.RVB(0.2f, 0.25f, 0.55f), J.RVB(0.85f, 0.68f, 0.25f), 26, 7, 6, "Aux couleurs du roi Bohort de Gaune : d'azur, à la bordure d'or."),
        new DefObjet("Anneau de Bohort", 7, 3, 3, J.RVB(0.85f, 0.68f, 0.25f), J.RVB(0.2f, 0.3f, 0.7f), 0, 7, 8, "Le roi Bohort l'a donné à son fils le jour où il a pris la mer."),
        new DefObjet("Mitaines du copiste", 4, 3, 2, J.RVB(0.36f, 0.28f, 0.2f), J.RVB(0.2f, 0.18f, 0.17f), 19, 7, 7, "Tachées d'encre au bout des doigts. Frère Anselme y a copié trois psautiers."),
        new DefObjet("Bottes de l'ermite Ogrin", 9, 3, 2, J.RVB(0.34f, 0.27f, 0.2f), J.RVB(0.6f, 0.6f, 0.55f), 32, 9, 8, "Elles ont fui le roi Marc par tous les chemins de la Gaste."),
        new DefObjet("Crin de loup de fée", 10, 1, 0, J.RVB(0.6f, 0.35f, 0.85f), OR_C, 0, 0, 0, "Un crin violet qui luit faiblement dans le noir. Il sent l'orage."),
        new DefObjet("Cuissardes du Gallois", 8, 3, 2, J.RVB(0.45f, 0.33f, 0.2f), J.RVB(0.25f, 0.4f, 0.2f), 40, 9, 10, "Taillées par la mère de Perceval dans du cuir de cerf."),
        new DefObjet("Anneau du Gallois", 7, 4, 3, J.RVB(0.9f, 0.72f, 0.24f), J.RVB(0.3f, 0.55f, 0.25f), 0, 11, 11, "Le roi l'a fait graver pour l'enfant de la forêt qui trouvera ce que nul n'a trouvé."),
        new DefObjet("Brassards de Hautdésert", 5, 3, 1, J.RVB(0.2f, 0.48f, 0.26f), J.RVB(0.85f, 0.68f, 0.25f), 20, 7, 6, "Brodés de feuilles de houx, pour les noces de Bertilak."),
        new DefObjet("Cor d'ivoire de Bertilak", 10, 2, 0, J.RVB(0.92f, 0.88f, 0.76f), J.RVB(0.75f, 0.76f, 0.8f), 0, 0, 0, "Un cor de chasse en ivoire, cerclé d'argent. Bertilak en sonnait à l'aube."),
        new DefObjet("Collier de Hautdésert", 2, 3, 3, J.RVB(0.75f, 0.76f, 0.8f), J.RVB(0.15f, 0.75f, 0.3f), 0, 8, 7, "Une émeraude taillée en feuille de houx."),
        new DefObjet("Pèlerine de la dame verte", 1, 3, 1, J.RVB(0.2f, 0.48f, 0.26f), J.RVB(0.85f, 0.68f, 0.25f), 34, 8, 8, "La laine des moutons de Hautdésert : le vert ne passe jamais."),
        new DefObjet("Anneau de la dame de Hautdésert", 7, 4, 3, J.RVB(0.9f, 0.72f, 0.24f), J.RVB(0.85f, 0.15f, 0.12f), 0, 10, 10, "Gauvain l'avait refusé. Un rubis, qui brille comme une braise."),
        new DefObjet("Sauf-conduit de Gorre", 10, 1, 0, J.RVB(0.85f, 0.8f, 0.66f), J.RVB(0.15f, 0.13f, 0.16f), 0, 0, 0, "Un parchemin scellé d'une tour noire dans un croissant de lune. Nul ne passe la frontière sans lui."),
        new DefObjet("Pépite d'argent maudit", 10, 1, 0, J.RVB(0.62f, 0.62f, 0.66f), J.RVB(0.45f, 0.2f, 0.6f), 0, 0, 0, "Elle noircit les doigts qui la touchent. Les captifs de Logres l'arrachent à la roche sous le fouet."),
        new DefObjet("Lame de plomb gravée", 10, 1, 0, J.RVB(0.45f, 0.46f, 0.50f), J.RVB(0.7f, 0.68f, 0.6f), 0, 0, 0, "Le nom d'un chevalier y est gravé, avec le jour de sa mort. Il n'est pas encore mort."),
        new DefObjet("Jalon du Pont sous l'Eau", 10, 1, 0, J.RVB(0.45f, 0.32f, 0.24f), J.RVB(0.9f, 0.9f, 0.86f), 0, 0, 0, "Une perche de fer rouillé, peinte de blanc au sommet. Elle marquait le bord de la chaussée noyée."),
        new DefObjet("Cœur de pierre runique", 10, 2, 0, J.RVB(0.5f, 0.5f, 0.48f), J.RVB(0.55f, 0.2f, 0.75f), 0, 0, 0, "Une pierre ronde gravée de runes violettes. Elle bat encore, faiblement, comme un cœur."),
        new DefObjet("Clé des fers", 10, 1, 0, J.RVB(0.22f, 0.22f, 0.24f), FER, 0, 0, 0, "Une petite clé noire. Elle ouvre les fers des captifs de Logres."),
        new DefObjet("Écu de Logres", 10, 1, 0, J.RVB(0.2f, 0.28f, 0.6f), J.RVB(0.85f, 0.85f, 0.88f), 0, 0, 0, "Un écu cabossé aux armes d'une maison de Logres, pendu comme un trophée dans le camp de Méléagant."),
        new DefObjet("Peigne d'ivoire de la reine", 10, 2, 0, J.RVB(0.94f, 0.9f, 0.8f), J.RVB(0.95f, 0.78f, 0.3f), 0, 0, 0, "Quelques cheveux d'or y sont restés pris. La reine Guenièvre voulait le faire porter à Lancelot."),
        new DefObjet("Clé de la tour de la Charrette", 10, 2, 0, J.RVB(0.3f, 0.26f, 0.34f), J.RVB(0.55f, 0.2f, 0.75f), 0, 0, 0, "Une lourde clé de fer bleui. La porte de la tour a quatre serrures, et il faut les quatre clés."),
        new DefObjet("Brassards des Mares", 5, 3, 3, J.RVB(0.72f, 0.74f, 0.78f), J.RVB(0.16f, 0.34f, 0.24f), 28, 13, 12, "Hector les portait à la bataille contre le roi Claudas."),
        new DefObjet("Chaperon du frontalier", 0, 3, 1, J.RVB(0.24f, 0.24f, 0.22f), J.RVB(0.55f, 0.45f, 0.3f), 40, 14, 13, "Il cache le visage aux guetteurs de Gorre."),
        new DefObjet("Haubert de Benoïc", 3, 4, 3, J.RVB(0.8f, 0.82f, 0.86f), J.RVB(0.62f, 0.07f, 0.05f), 64, 18, 16, "De l'armurerie du roi Ban de Benoïc, le père de Lancelot et d'Hector."),
        new DefObjet("Mantelet du loup des cimes", 1, 3, 4, J.RVB(0.6f, 0.6f, 0.62f), J.RVB(0.3f, 0.22f, 0.15f), 44, 15, 14, "Il tient chaud mieux qu'un feu."),
        new DefObjet("Gants de mineur maillés", 4, 3, 2, J.RVB(0.36f, 0.3f, 0.24f), FER, 35, 14, 13, "Le cuir est doublé de mailles : la roche ne l'entame pas."),
        new DefObjet("Anneau d'argent purifié", 7, 3, 3, J.RVB(0.86f, 0.87f, 0.9f), J.RVB(0.85f, 0.85f, 0.8f), 0, 15, 15, "Forgé par Aldric dans l'argent maudit de Gorre, passé au feu et au sel de Logres."),
        new DefObjet("Ceinture du maître mineur", 6, 4, 2, J.RVB(0.3f, 0.22f, 0.15f), J.RVB(0.86f, 0.87f, 0.9f), 40, 19, 17, "Aldric l'a portée sept ans au fond de la mine. Elle ne l'a jamais lâché."),
        new DefObjet("Bottes du fossoyeur", 9, 3, 2, J.RVB(0.28f, 0.24f, 0.2f), J.RVB(0.6f, 0.58f, 0.55f), 38, 15, 14, "La terre du cimetière de l'Avenir ne colle pas à leur cuir."),
        new DefObjet("Chapelet des noms sauvés", 2, 3, 3, J.RVB(0.45f, 0.46f, 0.50f), J.RVB(0.85f, 0.85f, 0.8f), 0, 16, 15, "Chaque grain de plomb est un nom que Morgane avait promis à la tombe."),
        new DefObjet("Cuissardes du bûcheron de Gorre", 8, 4, 2, J.RVB(0.4f, 0.3f, 0.2f), J.RVB(0.78f, 0.86f, 0.92f), 58, 19, 18, "Un bûcheron les a taillées pour frère Amand, qui avait enterré son fils."),
        new DefObjet("Brassards de Gaune", 5, 3, 3, J.RVB(0.7f, 0.72f, 0.76f), J.RVB(0.2f, 0.25f, 0.55f), 34, 16, 15, "Aux couleurs du roi Bohort de Gaune : d'azur, à la bordure d'or."),
        new DefObjet("Heaume à nasal de Gaune", 0, 3, 3, J.RVB(0.66f, 0.68f, 0.72f), J.RVB(0.85f, 0.68f, 0.25f), 50, 17, 15, "Un nasal épais comme un pouce. Il a sauvé Bohort devant les murs de Benoïc."),
        new DefObjet("Épaulières de Bohort", 1, 4, 3, J.RVB(0.74f, 0.76f, 0.8f), J.RVB(0.2f, 0.25f, 0.55f), 58, 20, 18, "Bohort les portait quand il a désarçonné Sire Brandeliz, à Camelot."),
        new DefObjet("Brigandine du Desréé", 3, 3, 2, J.RVB(0.32f, 0.22f, 0.15f), J.RVB(0.1f, 0.34f, 0.2f), 58, 18, 17, "Du cuir épais, cousu de plaques. Les griffes glissent dessus."),
        new DefObjet("Gantelets du Pont de l'Épée", 4, 4, 3, J.RVB(0.78f, 0.8f, 0.84f), J.RVB(0.62f, 0.07f, 0.05f), 46, 20, 19, "Avec eux, on passe la lame sans y laisser ses doigts."),
        new DefObjet("Anneau du tournoi de Noauz", 7, 4, 3, J.RVB(0.9f, 0.72f, 0.24f), J.RVB(0.1f, 0.34f, 0.2f), 0, 20, 19, "Sagremor dit l'avoir gagné en désarçonnant sept chevaliers. Ou cinq."),
        new DefObjet("Jambières à lames", 8, 4, 3, J.RVB(0.76f, 0.78f, 0.82f), J.RVB(0.85f, 0.68f, 0.25f), 68, 22, 20, "Faites de lames d'acier, comme le Pont de l'Épée. Elles ne coupent que ceux qui attaquent."),
        new DefObjet("Médaillon de Gorre", 2, 4, 3, J.RVB(0.86f, 0.68f, 0.22f), J.RVB(0.15f, 0.15f, 0.18f), 0, 21, 19, "Le sceau du roi Bademagu. Ses gens laissent passer partout celui qui le porte."),
        new DefObjet("Bottes de Gorre", 9, 3, 3, J.RVB(0.4f, 0.42f, 0.46f), J.RVB(0.22f, 0.3f, 0.42f), 46, 19, 17, "On les forge à Gorre, et elles n'ont jamais reculé."),
        new DefObjet("Ceinture des captifs", 6, 4, 2, J.RVB(0.45f, 0.34f, 0.22f), J.RVB(0.22f, 0.22f, 0.24f), 45, 22, 20, "Tressée par les captifs de Logres avec le cuir de leurs propres sandales."),
        new DefObjet("Heaume du sénéchal Keu", 0, 4, 3, J.RVB(0.72f, 0.74f, 0.78f), J.RVB(0.2f, 0.28f, 0.6f), 64, 22, 19, "Keu dit qu'il n'en a plus besoin. On le croit à moitié."),
        new DefObjet("Brassards de Bademagu", 5, 4, 3, J.RVB(0.6f, 0.62f, 0.68f), J.RVB(0.86f, 0.68f, 0.22f), 46, 23, 21, "Le vieux roi les portait quand il croyait encore que la justice se rendait à l'épée."),
        new DefObjet("Anneau de Lunette", 7, 4, 3, J.RVB(0.9f, 0.72f, 0.24f), J.RVB(0.3f, 0.75f, 0.55f), 0, 22, 22, "Tourne la pierre vers ta paume, et l'on ne te verra pas venir. Yvain en a porté un pareil."),
        new DefObjet("Spallières de la tour", 1, 4, 3, J.RVB(0.3f, 0.3f, 0.36f), J.RVB(0.55f, 0.2f, 0.75f), 64, 22, 20, "Lunette les a prises au garde de l'escalier, pendant qu'il dormait."),
        new DefObjet("Fermail de Guenièvre", 2, 4, 3, J.RVB(0.92f, 0.76f, 0.28f), J.RVB(0.85f, 0.12f, 0.15f), 0, 23, 21, "La reine l'a donné à Lunette le jour où elles ont quitté Camelot."),
        new DefObjet("Cotte brodée de Logres", 3, 4, 1, J.RVB(0.55f, 0.15f, 0.2f), J.RVB(0.9f, 0.72f, 0.24f), 72, 24, 22, "Lunette l'avait cousue pour Lancelot. Ses mains blessées ne pourront pas l'enfiler avant un mois."),
        new DefObjet("Gants brodés de Lunette", 4, 4, 1, J.RVB(0.82f, 0.78f, 0.66f), J.RVB(0.55f, 0.15f, 0.2f), 48, 23, 22, "Brodés pendant les longues nuits de Gorre, en attendant qu'un chevalier vienne."),
        new DefObjet("Ceinturon du capitaine Guinas", 6, 3, 2, J.RVB(0.22f, 0.18f, 0.16f), J.RVB(0.15f, 0.13f, 0.16f), 34, 16, 14, "Une boucle en forme de tour noire."),
        new DefObjet("Bottes ferrées de Grimbert", 9, 3, 3, J.RVB(0.35f, 0.33f, 0.32f), J.RVB(0.62f, 0.62f, 0.66f), 42, 17, 15, "Il s'en servait pour réveiller les mineurs."),
        new DefObjet("Pèlerine de Croc-de-Givre", 1, 4, 4, J.RVB(0.92f, 0.94f, 0.96f), J.RVB(0.6f, 0.78f, 0.9f), 56, 20, 19, "Le givre ne fond jamais tout à fait entre ses poils."),
        new DefObjet("Anneau du péage", 7, 4, 3, J.RVB(0.55f, 0.5f, 0.35f), J.RVB(0.3f, 0.55f, 0.5f), 0, 20, 20, "Le Passeur noyé le gardait au doigt. Il est encore froid comme l'eau du fond."),
        new DefObjet("Jambières du noyé", 8, 3, 3, J.RVB(0.4f, 0.5f, 0.52f), J.RVB(0.3f, 0.55f, 0.5f), 60, 19, 17),
        new DefObjet("Heaume du Gardien de l'Épée", 0, 4, 3, J.RVB(0.55f, 0.55f, 0.52f), J.RVB(0.55f, 0.2f, 0.75f), 66, 22, 19, "Une seule fente, et des runes violettes qui s'éteignent peu à peu."),
        new DefObjet("Haubert de Méléagant", 3, 4, 3, J.RVB(0.2f, 0.2f, 0.24f), J.RVB(0.55f, 0.2f, 0.75f), 78, 25, 22, "Morgane l'avait fait forger pour qu'il ne craigne ni le fer ni le feu. Il a craint autre chose."),
        new DefObjet("Gantelets de Méléagant", 4, 4, 3, J.RVB(0.2f, 0.2f, 0.24f), J.RVB(0.86f, 0.68f, 0.22f), 52, 24, 22),
        new DefObjet("Arc de la reine Guenièvre", 26, 4, 2, J.RVB(0.9f, 0.86f, 0.76f), J.RVB(0.95f, 0.78f, 0.3f), 0, 13, 18, "Sa corde est tressée de fils d'or. La reine l'avait promis à qui la ramènerait à Camelot.", 54, 14, 1),
        new DefObjet("Épée du Pont de l'Épée", 26, 4, 3, J.RVB(0.8f, 0.82f, 0.86f), J.RVB(0.62f, 0.07f, 0.05f), 0, 18, 13, "Forgée dans un éclat de la grande lame qui enjambe la rivière noire. Elle a encore goûté le sang de Lancelot.", 54, 17, 2),
        new DefObjet("Bâton du roi Bademagu", 26, 4, 2, J.RVB(0.32f, 0.24f, 0.18f), J.RVB(0.86f, 0.68f, 0.22f), 0, 16, 16, "Le vieux roi de Gorre le tenait pour rendre la justice. Il l'a donné à celui qui l'a rendue à sa place.", 54, 23, 3),
        new DefObjet("Pomme de sommeil", 10, 1, 0, J.RVB(0.12f, 0.10f, 0.14f), J.RVB(0.4f, 0.55f, 0.25f), 0, 0, 0, "Noire et luisante. Elle sent la nuit. Une seule bouchée, et l'on dort deux jours."),
        new DefObjet("Vase sacré de Saint-Jules", 10, 1, 0, J.RVB(0.9f, 0.74f, 0.28f), J.RVB(0.85f, 0.85f, 0.8f), 0, 0, 0, "Un calice d'argent doré, volé sur l'autel de Saint-Jules, à Caerleon. On a gratté l'or du pied."),
        new DefObjet("Lanterne de naufrageur", 10, 1, 0, J.RVB(0.3f, 0.28f, 0.26f), J.RVB(0.95f, 0.7f, 0.25f), 0, 0, 0, "Les pirates l'allument sur les falaises pour tromper les navires."),
        new DefObjet("Lettre scellée des reines", 10, 2, 0, J.RVB(0.85f, 0.8f, 0.66f), J.RVB(0.12f, 0.12f, 0.16f), 0, 0, 0, "Roulée dans un étui de corne, scellée de cire noire. Quatre sceaux : une lune, un chêne, trois cerfs, une nef."),
        new DefObjet("Voile de deuil", 10, 1, 0, J.RVB(0.1f, 0.1f, 0.12f), J.RVB(0.8f, 0.66f, 0.26f), 0, 0, 0, "Un lambeau de soie noire, brodé d'or au bord. Il sent encore le parfum d'une reine."),
        new DefObjet("Fiole de rosée noire", 10, 2, 0, J.RVB(0.3f, 0.3f, 0.34f), J.RVB(0.2f, 0.1f, 0.3f), 0, 0, 0, "Recueillie la nuit sur les pierres du cromlech. Elle garde endormis ceux qui en boivent."),
        new DefObjet("Éclat de pierre bleue", 10, 1, 0, J.RVB(0.36f, 0.46f, 0.6f), J.RVB(0.7f, 0.8f, 0.95f), 0, 0, 0, "Il fredonne quand on le tient contre l'oreille. On l'a tiré des montagnes de l'ouest, au temps des géants."),
        new DefObjet("Collier de meute d'Estregales", 10, 1, 0, J.RVB(0.62f, 0.45f, 0.22f), J.RVB(0.3f, 0.2f, 0.12f), 0, 0, 0, "Un collier de bronze gravé de trois cerfs, les armes de la reine d'Estregales."),
        new DefObjet("Bassin de cuivre de Tarquin", 10, 2, 0, J.RVB(0.78f, 0.45f, 0.25f), J.RVB(0.3f, 0.55f, 0.45f), 0, 0, 0, "Cabossé par soixante-quatre défis. Qui le frappe trois fois fait sortir Sire Tarquin."),
        new DefObjet("Brassards de Girflet", 5, 3, 3, J.RVB(0.68f, 0.7f, 0.74f), J.RVB(0.5f, 0.22f, 0.1f), 50, 24, 22, "Girflet les portait le jour où le roi l'a fait chevalier."),
        new DefObjet("Chaperon de veille", 0, 3, 1, J.RVB(0.3f, 0.26f, 0.36f), J.RVB(0.8f, 0.66f, 0.3f), 72, 25, 23, "Doublé de laine de Camelot. On ne s'endort pas dessous."),
        new DefObjet("Haubert de Do", 3, 4, 3, J.RVB(0.74f, 0.76f, 0.8f), J.RVB(0.5f, 0.22f, 0.1f), 92, 28, 26, "Do, le père de Girflet, le portait quand il gardait les forêts du roi Uther."),
        new DefObjet("Bottes de l'Usk", 9, 3, 2, J.RVB(0.36f, 0.24f, 0.15f), J.RVB(0.62f, 0.1f, 0.08f), 53, 26, 24, "Du cuir des bœufs de la vallée de l'Usk. Elles ne prennent pas l'eau."),
        new DefObjet("Chapelet de Saint-Jules", 2, 3, 3, J.RVB(0.85f, 0.85f, 0.8f), J.RVB(0.9f, 0.74f, 0.28f), 0, 27, 25, "Béni sur l'autel de Saint-Jules, à Caerleon. L'évêque dit qu'il fait des miracles."),
        new DefObjet("Spallières du dragon rouge", 1, 3, 3, J.RVB(0.8f, 0.8f, 0.82f), J.RVB(0.62f, 0.1f, 0.08f), 76, 27, 24, "Le dragon rouge de Galles sur champ d'argent. La garde du mur de mer de Caerleon."),
        new DefObjet("Gants de l'éclaireur", 4, 3, 2, J.RVB(0.32f, 0.28f, 0.2f), J.RVB(0.45f, 0.4f, 0.3f), 56, 26, 26, "Le meilleur éclaireur de Caerleon dit qu'il en a d'autres. Il ment mal."),
        new DefObjet("Ceinture de peau de phoque", 6, 3, 2, J.RVB(0.3f, 0.32f, 0.34f), J.RVB(0.22f, 0.38f, 0.44f), 54, 27, 25, "Tressée par la femme d'Elffin. Elle tient même mouillée."),
        new DefObjet("Jambières goudronnées", 8, 3, 2, J.RVB(0.16f, 0.14f, 0.12f), J.RVB(0.55f, 0.4f, 0.22f), 84, 28, 25, "Enduites de poix, comme les coques des barques. Rien ne passe au travers."),
        new DefObjet("Cotte d'écailles du saumon", 3, 4, 3, J.RVB(0.62f, 0.68f, 0.7f), J.RVB(0.85f, 0.5f, 0.42f), 101, 31, 28, "Des écailles d'acier cousues sur du cuir, comme la peau d'un saumon. Elffin l'avait fait faire pour son fils."),
        new DefObjet("Anneau de Bademagu", 7, 3, 3, J.RVB(0.86f, 0.68f, 0.22f), J.RVB(0.18f, 0.24f, 0.4f), 0, 27, 25, "Le vieux roi de Gorre l'a donné à sa fille. Il voudrait qu'il serve à quelque chose."),
        new DefObjet("Épaulières brodées de Gorre", 1, 3, 5, J.RVB(0.18f, 0.24f, 0.4f), J.RVB(0.82f, 0.66f, 0.26f), 78, 28, 26, "Aude les avait apportées pour Lancelot."),
        new DefObjet("Brassards d'Aude", 5, 4, 2, J.RVB(0.36f, 0.26f, 0.18f), J.RVB(0.82f, 0.66f, 0.26f), 64, 30, 28, "Faits à Caerleon, avec le cuir que le sénéchal Meurig a donné à la fille du roi de Gorre."),
        new DefObjet("Bottes du barde", 9, 3, 2, J.RVB(0.4f, 0.32f, 0.22f), J.RVB(0.18f, 0.36f, 0.24f), 57, 28, 27, "Elles ont usé toutes les routes de Galles, et elles connaissent le chemin."),
        new DefObjet("Torque des rois de Galles", 2, 4, 3, J.RVB(0.92f, 0.76f, 0.3f), J.RVB(0.36f, 0.46f, 0.6f), 0, 31, 29, "L'or des anciens rois. On le portait au cou pour dire qu'on était libre."),
        new DefObjet("Ceinture de gui", 6, 3, 1, J.RVB(0.82f, 0.8f, 0.7f), J.RVB(0.45f, 0.62f, 0.3f), 58, 29, 27, "Tressée de lin et de gui cueilli le septième jour de la lune. Personne ne s'en est plaint."),
        new DefObjet("Robe des lettres des arbres", 3, 4, 5, J.RVB(0.84f, 0.82f, 0.74f), J.RVB(0.86f, 0.68f, 0.22f), 104, 32, 30, "Bouleau, sorbier, aulne, saule… Qui sait lire les fils d'or y lit son avenir."),
        new DefObjet("Épaulières de l'ours", 1, 3, 4, J.RVB(0.32f, 0.22f, 0.14f), J.RVB(0.45f, 0.32f, 0.18f), 85, 29, 27, "De la fourrure d'ours sur une armature de frêne. Lourdes, mais chaudes sous la pluie d'Estregales."),
        new DefObjet("Anneau sans cerfs", 7, 3, 3, J.RVB(0.62f, 0.45f, 0.22f), J.RVB(0.3f, 0.36f, 0.2f), 0, 29, 28, "Fondu dans le bronze des colliers de meute. Hywel a effacé les cerfs au marteau."),
        new DefObjet("Gants de chasse d'Estregales", 4, 4, 2, J.RVB(0.4f, 0.3f, 0.2f), J.RVB(0.3f, 0.36f, 0.2f), 70, 32, 30, "Le vieux roi d'Estregales les donna à Hywel le jour de son premier cerf."),
        new DefObjet("Heaume de la Douloureuse Garde", 0, 4, 3, J.RVB(0.86f, 0.86f, 0.88f), J.RVB(0.84f, 0.62f, 0.12f), 94, 32, 30, "Un chevalier de Logres l'a laissé devant la première porte, il y a dix ans."),
        new DefObjet("Jambières de la Joyeuse Garde", 8, 4, 3, J.RVB(0.8f, 0.82f, 0.86f), J.RVB(0.84f, 0.62f, 0.12f), 102, 33, 31, "Quelqu'un y a gravé, pendant la nuit, le nouveau nom de la forteresse."),
        new DefObjet("Anneau des soixante-quatre", 7, 4, 3, J.RVB(0.9f, 0.86f, 0.8f), J.RVB(0.62f, 0.1f, 0.08f), 0, 34, 32, "Dinadan y a gravé les noms des soixante-quatre prisonniers de Tarquin. Il y en a de petits."),
        new DefObjet("Mantelet de Gueule-de-Lande", 1, 3, 4, J.RVB(0.1f, 0.1f, 0.12f), J.RVB(0.4f, 0.4f, 0.44f), 76, 26, 25, "Si noir que les corbeaux s'y posent sans le voir."),
        new DefObjet("Bottes de mer de Hengist", 9, 3, 2, J.RVB(0.3f, 0.2f, 0.14f), J.RVB(0.66f, 0.18f, 0.1f), 58, 28, 26),
        new DefObjet("Anneau du roi des pirates", 7, 4, 3, J.RVB(0.9f, 0.72f, 0.24f), J.RVB(0.66f, 0.18f, 0.1f), 0, 30, 29, "Hengist le portait au pouce. On dit qu'il l'avait pris au doigt d'un roi saxon."),
        new DefObjet("Heaume du Veilleur", 0, 4, 3, J.RVB(0.5f, 0.52f, 0.56f), J.RVB(0.36f, 0.46f, 0.6f), 90, 31, 29, "Taillé dans la tête de pierre du Veilleur. Il regarde vers le soleil levant."),
        new DefObjet("Cuissardes de l'Ours-Roi", 8, 4, 4, J.RVB(0.3f, 0.24f, 0.16f), J.RVB(0.62f, 0.45f, 0.22f), 98, 32, 30, "Il y reste de la mousse, et l'odeur de la forêt d'Estregales."),
        new DefObjet("Ceinturon de Carados", 6, 4, 3, J.RVB(0.36f, 0.34f, 0.32f), J.RVB(0.62f, 0.1f, 0.08f), 66, 33, 30, "Il a fallu le raccourcir de trois pieds."),
        new DefObjet("Gantelets du géant", 4, 4, 3, J.RVB(0.4f, 0.38f, 0.36f), J.RVB(0.84f, 0.62f, 0.12f), 72, 33, 31),
        new DefObjet("Haubert de Tarquin", 3, 4, 3, J.RVB(0.26f, 0.26f, 0.3f), J.RVB(0.78f, 0.45f, 0.25f), 114, 35, 32, "Le haubert du chevalier le plus fort du monde, après Lancelot. Il le savait."),
        new DefObjet("Heaume de Tarquin", 0, 4, 3, J.RVB(0.26f, 0.26f, 0.3f), J.RVB(0.86f, 0.68f, 0.22f), 100, 34, 31),
        new DefObjet("Brassards de Norgales", 5, 3, 2, J.RVB(0.34f, 0.3f, 0.22f), J.RVB(0.86f, 0.68f, 0.22f), 54, 26, 24, "Un chêne d'or y est gravé, les armes de la reine de Norgales."),
        new DefObjet("Bottes des landes", 9, 3, 2, J.RVB(0.3f, 0.24f, 0.18f), J.RVB(0.42f, 0.32f, 0.36f), 55, 27, 25),
        new DefObjet("Ceinture du pays de Galles", 6, 3, 2, J.RVB(0.42f, 0.3f, 0.2f), J.RVB(0.62f, 0.1f, 0.08f), 55, 27, 25),
        new DefObjet("Jambières d'Estregales", 8, 3, 3, J.RVB(0.6f, 0.62f, 0.64f), J.RVB(0.62f, 0.45f, 0.22f), 92, 29, 27, "Trois cerfs y sont gravés, à demi effacés."),
        new DefObjet("Collier de pierre bleue", 2, 4, 3, J.RVB(0.86f, 0.86f, 0.9f), J.RVB(0.36f, 0.46f, 0.6f), 0, 32, 30, "Un éclat du cromlech, serti d'argent. Il fredonne, les nuits de lune."),
        new DefObjet("Épaulières des geôliers", 1, 4, 3, J.RVB(0.3f, 0.3f, 0.34f), J.RVB(0.78f, 0.45f, 0.25f), 96, 33, 31, "Les geôliers de Chariot les portaient, aux couleurs de Tarquin."),
        new DefObjet("Arc du pommier des reines", 26, 4, 2, J.RVB(0.2f, 0.16f, 0.14f), J.RVB(0.86f, 0.68f, 0.22f), 0, 16, 22, "Taillé dans une branche du pommier où Lancelot s'est endormi. Ses flèches ne dorment jamais.", 66, 14, 1),
        new DefObjet("Épée de la Joyeuse Garde", 26, 4, 3, J.RVB(0.84f, 0.86f, 0.9f), J.RVB(0.84f, 0.62f, 0.12f), 0, 22, 16, "Trouvée dans la chambre de Tarquin. La lame porte encore le nom de la forteresse délivrée.", 66, 17, 2),
        new DefObjet("Bâton du cromlech", 26, 4, 2, J.RVB(0.3f, 0.24f, 0.16f), J.RVB(0.36f, 0.56f, 0.8f), 0, 19, 19, "Du chêne de Norgales, coiffé d'un éclat de pierre bleue. Taliesin l'a fait chanter.", 66, 23, 3),
        new DefObjet("Coquille de pèlerin", 10, 1, 0, J.RVB(0.9f, 0.84f, 0.72f), J.RVB(0.55f, 0.4f, 0.25f), 0, 0, 0, "Cousue à un chapeau de feutre déchiré. Les pèlerins du Graal la portaient pour qu'on les reconnaisse."),
        new DefObjet("Écaille de la Bête glatissante", 10, 2, 0, J.RVB(0.75f, 0.62f, 0.3f), J.RVB(0.3f, 0.5f, 0.35f), 0, 0, 0, "Large comme une paume, dure comme du cuir bouilli. Si on la colle à l'oreille, on croit entendre aboyer des chiens."),
        new DefObjet("Clé des cachots des Pucelles", 10, 1, 0, J.RVB(0.3f, 0.28f, 0.26f), J.RVB(0.7f, 0.55f, 0.25f), 0, 0, 0, "Une grosse clé noire, au panneton en forme de sept dents."),
        new DefObjet("Fuseau de l'arbre de vie", 10, 2, 0, J.RVB(0.92f, 0.92f, 0.88f), J.RVB(0.25f, 0.6f, 0.3f), 0, 0, 0, "Un fuseau de bois qui n'a jamais été peint : il est blanc, ou vert, ou rouge, selon l'arbre dont il vient."),
        new DefObjet("Écheveau de soie d'or", 10, 2, 0, J.RVB(0.92f, 0.76f, 0.3f), J.RVB(0.85f, 0.82f, 0.7f), 0, 0, 0, "De la soie filée d'or, encore humide de la mer morte."),
        new DefObjet("Lambeau de suaire", 10, 1, 0, J.RVB(0.86f, 0.84f, 0.78f), J.RVB(0.2f, 0.18f, 0.18f), 0, 0, 0, "Un morceau de toile blanche, brodé d'une croix noire. Il sent la cire et la terre."),
        new DefObjet("Pierre de garde gravée", 10, 2, 0, J.RVB(0.52f, 0.5f, 0.48f), J.RVB(0.55f, 0.2f, 0.75f), 0, 0, 0, "Une pierre gravée de runes violettes. Tant qu'elle brille, le gardien qui la portait peut se relever."),
        new DefObjet("Bannière de la Terre Déserte", 10, 1, 0, J.RVB(0.55f, 0.45f, 0.3f), J.RVB(0.15f, 0.13f, 0.12f), 0, 0, 0, "Un pennon de toile brune à l'arbre arraché, les armes du roi Claudas."),
        new DefObjet("Lettre de Claudas à Morgane", 10, 2, 0, J.RVB(0.85f, 0.8f, 0.66f), J.RVB(0.4f, 0.12f, 0.5f), 0, 0, 0, "Scellée d'un arbre arraché et d'une lune noire. Le parchemin est brûlé sur un bord."),
        new DefObjet("Brassards de la Quête", 5, 3, 3, J.RVB(0.9f, 0.9f, 0.88f), J.RVB(0.72f, 0.08f, 0.08f), 69, 34, 33, "Ceux qui ont juré de chercher le Graal portent une croix vermeille sur le bras."),
        new DefObjet("Coquille d'argent du pèlerin", 2, 3, 3, J.RVB(0.86f, 0.87f, 0.9f), J.RVB(0.55f, 0.4f, 0.25f), 0, 35, 33, "Galaad l'a fondue dans l'argent des coquilles que tu as rapportées."),
        new DefObjet("Haubert à la croix vermeille", 3, 4, 3, J.RVB(0.92f, 0.92f, 0.9f), J.RVB(0.72f, 0.08f, 0.08f), 130, 39, 37, "Blanc comme celui de Galaad, et marqué de la même croix."),
        new DefObjet("Jambières du Sarrasin", 8, 3, 2, J.RVB(0.15f, 0.15f, 0.17f), J.RVB(0.82f, 0.82f, 0.85f), 107, 35, 33, "Échiquetées d'argent et de sable, comme l'écu de Palamède."),
        new DefObjet("Anneau de Babylone", 7, 3, 3, J.RVB(0.9f, 0.72f, 0.24f), J.RVB(0.2f, 0.45f, 0.7f), 0, 36, 35, "Palamède dit qu'il vient du pays de son père, au-delà de la mer."),
        new DefObjet("Heaume de Palamède", 0, 4, 3, J.RVB(0.78f, 0.8f, 0.84f), J.RVB(0.15f, 0.15f, 0.17f), 110, 39, 36, "Un heaume pointu, à la mode d'Orient, entouré d'une écharpe noire et blanche."),
        new DefObjet("Gantelets de Galles", 4, 3, 3, J.RVB(0.7f, 0.72f, 0.76f), J.RVB(0.62f, 0.5f, 0.2f), 84, 37, 36, "Forgés pour le roi Pellinore, le père de Lamorak."),
        new DefObjet("Ceinture des Pucelles", 6, 3, 1, J.RVB(0.85f, 0.75f, 0.8f), J.RVB(0.9f, 0.72f, 0.24f), 79, 38, 36, "Tissée par les demoiselles délivrées, en une nuit, pour leur libérateur."),
        new DefObjet("Bottes du péage", 9, 3, 2, J.RVB(0.35f, 0.25f, 0.17f), J.RVB(0.62f, 0.5f, 0.2f), 87, 39, 37, "Les sept frères faisaient payer le passage. Ces bottes, au moins, ne paieront plus."),
        new DefObjet("Épaulières de Lamorak", 1, 4, 3, J.RVB(0.74f, 0.76f, 0.8f), J.RVB(0.15f, 0.3f, 0.55f), 117, 40, 38, "Lamorak les portait le jour où il a désarçonné trente chevaliers au tournoi. Il le raconte souvent."),
        new DefObjet("Pourpoint du rivage", 3, 3, 1, J.RVB(0.85f, 0.82f, 0.75f), J.RVB(0.3f, 0.42f, 0.6f), 120, 36, 35, "Du lin épais, raidi par le sel de la mer morte."),
        new DefObjet("Capuchon des trois fuseaux", 0, 3, 1, J.RVB(0.92f, 0.92f, 0.88f), J.RVB(0.25f, 0.6f, 0.3f), 105, 38, 35, "Brodé d'un fil blanc, d'un fil vert et d'un fil rouge."),
        new DefObjet("Ceinture tressée d'or", 6, 4, 1, J.RVB(0.92f, 0.76f, 0.3f), J.RVB(0.75f, 0.55f, 0.25f), 83, 39, 38, "Dindrane l'a tressée avec ce qui restait de la soie d'or, et une mèche de ses cheveux."),
        new DefObjet("Brassards de Nascien", 5, 3, 2, J.RVB(0.36f, 0.33f, 0.3f), J.RVB(0.86f, 0.84f, 0.78f), 82, 40, 38, "Nascien les portait quand il était chevalier, avant de prendre la bure."),
        new DefObjet("Croix de Nascien", 2, 4, 3, J.RVB(0.86f, 0.87f, 0.9f), J.RVB(0.72f, 0.08f, 0.08f), 0, 43, 41, "Une petite croix d'argent, usée par les doigts qui l'ont tenue en priant."),
        new DefObjet("Chausses du pèlerin de la Chapelle", 8, 3, 1, J.RVB(0.45f, 0.4f, 0.34f), J.RVB(0.86f, 0.84f, 0.78f), 125, 41, 39, "Ceux qui passent la nuit dans la Chapelle Périlleuse en ressortent avec des cheveux blancs. Les chausses, elles, tiennent bon."),
        new DefObjet("Gants de l'absolution", 4, 4, 1, J.RVB(0.92f, 0.9f, 0.86f), J.RVB(0.9f, 0.72f, 0.24f), 99, 43, 42, "Blancs, et ils le restent, quoi que l'on touche."),
        new DefObjet("Broigne de Corbenic", 3, 3, 3, J.RVB(0.6f, 0.62f, 0.66f), J.RVB(0.18f, 0.3f, 0.42f), 136, 42, 39, "Les écailles de fer en sont cousues comme celles d'un poisson."),
        new DefObjet("Anneau du Roi Pêcheur", 7, 4, 3, J.RVB(0.9f, 0.72f, 0.24f), J.RVB(0.18f, 0.3f, 0.42f), 0, 43, 42, "Un poisson d'or qui se mord la queue. Le roi Pellès l'a porté pendant toutes les années de sa blessure."),
        new DefObjet("Heaume de Corbenic", 0, 4, 3, J.RVB(0.78f, 0.8f, 0.84f), J.RVB(0.5f, 0.1f, 0.14f), 128, 44, 42, "Le cimier est une colombe aux ailes ouvertes."),
        new DefObjet("Solerets de la Terre Gaste", 9, 4, 3, J.RVB(0.45f, 0.42f, 0.4f), J.RVB(0.5f, 0.1f, 0.14f), 105, 46, 44, "Ils ont marché dans la cendre de la Terre Gaste sans jamais s'user."),
        new DefObjet("Bracelets brodés de Corbenic", 5, 4, 1, J.RVB(0.62f, 0.16f, 0.3f), J.RVB(0.92f, 0.86f, 0.7f), 91, 43, 41, "Élaine brode depuis des années, à la fenêtre de sa tour, en attendant que la terre reverdisse."),
        new DefObjet("Spallières de la Terre Déserte", 1, 4, 3, J.RVB(0.4f, 0.36f, 0.32f), J.RVB(0.55f, 0.45f, 0.3f), 128, 44, 43, "Prises à un capitaine de Claudas. Élaine a fait limer l'arbre arraché qui y était gravé."),
        new DefObjet("Jambières de Benoïc", 8, 4, 3, J.RVB(0.8f, 0.82f, 0.86f), J.RVB(0.62f, 0.07f, 0.05f), 142, 46, 43, "Lancelot les a laissées à Corbenic il y a vingt ans, et il ne les a jamais réclamées."),
        new DefObjet("Colombe de Corbenic", 2, 4, 3, J.RVB(0.95f, 0.95f, 0.92f), J.RVB(0.9f, 0.72f, 0.24f), 0, 46, 45, "Une colombe d'argent qui porte un encensoir d'or. Elle volait devant le Graal."),
        new DefObjet("Pèlerine de Faim-Grise", 1, 3, 4, J.RVB(0.55f, 0.55f, 0.56f), J.RVB(0.3f, 0.26f, 0.22f), 105, 37, 35, "Le poil en est gris et rêche, comme la cendre de la Gaste."),
        new DefObjet("Ceinturon de Brise-Chêne", 6, 3, 4, J.RVB(0.3f, 0.2f, 0.13f), J.RVB(0.45f, 0.42f, 0.4f), 79, 39, 37, "Du cuir d'ours, et une boucle faite d'un nœud de chêne pétrifié."),
        new DefObjet("Haubert de Sire Hernox", 3, 4, 3, J.RVB(0.3f, 0.3f, 0.34f), J.RVB(0.62f, 0.07f, 0.05f), 138, 40, 38, "Sept anneaux rouges sont cousus sur la poitrine, un pour chaque frère."),
        new DefObjet("Anneau de l'Abbé noir", 7, 4, 3, J.RVB(0.2f, 0.2f, 0.22f), J.RVB(0.55f, 0.2f, 0.75f), 0, 43, 42, "Un anneau d'abbé, en fer noir. La pierre violette a remplacé l'améthyste."),
        new DefObjet("Chasuble noire", 3, 4, 1, J.RVB(0.12f, 0.11f, 0.12f), J.RVB(0.55f, 0.2f, 0.75f), 146, 44, 41),
        new DefObjet("Cuissards du Gardien de la Lance", 8, 4, 3, J.RVB(0.55f, 0.55f, 0.52f), J.RVB(0.55f, 0.2f, 0.75f), 138, 44, 43, "Lourds comme des pierres tombales, mais ils ne pèsent plus rien quand on court."),
        new DefObjet("Heaume couronné de Claudas", 0, 4, 3, J.RVB(0.35f, 0.33f, 0.32f), J.RVB(0.86f, 0.68f, 0.22f), 134, 46, 44, "Une couronne de fer soudée au heaume. Claudas ne l'ôtait jamais, même pour dormir."),
        new DefObjet("Gantelets de la Terre Déserte", 4, 4, 3, J.RVB(0.35f, 0.33f, 0.32f), J.RVB(0.55f, 0.45f, 0.3f), 107, 47, 45),
        new DefObjet("Bottes de cendre", 9, 3, 2, J.RVB(0.4f, 0.38f, 0.36f), J.RVB(0.25f, 0.22f, 0.2f), 84, 37, 35, "Le cuir a pris la couleur de la Terre Gaste."),
        new DefObjet("Mantel de la Terre Gaste", 1, 3, 1, J.RVB(0.5f, 0.46f, 0.4f), J.RVB(0.3f, 0.26f, 0.22f), 112, 40, 39),
        new DefObjet("Brassards de la Forêt Périlleuse", 5, 3, 2, J.RVB(0.3f, 0.24f, 0.18f), J.RVB(0.45f, 0.42f, 0.4f), 74, 37, 34, "Taillés dans l'écorce d'un chêne mort, durcie au feu."),
        new DefObjet("Ceinture du pèlerin du Graal", 6, 3, 2, J.RVB(0.45f, 0.34f, 0.22f), J.RVB(0.9f, 0.84f, 0.72f), 87, 42, 41, "Une coquille y pend encore."),
        new DefObjet("Anneau de la mer morte", 7, 4, 3, J.RVB(0.55f, 0.6f, 0.58f), J.RVB(0.3f, 0.55f, 0.5f), 0, 44, 42, "Trouvé au doigt d'un noyé. Il est froid, et il sent le sel."),
        new DefObjet("Arc turquois de Palamède", 26, 4, 2, J.RVB(0.75f, 0.62f, 0.3f), J.RVB(0.15f, 0.15f, 0.17f), 0, 19, 26, "Un arc de corne à la mode d'Orient. Palamède l'a tendu pour la dernière fois contre l'ost de Claudas.", 78, 14, 1),
        new DefObjet("L'Épée brisée ressoudée", 26, 4, 3, J.RVB(0.86f, 0.87f, 0.9f), J.RVB(0.72f, 0.08f, 0.08f), 0, 26, 19, "Elle s'était brisée sur le coup douloureux. Galaad en a rejoint les deux moitiés, et on ne voit plus la cassure.", 78, 17, 2),
        new DefObjet("Bâton de Nascien", 26, 4, 2, J.RVB(0.42f, 0.32f, 0.22f), J.RVB(0.86f, 0.87f, 0.9f), 0, 23, 23, "Un bâton d'aubépine coupé sous le Tor. L'ermite dit qu'il fleurira le jour où la terre reverdira.", 78, 23, 3),
        new DefObjet("Page de psautier détrempée", 10, 1, 0, J.RVB(0.86f, 0.82f, 0.7f), J.RVB(0.6f, 0.12f, 0.1f), 0, 0, 0, "L'encre a coulé, mais on lit encore une lettrine rouge. Elle vient du psautier de Gildas le pèlerin."),
        new DefObjet("Reliquaire de Gildas", 10, 2, 0, J.RVB(0.66f, 0.66f, 0.62f), J.RVB(0.9f, 0.85f, 0.6f), 0, 0, 0, "Un petit reliquaire d'étain, gravé d'une barque. Il renferme une dent de saint Brendan."),
        new DefObjet("Sangsue noire des ruines", 10, 1, 0, J.RVB(0.12f, 0.12f, 0.1f), J.RVB(0.5f, 0.72f, 0.62f), 0, 0, 0, "Grasse et luisante. Enora la guérisseuse s'en sert pour tirer le mauvais sang."),
        new DefObjet("Lichen du Tor", 10, 1, 0, J.RVB(0.78f, 0.82f, 0.66f), J.RVB(0.68f, 0.7f, 0.74f), 0, 0, 0, "Un lichen pâle, gratté sur le dos d'un gardien de pierre. Il sent la pierre chaude et le miel."),
        new DefObjet("Écu de la garde d'Uther", 10, 1, 0, J.RVB(0.6f, 0.1f, 0.08f), J.RVB(0.58f, 0.44f, 0.78f), 0, 0, 0, "Un vieil écu au dragon d'or, repeint d'une lune violette par les chevaliers de Morgane."),
        new DefObjet("Voile des dames du lac", 10, 2, 0, J.RVB(0.94f, 0.95f, 0.98f), J.RVB(0.5f, 0.7f, 0.9f), 0, 0, 0, "Un voile blanc, léger comme la brume. Les dames d'Avalon le portent pour danser sur l'eau."),
        new DefObjet("Miroir d'argent de Viviane", 10, 3, 0, J.RVB(0.86f, 0.88f, 0.92f), J.RVB(0.3f, 0.75f, 1f), 0, 0, 0, "Grand comme la main. Quand la buée s'en va, on y voit le lac de Brocéliande."),
        new DefObjet("Chausses de l'hospice", 9, 3, 2, J.RVB(0.4f, 0.32f, 0.22f), J.RVB(0.85f, 0.85f, 0.8f), 26, 9, 8, "Données à l'hospice de Saint-Michel, au bord de la mer. Elles ne s'usent pas."),
        new DefObjet("Gants du scriptorium", 4, 3, 1, J.RVB(0.32f, 0.3f, 0.36f), J.RVB(0.6f, 0.12f, 0.1f), 24, 10, 9, "Pour recopier les psaumes, l'hiver, quand l'encre gèle."),
        new DefObjet("Coquille d'argent du pèlerin", 2, 3, 3, J.RVB(0.86f, 0.87f, 0.9f), J.RVB(0.85f, 0.68f, 0.25f), 0, 11, 10, "Le signe des pèlerins. Les hospices ouvrent leur porte à qui la porte."),
        new DefObjet("Brassards de la guérisseuse", 5, 3, 1, J.RVB(0.3f, 0.45f, 0.42f), J.RVB(0.55f, 0.5f, 0.4f), 24, 10, 9, "Les fils sont trempés dans la sauge : les mauvaises fièvres ne s'y accrochent pas."),
        new DefObjet("Jambières en cuir d'anguille", 8, 3, 2, J.RVB(0.26f, 0.3f, 0.26f), J.RVB(0.72f, 0.5f, 0.3f), 40, 11, 10, "Enora les avait cousues pour Yann, son pêcheur. Elles ne prennent pas l'eau."),
        new DefObjet("Pierre de lune de Lac-Brume", 7, 4, 3, J.RVB(0.75f, 0.76f, 0.8f), J.RVB(0.8f, 0.85f, 0.95f), 0, 13, 12, "La mère d'Enora disait qu'elle garde la tête claire, même dans la brume."),
        new DefObjet("Ceinturon du sergent d'Uther", 6, 3, 2, J.RVB(0.34f, 0.24f, 0.16f), J.RVB(0.85f, 0.68f, 0.25f), 22, 10, 9, "La boucle porte le dragon des Pendragon. Frotte-la : elle brille encore."),
        new DefObjet("Mantelet de l'œil perdu", 1, 4, 4, J.RVB(0.68f, 0.72f, 0.78f), J.RVB(0.4f, 0.38f, 0.3f), 44, 13, 12, "Béranger s'était juré de ne le porter que le jour où Brumegueule serait mort."),
        new DefObjet("Heaume de l'escorte d'Uther", 0, 4, 3, J.RVB(0.7f, 0.72f, 0.76f), J.RVB(0.6f, 0.1f, 0.08f), 48, 14, 12, "Gardé quarante ans au bord du marais, sans jamais être porté."),
        new DefObjet("Gantelets de la chaussée", 4, 4, 3, J.RVB(0.78f, 0.8f, 0.86f), J.RVB(0.22f, 0.35f, 0.6f), 40, 14, 13, "Forgés en Avalon, avant Morgane, pour les gardiens de la chaussée."),
        new DefObjet("Ceinture de joncs d'argent", 6, 4, 1, J.RVB(0.55f, 0.62f, 0.4f), J.RVB(0.86f, 0.87f, 0.9f), 34, 15, 13, "Tressée de joncs du lac et de fils d'argent. Elle ne se dénoue jamais d'elle-même."),
        new DefObjet("Cuirasse tirée du lac", 3, 4, 3, J.RVB(0.6f, 0.68f, 0.72f), J.RVB(0.3f, 0.55f, 0.5f), 62, 16, 14, "Elle dormait au fond du lac depuis le temps d'Uther. Pas une tache de rouille."),
        new DefObjet("Pendentif des neuf sœurs", 2, 4, 3, J.RVB(0.92f, 0.76f, 0.28f), J.RVB(0.22f, 0.35f, 0.6f), 0, 17, 16, "Neuf pommes d'or, une pour chacune des dames d'Avalon, même celles qui sont parties."),
        new DefObjet("Sonnaille de bronze", 10, 1, 0, J.RVB(0.72f, 0.52f, 0.3f), J.RVB(0.4f, 0.3f, 0.2f), 0, 0, 0, "Pleine de boue. Elle tinte encore quand on la secoue : chaque brebis de Thibaut a la sienne."),
        new DefObjet("Toison de Gué-Fleuri", 10, 1, 0, J.RVB(0.9f, 0.86f, 0.76f), J.RVB(0.6f, 0.5f, 0.35f), 0, 0, 0, "Une belle laine blanche, volée sur les claies du hameau. Elle sent le gobelin."),
        new DefObjet("Collier de ronce violette", 10, 1, 0, J.RVB(0.35f, 0.22f, 0.3f), J.RVB(0.62f, 0.4f, 0.85f), 0, 0, 0, "Tressé par les fileuses de Morgane. Les épines luisent faiblement dans le noir."),
        new DefObjet("Ruban d'offrande", 10, 1, 0, J.RVB(0.85f, 0.55f, 0.65f), J.RVB(0.95f, 0.9f, 0.7f), 0, 0, 0, "Un ruban de couleur, noué jadis à une branche près de la Pierre aux Fées, pour remercier les fées."),
        new DefObjet("Cœur de la Pierre aux Fées", 10, 3, 0, J.RVB(0.3f, 0.55f, 0.9f), J.RVB(0.85f, 0.95f, 1f), 0, 0, 0, "Une pierre ronde, bleue comme l'eau du lac. Merlin l'avait posée sous la table du dolmen. Elle bat comme un cœur."),
        new DefObjet("Chaperon du berger", 0, 2, 1, J.RVB(0.55f, 0.5f, 0.38f), J.RVB(0.3f, 0.36f, 0.22f), 6, 1, 1, "En bonne laine de Gué-Fleuri. La pluie glisse dessus."),
        new DefObjet("Mantelet du vieux bélier", 1, 2, 4, J.RVB(0.88f, 0.84f, 0.74f), J.RVB(0.45f, 0.32f, 0.2f), 8, 2, 1, "Taillé dans la toison du plus vieux bélier du hameau."),
        new DefObjet("Brassards en cuir de mouton", 5, 2, 2, J.RVB(0.5f, 0.38f, 0.26f), J.RVB(0.9f, 0.86f, 0.76f), 7, 2, 2, "Tannés au gué. On ne sent même pas qu'on les porte."),
        new DefObjet("Gants du tondeur", 4, 3, 2, J.RVB(0.42f, 0.3f, 0.2f), J.RVB(0.75f, 0.6f, 0.3f), 9, 3, 3, "Les meilleurs du pays : on ne s'y coupe jamais."),
        new DefObjet("Anneau d'églantier", 7, 3, 3, J.RVB(0.75f, 0.76f, 0.8f), J.RVB(0.85f, 0.55f, 0.65f), 0, 3, 3, "Une ronce d'églantier en fleur. Elle ne blesse que ceux qui te veulent du mal."),
        new DefObjet("Bottes de mousse", 9, 3, 2, J.RVB(0.36f, 0.42f, 0.24f), J.RVB(0.6f, 0.45f, 0.3f), 13, 4, 4, "Cousues de mousse et de cuir de daim : même les loups ne t'entendent pas venir."),
        new DefObjet("Ceinture des vœux", 6, 3, 1, J.RVB(0.85f, 0.55f, 0.65f), J.RVB(0.45f, 0.62f, 0.3f), 12, 4, 5, "Tressée de rubans usés par le vent. Elle porte les vœux de beaucoup de gens."),
        new DefObjet("Jambières de la Saint-Jean", 8, 3, 2, J.RVB(0.4f, 0.32f, 0.2f), J.RVB(0.5f, 0.75f, 0.4f), 20, 5, 5, "Faites pour danser. Le cuir a été trempé dans la rosée de la Saint-Jean."),
        new DefObjet("Cotte des fées de Brocéliande", 3, 3, 1, J.RVB(0.45f, 0.62f, 0.3f), J.RVB(0.3f, 0.55f, 0.9f), 25, 7, 8, "Chaque fée de Brocéliande y a mis un fil. La forêt reconnaît celui qui la porte."),
        new DefObjet("Spallières de la Pierre aux Fées", 1, 3, 3, J.RVB(0.66f, 0.68f, 0.72f), J.RVB(0.3f, 0.55f, 0.9f), 14, 4, 4, "Une rune bleue de Merlin y est gravée, pareille à celles de la Pierre."),
        new DefObjet("Quartier de sanglier", 10, 1, 0, J.RVB(0.6f, 0.25f, 0.22f), J.RVB(0.9f, 0.85f, 0.78f), 0, 0, 0, "Gras et lourd. Les sangliers de la lande ont mangé dans les champs que personne n'a moissonnés."),
        new DefObjet("Sacoche du messager royal", 10, 2, 0, J.RVB(0.4f, 0.27f, 0.15f), J.RVB(0.55f, 0.08f, 0.07f), 0, 0, 0, "Du cuir épais, déchiré par des crocs. Le sceau au dragon d'or n'est pas brisé."),
        new DefObjet("Fausse lettre de Mordred", 10, 1, 0, J.RVB(0.86f, 0.8f, 0.66f), J.RVB(0.12f, 0.12f, 0.14f), 0, 0, 0, "« Arthur, roi de Logres, est mort en Benoïc. » Le dragon du sceau n'a que trois griffes."),
        new DefObjet("Reliquaire de Cantorbéry", 10, 2, 0, J.RVB(0.88f, 0.7f, 0.22f), J.RVB(0.6f, 0.15f, 0.2f), 0, 0, 0, "Un petit coffret d'or cabossé. On a arraché les pierres, mais pas toujours les reliques."),
        new DefObjet("Besant de Mordred", 10, 1, 0, J.RVB(0.88f, 0.7f, 0.22f), J.RVB(0.12f, 0.12f, 0.14f), 0, 0, 0, "Une pièce d'or frappée au visage de Mordred, couronné. Il ressemble au roi."),
        new DefObjet("Écu brisé de la Table Ronde", 10, 1, 0, J.RVB(0.3f, 0.45f, 0.35f), J.RVB(0.82f, 0.84f, 0.88f), 0, 0, 0, "Fendu, couvert de sel. On devine encore les armes d'un chevalier de la Table Ronde."),
        new DefObjet("Lettre de Gauvain à Lancelot", 10, 2, 0, J.RVB(0.88f, 0.84f, 0.72f), J.RVB(0.45f, 0.12f, 0.45f), 0, 0, 0, "Scellée de cire pourpre. L'écriture tremble à la fin, mais elle ne s'arrête pas."),
        new DefObjet("Sac de blé de l'ost", 10, 1, 0, J.RVB(0.72f, 0.62f, 0.42f), J.RVB(0.88f, 0.76f, 0.4f), 0, 0, 0, "Du blé pris dans les greniers de Kent, pour nourrir l'ost du siège."),
        new DefObjet("Bannière de Mordred", 10, 1, 0, J.RVB(0.12f, 0.12f, 0.14f), J.RVB(0.82f, 0.84f, 0.88f), 0, 0, 0, "Un dragon noir, couronné d'argent : les armes que Mordred s'est données."),
        new DefObjet("Sceau de la régence", 10, 2, 0, J.RVB(0.88f, 0.7f, 0.22f), J.RVB(0.55f, 0.08f, 0.07f), 0, 0, 0, "Le sceau que le roi avait confié à Mordred pour gouverner en son nom."),
        new DefObjet("Brassards au dragon d'or", 5, 3, 3, J.RVB(0.82f, 0.84f, 0.88f), J.RVB(0.88f, 0.7f, 0.22f), 72, 39, 37, "Ils portent le dragon d'or du roi, comme la bannière qui flotte sur sa tente."),
        new DefObjet("Bottes de Cornouailles", 9, 3, 2, J.RVB(0.3f, 0.22f, 0.15f), J.RVB(0.12f, 0.12f, 0.14f), 88, 40, 38, "Elles ont déjà marché sur trois rivages."),
        new DefObjet("Anneau de Cadoc", 7, 3, 3, J.RVB(0.82f, 0.84f, 0.88f), J.RVB(0.55f, 0.08f, 0.07f), 0, 41, 39, "Il était au doigt du messager du roi. Il avait seize ans."),
        new DefObjet("Tabard de Cornouailles", 3, 3, 1, J.RVB(0.12f, 0.12f, 0.14f), J.RVB(0.88f, 0.7f, 0.22f), 140, 42, 40, "Le duc Cador le portait contre les Romains, aux côtés du roi."),
        new DefObjet("Ceinture du pèlerin de Cantorbéry", 6, 3, 1, J.RVB(0.9f, 0.88f, 0.82f), J.RVB(0.6f, 0.5f, 0.3f), 84, 42, 40, "Les frères de l'abbaye la tissent pour les pèlerins."),
        new DefObjet("Croix des premiers moines", 2, 3, 3, J.RVB(0.88f, 0.7f, 0.22f), J.RVB(0.9f, 0.88f, 0.82f), 0, 44, 42, "Elle a traversé la mer avec ceux qui ont bâti l'abbaye."),
        new DefObjet("Gants de l'archevêque", 4, 4, 2, J.RVB(0.9f, 0.88f, 0.82f), J.RVB(0.88f, 0.7f, 0.22f), 98, 44, 42, "Dubrice les portait quand il chevauchait aux côtés du roi Uther."),
        new DefObjet("Jambières du chemin de Jérusalem", 8, 3, 2, J.RVB(0.45f, 0.36f, 0.25f), J.RVB(0.9f, 0.88f, 0.82f), 138, 43, 41, "Un pèlerin de Rome les a échangées contre son pain."),
        new DefObjet("Brassards de cuir saxons", 5, 3, 2, J.RVB(0.42f, 0.3f, 0.18f), J.RVB(0.5f, 0.45f, 0.38f), 80, 43, 41, "Du cuir de bœuf bouilli. C'est le père de Wulfstan qui les a faits."),
        new DefObjet("Épaulières du chevalier de Kent", 1, 3, 3, J.RVB(0.55f, 0.55f, 0.56f), J.RVB(0.3f, 0.26f, 0.22f), 128, 45, 43, "Trouvées dans les cendres d'une grange. Elles sentent encore la fumée."),
        new DefObjet("Torque d'or de Wulfstan", 2, 4, 3, J.RVB(0.88f, 0.7f, 0.22f), J.RVB(0.38f, 0.4f, 0.25f), 0, 48, 46, "Les Saxons le donnent à ceux qui se sont bien battus."),
        new DefObjet("Gantelets de Gaunes", 4, 3, 3, J.RVB(0.82f, 0.84f, 0.88f), J.RVB(0.15f, 0.3f, 0.6f), 98, 45, 43, "Lancelot en porte de pareils, de l'autre côté de la mer."),
        new DefObjet("Ceinture de la grève", 6, 3, 2, J.RVB(0.35f, 0.3f, 0.22f), J.RVB(0.55f, 0.62f, 0.6f), 90, 45, 43, "Trouvée sur la grève, sous un écu sans nom."),
        new DefObjet("Heaume de Bliobéris", 0, 4, 3, J.RVB(0.82f, 0.84f, 0.88f), J.RVB(0.15f, 0.3f, 0.6f), 136, 47, 45, "Bliobéris le portait à ses premières armes, avec Lancelot et Bohort."),
        new DefObjet("Anneau de Gauvain", 7, 4, 3, J.RVB(0.88f, 0.7f, 0.22f), J.RVB(0.45f, 0.12f, 0.45f), 0, 48, 46, "Sa force croissait jusqu'à midi. Il est mort à midi."),
        new DefObjet("Bottes du rempart", 9, 3, 2, J.RVB(0.3f, 0.28f, 0.26f), J.RVB(0.2f, 0.25f, 0.55f), 104, 48, 46, "Un chevalier de la garde de la reine les portait, le premier jour du siège."),
        new DefObjet("Mantel de la Tour Blanche", 1, 4, 1, J.RVB(0.92f, 0.9f, 0.86f), J.RVB(0.2f, 0.25f, 0.55f), 140, 49, 47, "La reine l'a brodé pendant le siège, entre deux prières."),
        new DefObjet("Brassards de la garde de la reine", 5, 4, 3, J.RVB(0.82f, 0.84f, 0.88f), J.RVB(0.88f, 0.7f, 0.22f), 94, 50, 48, "Au dragon d'or. Il n'en reste plus beaucoup pour les porter."),
        new DefObjet("Haubert de la Tour Blanche", 3, 4, 3, J.RVB(0.9f, 0.9f, 0.88f), J.RVB(0.12f, 0.12f, 0.14f), 175, 52, 50, "Arrant le gardait pour Mordred, pour le jour où il entrerait en roi dans la Tour Blanche."),
        new DefObjet("Ceinturon du bouteiller", 6, 4, 2, J.RVB(0.5f, 0.1f, 0.2f), J.RVB(0.88f, 0.7f, 0.22f), 105, 52, 50, "On y pend la clé du cellier du roi."),
        new DefObjet("Gants de Lucan", 4, 4, 2, J.RVB(0.5f, 0.1f, 0.2f), J.RVB(0.75f, 0.6f, 0.3f), 117, 53, 51, "Faits pour tenir une coupe sans trembler."),
        new DefObjet("Jambières de l'armurerie de Camelot", 8, 4, 3, J.RVB(0.82f, 0.84f, 0.88f), J.RVB(0.55f, 0.08f, 0.07f), 171, 53, 51, "Mordred les avait emportées de Camelot. On les a reprises à Barham."),
        new DefObjet("Solerets de Benoïc", 9, 4, 3, J.RVB(0.82f, 0.84f, 0.88f), J.RVB(0.55f, 0.08f, 0.07f), 117, 53, 51, "Ils ont fait le siège d'une ville où était le meilleur ami du roi."),
        new DefObjet("Heaume du mont Badon", 0, 4, 3, J.RVB(0.88f, 0.7f, 0.22f), J.RVB(0.55f, 0.08f, 0.07f), 153, 53, 51, "Le heaume au dragon d'or que le roi portait à Badon."),
        new DefObjet("Fermail au dragon d'or", 2, 4, 3, J.RVB(0.88f, 0.7f, 0.22f), J.RVB(0.55f, 0.08f, 0.07f), 0, 56, 54, "« Que quelqu'un se souvienne de nous. »"),
        new DefObjet("Pelisse de Gueule-Blanche", 1, 3, 4, J.RVB(0.95f, 0.94f, 0.9f), J.RVB(0.55f, 0.55f, 0.56f), 123, 43, 41, "Le poil en est blanc comme la craie des falaises."),
        new DefObjet("Casque à groin de Cynric", 0, 4, 3, J.RVB(0.5f, 0.48f, 0.45f), J.RVB(0.88f, 0.7f, 0.22f), 136, 47, 45, "Un casque saxon à cimier de sanglier, cerclé d'or."),
        new DefObjet("Anneau-monnaie de Cynric", 7, 4, 3, J.RVB(0.88f, 0.7f, 0.22f), J.RVB(0.5f, 0.48f, 0.45f), 0, 48, 46, "Un anneau d'or épais, qu'on coupe en morceaux pour payer ses guerriers."),
        new DefObjet("Haubert du Noyé", 3, 4, 3, J.RVB(0.45f, 0.52f, 0.5f), J.RVB(0.25f, 0.4f, 0.3f), 160, 47, 45, "Il a passé des semaines au fond de la mer. Il n'a pas rouillé."),
        new DefObjet("Gantelets aux armes noires", 4, 4, 3, J.RVB(0.12f, 0.12f, 0.14f), J.RVB(0.3f, 0.3f, 0.32f), 110, 50, 48),
        new DefObjet("Cuissards du Félon", 8, 4, 3, J.RVB(0.3f, 0.3f, 0.34f), J.RVB(0.12f, 0.12f, 0.14f), 166, 52, 50, "Arrant les portait chaque matin sous les fenêtres de la reine."),
        new DefObjet("Ceinture du capitaine du siège", 6, 4, 2, J.RVB(0.12f, 0.12f, 0.14f), J.RVB(0.82f, 0.84f, 0.88f), 105, 52, 50),
        new DefObjet("Spallières de Melehan", 1, 4, 3, J.RVB(0.12f, 0.12f, 0.14f), J.RVB(0.82f, 0.84f, 0.88f), 157, 55, 53, "Au dragon noir couronné. Elles sont trop grandes : elles étaient faites pour son père."),
        new DefObjet("Anneau de Mordred", 7, 4, 3, J.RVB(0.82f, 0.84f, 0.88f), J.RVB(0.12f, 0.12f, 0.14f), 0, 56, 54, "Mordred l'a donné à son fils le jour où il l'a laissé derrière lui."),
        new DefObjet("Bottes de craie", 9, 3, 2, J.RVB(0.88f, 0.88f, 0.84f), J.RVB(0.4f, 0.36f, 0.3f), 98, 45, 43, "Blanchies par la poussière des falaises."),
        new DefObjet("Brassards de la lande de Kent", 5, 3, 2, J.RVB(0.4f, 0.36f, 0.24f), J.RVB(0.3f, 0.26f, 0.2f), 80, 43, 41),
        new DefObjet("Ancre d'argent de la flotte", 2, 4, 3, J.RVB(0.82f, 0.84f, 0.88f), J.RVB(0.15f, 0.3f, 0.6f), 0, 51, 49, "Les marins de la flotte du roi la portent au cou pour retrouver le rivage."),
        new DefObjet("Arc de frêne de Cornouailles", 26, 4, 2, J.RVB(0.6f, 0.48f, 0.3f), J.RVB(0.88f, 0.7f, 0.22f), 0, 22, 30, "L'arc de Sire Constantin. Il a été taillé dans un frêne qui pousse au bout du monde, face à la mer.", 90, 14, 1),
        new DefObjet("Galatine, l'épée de Gauvain", 26, 4, 3, J.RVB(0.82f, 0.84f, 0.88f), J.RVB(0.88f, 0.7f, 0.22f), 0, 30, 22, "Gauvain l'a laissée à Bliobéris en mourant, pour celui qui défendrait le roi à sa place.", 90, 17, 2),
        new DefObjet("Crosse de Dubrice", 26, 4, 2, J.RVB(0.9f, 0.88f, 0.82f), J.RVB(0.88f, 0.7f, 0.22f), 0, 26, 26, "La crosse de frêne que l'archevêque portait le jour où il a sacré le roi Arthur.", 90, 23, 3),
        new DefObjet("Deuxième feuillet de Merlin", 10, 2, 0, J.RVB(0.86f, 0.8f, 0.64f), J.RVB(0.85f, 0.75f, 0.3f), 0, 0, 0, "Un parchemin roulé qui sent la terre des tombes. Le sceau porte une petite étoile."),
        new DefObjet("Troisième feuillet de Merlin", 10, 2, 0, J.RVB(0.86f, 0.8f, 0.64f), J.RVB(0.45f, 0.2f, 0.6f), 0, 0, 0, "Plié en quatre et cousu dans une doublure. Une goutte de cire violette couvre l'étoile de Merlin."),
        new DefObjet("Quatrième feuillet de Merlin", 10, 2, 0, J.RVB(0.86f, 0.8f, 0.64f), J.RVB(0.62f, 0.64f, 0.7f), 0, 0, 0, "Il était roulé dans la poitrine d'un gardien de pierre. Il est encore tiède."),
        new DefObjet("Cinquième feuillet de Merlin", 10, 2, 0, J.RVB(0.86f, 0.8f, 0.64f), J.RVB(0.12f, 0.12f, 0.14f), 0, 0, 0, "Quatre reines l'ont tenu entre leurs mains, et aucune n'a osé briser le sceau."),
        new DefObjet("Sixième feuillet de Merlin", 10, 2, 0, J.RVB(0.9f, 0.86f, 0.72f), J.RVB(0.88f, 0.7f, 0.22f), 0, 0, 0, "L'écriture est fine et droite, comme celle d'un homme qui écrit à genoux."),
        new DefObjet("Septième feuillet de Merlin", 10, 2, 0, J.RVB(0.8f, 0.74f, 0.6f), J.RVB(0.55f, 0.08f, 0.07f), 0, 0, 0, "Taché, froissé, lu bien des fois. Quelqu'un a pleuré dessus."),
        new DefObjet("Page du livre de Blaise", 10, 1, 0, J.RVB(0.86f, 0.8f, 0.64f), J.RVB(0.2f, 0.16f, 0.12f), 0, 0, 0, "Arrachée d'un gros livre. Une écriture serrée, que personne ne sait lire."),
        new DefObjet("Bâton de coudrier de Blaise", 10, 2, 0, J.RVB(0.5f, 0.38f, 0.24f), J.RVB(0.3f, 0.22f, 0.15f), 0, 0, 0, "Tout tordu. Merlin l'a taillé quand il avait sept ans, avec un couteau volé."),
        new DefObjet("Chandelle de cire", 10, 1, 0, J.RVB(0.92f, 0.84f, 0.55f), J.RVB(0.95f, 0.6f, 0.2f), 0, 0, 0, "Une chandelle de cire d'abeille, prise dans une église de la côte. Elle sent le miel."),
        new DefObjet("Mantelet de la lande", 1, 4, 1, J.RVB(0.36f, 0.27f, 0.18f), J.RVB(0.85f, 0.75f, 0.3f), 40, 12, 11, "Blaise l'a cousu pour écrire dehors, sous la pluie. Les coutures vont de travers, mais la laine est bonne."),
        new DefObjet("Anneau de Viviane", 7, 4, 3, J.RVB(0.82f, 0.84f, 0.88f), J.RVB(0.16f, 0.38f, 0.9f), 0, 17, 15, "Merlin l'avait fait pour la Dame du Lac. Une goutte d'eau y tremble, qui ne sèche jamais."),
        new DefObjet("Cuissards à l'étoile", 8, 4, 3, J.RVB(0.62f, 0.64f, 0.7f), J.RVB(0.85f, 0.75f, 0.3f), 74, 23, 21, "Trouvés au pied du Pont de l'Épée. La petite étoile de Merlin est gravée sur la genouillère."),
        new DefObjet("Torque des quatre reines", 2, 4, 3, J.RVB(0.88f, 0.7f, 0.22f), J.RVB(0.12f, 0.12f, 0.14f), 0, 34, 32, "Quatre perles noires sur un fil d'or. Elles ne reflètent rien."),
        new DefObjet("Bottes du chemin de Corbenic", 9, 4, 2, J.RVB(0.45f, 0.34f, 0.22f), J.RVB(0.9f, 0.88f, 0.82f), 125, 46, 44, "Faites à Caerleon, usées en Terre Gaste. Elles ont encore de la route dans les semelles."),
        new DefObjet("Gants de l'écritoire", 4, 3, 2, J.RVB(0.4f, 0.3f, 0.2f), J.RVB(0.1f, 0.1f, 0.16f), 20, 7, 8, "Tachés d'encre jusqu'au poignet. Merlin y a appris à écrire son nom, à l'envers."),
        new DefObjet("Ceinture de jonc de Lac-Brume", 6, 3, 1, J.RVB(0.55f, 0.6f, 0.4f), J.RVB(0.4f, 0.36f, 0.25f), 44, 13, 12, "Tressée par Brun le pêcheur. Elle ne pourrit jamais dans l'eau."),
        new DefObjet("Capuchon du liseur de tombes", 0, 3, 1, J.RVB(0.3f, 0.28f, 0.26f), J.RVB(0.78f, 0.72f, 0.62f), 48, 19, 17, "Il garde la tête au chaud quand on repense, la nuit, à ce qu'on a lu."),
        new DefObjet("Brassards de coudrier", 5, 4, 2, J.RVB(0.5f, 0.38f, 0.24f), J.RVB(0.35f, 0.45f, 0.25f), 92, 32, 30, "Tressés de coudrier et de cuir, comme le bâton de Blaise. Ils plient, mais ils ne cassent pas."),
        new DefObjet("Haubert des derniers fidèles", 3, 4, 3, J.RVB(0.78f, 0.8f, 0.84f), J.RVB(0.88f, 0.7f, 0.22f), 178, 56, 54, "Forgé à Douvres avec le fer des épées brisées sur la grève du débarquement."),
        new DefObjet("Le Livre de Blaise", 2, 4, 2, J.RVB(0.36f, 0.22f, 0.12f), J.RVB(0.88f, 0.7f, 0.22f), 0, 60, 58, "Toute l'histoire de Logres, dictée par Merlin. Les dernières pages sont blanches."),
    };

    // Type d'objet accepté par chaque emplacement
    static readonly int[] TYPE_DE = new int[] { 0, 2, 1, 3, 5, 4, 6, 8, 9, 7, 7, 26 };
    /// <summary>
    /// Display names per equipment slot, parallel to TYPE_DE and of the same length 12; slots 9 and
    /// 10 are both named "Doigt" because two rings can be worn.
    /// </summary>
    static readonly string[] NOMS_EMP = new string[] { "Tête", "Cou", "Épaules", "Torse", "Poignets", "Mains", "Taille", "Jambes", "Pieds", "Doigt", "Doigt", "Arme" };
    /// <summary>
    /// Names indexed by type code from 0 to 26. Codes 14 to 23 belong to no type and hold empty
    /// strings, which nom_type passes on as an empty result.
    /// </summary>
    static readonly string[] NOMS_TYPE = new string[] { "Tête", "Épaules", "Cou", "Torse", "Mains", "Poignets", "Taille", "Doigt", "Jambes", "Pieds", "Divers", "Matériau", "Bourse", "Potion", "", "", "", "", "", "", "", "", "", "", "Herbe", "Minerai", "Arme" };
    // Valeur de base d'un butin selon sa rareté
    static readonly int[] prix_vente_base_ = new int[] { 1, 4, 14, 45, 160 };

    /// <summary>
    /// Item id worn in each of the 12 slots, 0 when empty; inventaire_equiper only puts an item
    /// into slot e when its type equals TYPE_DE[e].
    /// </summary>
    public static int[]   equipement = new int[NB_EMP]; // id objet par emplacement
    /// <summary>
    /// Bag contents by slot, an item id or 0; every bag method treats 0 as an empty slot and keeps
    /// quantite at 0 there.
    /// </summary>
    public static int[]   sac = new int[NB_SAC]; // id objet ou 0
    /// <summary>
    /// Stack size of the matching sac slot: from 1 to STACK_LIMITE for a filled slot and 0 for an
    /// empty one. Equipment swapped back into the bag always gets 1.
    /// </summary>
    public static int[]   quantite = new int[NB_SAC]; // pile
    /// <summary>
    /// Seconds left before another healing potion or mana elixir may be drunk. Within this class it
    /// is only set to RECHARGE_POTION and tested against zero.
    /// </summary>
    public static float recharge_potion; // temps de recharge des potions
    /// <summary>
    /// Seconds of digestion left for the current meal. repas_maj does nothing once it reaches zero
    /// or less, and the last tick can leave it slightly negative.
    /// </summary>
    public static float repas_t; // digestion en cours d'un repas
    /// <summary>
    /// Health and mana that repas_maj adds per second: the meal's totals divided by its duration,
    /// as set by manger.
    /// </summary>
    public static float repas_pv_s, repas_mana_s; // régénération par seconde du repas en cours
    /// <summary>
    /// Cooldown length applied after any healing potion or mana elixir. The same timer guards both,
    /// so drinking one blocks the other for 20 seconds as well.
    /// </summary>
    public static float RECHARGE_POTION = 20f; // partagée soin et mana
    /// <summary>
    /// Counts the catalogue entries including the empty entry 0. GetLength(0) on this
    /// one-dimensional array is the same as its Length.
    /// </summary>
    static int NB_CATALOGUE => CATALOGUE.GetLength(0);
    /// <summary>
    /// The single lookup used by every other method. Id 0, negative ids and ids past the end all
    /// give null, which is how empty slots and unknown ids are told apart from real items.
    /// </summary>
    public static DefObjet objet(int id) { return (id > 0 && id < NB_CATALOGUE) ? CATALOGUE[id] : null; }
    /// <summary>
    /// With a catalogue of N entries this reports N − 1, because index 0 is the empty item and not
    /// a real object.
    /// </summary>
    public static int nb_objets() { return NB_CATALOGUE - 1; } // tous les ids du catalogue, hors "aucun"
    /// <summary>
    /// No bounds check: emp must be a slot index from 0 to NB_EMP − 1, or the array access throws.
    /// </summary>
    public static int emplacement_type(int emp) { return TYPE_DE[emp]; }
    // Vrai si le type de l'objet correspond à au moins un emplacement.
    public static bool objet_equipable(int id)
    {
        // An empty or unknown id gives null and therefore counts as not equipable.
        DefObjet o = objet(id); if (o == null) return false;
        // Linear scan of the 12 slot types. For example a ring (type 7) matches slot 9 at once,
        // while a potion (13) or a herb (24) matches no slot and ends in false.
        for (int e = 0; e < NB_EMP; e++)
            if (TYPE_DE[e] == o.type) return true;
        // No slot accepts this type: materials, divers items, potions, herbs and ores end here.
        return false;
    }
    /// <summary>
    /// No bounds check: emp must lie in 0 to 11, as for emplacement_type.
    /// </summary>
    public static string nom_emplacement(int emp) { return NOMS_EMP[emp]; }
    /// <summary>
    /// Guards both the index range and the blank names, so nom_type(26) gives "Arme" while
    /// nom_type(15) or nom_type(99) gives an empty string.
    /// </summary>
    public static string nom_type(int t) { return (t >= 0 && t < NOMS_TYPE.Length && NOMS_TYPE[t] != "") ? NOMS_TYPE[t] : ""; }
    /// <summary>
    /// An item whose picto is 0 is drawn with the PICTOS row whose index equals its type code. That
    /// is why PICTOS rows 0 to 13 and 24 to 26 follow the NOMS_TYPE order.
    /// </summary>
    public static int picto_objet(DefObjet o) { return o.picto != 0 ? o.picto : o.type; }

    // Multiplicateur de dégâts de l'arme équipée
    public static float bonus_arme()
    {
        // Reads whatever sits in slot 11; an empty slot gives null, and so does an id that is not
        // in the catalogue.
        DefObjet a = objet(equipement[EMP_ARME]);
        // degats is read as a percentage: a weapon with degats 16 gives a multiplier of 1.16, and
        // with no weapon the multiplier stays at 1.
        return a != null ? 1f + a.degats / 100f : 1f; // l'arme rapporte son % de dégâts
    }

    // Couleur d'un objet selon sa rareté
    public static Coul4 couleur_rarete(int r)
    {
        // Rarity is expected in 0 to 4, the same range that indexes prix_vente_base_.
        switch (r)
        {
            // Rarity 0 is grey.
            case 0: return J.C4(0.62f, 0.62f, 0.62f, 1);
            // Rarity 2 is green, 3 blue and 4 purple.
            case 2: return J.C4(0.12f, 1f, 0f, 1);
            case 3: return J.C4(0.0f, 0.44f, 0.87f, 1);
            case 4: return J.C4(0.64f, 0.21f, 0.93f, 1);
            // Rarity 1 has no case of its own, so it shares this near-white with every value
            // outside 0 to 4.
            default: return J.C4(0.95f, 0.95f, 0.95f, 1);
        }
    }

    /// <summary>
    /// Empties equipment, bag and stack counts together so the three arrays never disagree. The
    /// meal and potion timers are not touched here.
    /// </summary>
    public static void inventaire_vider() { J.raz(equipement); J.raz(sac); J.raz(quantite); }
    /// <summary>
    /// Handles null: an empty or unknown id is not stackable. Only divers items, materials,
    /// potions, herbs and ores stack, each capped at STACK_LIMITE per slot.
    /// </summary>
    public static bool objet_empilable(int id) { DefObjet o = objet(id); return o != null && (o.type == TYPE_DIVERS || o.type == TYPE_MATERIAU || o.type == TYPE_POTION || o.type == TYPE_HERBE || o.type == TYPE_MINERAI); }

    // Potions de soin : rend des PV
    public static int soin_potion(int id)
    {
        // Only the three healing potions return a nonzero amount, matching their catalogue
        // descriptions: 26 gives 60, 27 gives 160 and 86 gives 320. inventaire_utiliser reads 0 as
        // "not a healing potion" and refuses the use without a message.
        if (id == 86) return 320; if (id == 27) return 160; if (id == 26) return 60; return 0;
    }

    // Prix à l'achat (marchands)
    public static int prix_achat(int id)
    {
        // Buy price from merchants. Every id not listed returns 0, and the meal cases also feed
        // prix_vente, which pays back a quarter of the amount.
        switch (id)
        {
            // Potions and basic gear: the minor potion 26 costs 8, the potion 27 costs 25, and the
            // simple cloth and leather pieces 4 to 9 cost between 10 and 35.
            case 26: return 8; case 27: return 25; case 24: return 12; case 7: return 14; case 6: return 12;
            // Id 34 at 70 is the dearest item in this list; the elixir 66 costs 20.
            case 4: return 10; case 5: return 12; case 8: return 35; case 34: return 70; case 9: return 18; case 66: return 20;
            // Meal ids 114 to 125 cost 1 to 12, with 126 at 10; their resale comes from these
            // amounts.
            case 114: return 3; case 115: return 7; case 116: return 15; case 117: return 1; case 118: return 2; case 119: return 5; case 120: return 2; case 121: return 3; case 122: return 6; case 123: return 3; case 124: return 4; case 125: return 12; case 126: return 10;
            // Ids 127 to 129, from 8 to 30.
            case 127: return 12; case 128: return 8; case 129: return 30;
            case 130: return 9; // pot de miel
            // Not sold by merchants.
            default: return 0;
        }
    }
    // Valeur de vente au marchand
    public static int prix_vente(int id)
    {
        // Unknown ids sell for nothing; the null check also protects the o.rarete read below.
        DefObjet o = objet(id); if (o == null) return 0;
        // Explicit prices take precedence, so an id listed here ignores the rarity formula.
        switch (id)
        {
            // Fixed prices for trophies and potions: 25 sells for 1, the minor potion 26 for 2 and
            // the potion 27 for 6.
            case 10: return 3; case 11: return 5; case 25: return 1; case 26: return 2; case 27: return 6; case 41: return 9; case 42: return 4; case 47: return 7;
            // Herbs 61 to 63, ores 64 and 65, the elixir 66, ids 74 to 76 and the major potion 86,
            // which sells for 14.
            case 61: return 3; case 62: return 7; case 63: return 14; case 64: return 3; case 65: return 6; case 66: return 6; case 74: return 16; case 75: return 6; case 76: return 9; case 86: return 14;
            default:
                // A meal resells for a quarter of its buy price but never less than 1. Bread at 3
                // gives 3 / 4 = 0 in integer division, raised to 1; the meat pie at 15 gives 3.
                if (repas_de(id) != null) return System.Math.Max(1, prix_achat(id) / 4); // restes de cuisine
                // For rarity 2, armure 12, endurance 2 and agilité 1 this gives 14 + 12 / 2 + 3 ×
                // (2 + 1) = 29. armure uses integer division, so 13 also adds 6. rarete must lie
                // in 0 to 4 to index prix_vente_base_.
                return prix_vente_base_[o.rarete] + o.armure / 2 + 3 * (o.endurance + o.agilite); // valeur d'un butin selon son rang
        }
    }

    // Départ : la pierre de Merlin sur le premier emplacement du sac
    public static void inventaire_depart()
    {
        // The bag has to be empty first so that the stone lands in slot 0, the first free slot
        // inventaire_ajouter finds.
        inventaire_vider();
        // The stone goes through the normal add path, so it gets quantity 1 like any other new
        // slot.
        inventaire_ajouter(OBJ_PIERRE_RAPPEL);
    }

    // Ramasse un objet (empile si possible) — refuse si le sac est plein
    public static bool inventaire_ajouter(int id)
    {
        // Id 0 and unknown ids are refused, so a caller can pass a missing item without checking
        // it first.
        if (objet(id) == null) return false;
        // A stackable id first tops up the earliest stack that still has room. With 20 in slot 3
        // and 7 in slot 9, the new unit goes to slot 9, which then holds 8.
        if (objet_empilable(id))
            for (int i = 0; i < NB_SAC; i++) if (sac[i] == id && quantite[i] < STACK_LIMITE) { quantite[i]++; return true; }
        // Otherwise the item takes the first empty slot as a new stack of 1; non-stackable items
        // always come here.
        for (int i = 0; i < NB_SAC; i++) if (sac[i] == 0) { sac[i] = id; quantite[i] = 1; return true; }
        // The bag is full and no stack of this id has room; objet_recu and inventaire_retirer
        // report this to the player.
        return false;
    }

    // Clic sur un objet du sac : s'il est du lot, s'équipe (le précédent reprend sa place)
    public static bool inventaire_equiper(int c)
    {
        // c is a bag index and must be 0 to 23.
        if (c < 0 || c >= NB_SAC) return false;
        // An empty bag slot has nothing to equip.
        DefObjet o = objet(sac[c]); if (o == null) return false;
        // classe 0 fits every class; otherwise it must equal the character's class plus one.
        if (o.classe != 0 && o.classe != J.archer.classe + 1)
        {
            // o.classe − 1 is compared with the class codes: classe 2 announces "guerrier", classe
            // 3 "druide", and any other value "archer".
            C_hud.hud_annoncer(J.fmt("Réservé au %s.", new object[] { ((o.classe - 1) == CLS_GUERRIER) ? "guerrier" : ((o.classe - 1) == CLS_DRUIDE) ? "druide" : "archer" }), 1.6f);
            return false;
        }
        // -1 means no slot has matched the item's type yet.
        int emp = -1; // les 2 anneaux -> le libre d'abord, sinon échange le premier
        // The first matching slot is kept as the fallback, but an empty matching slot wins and
        // ends the scan. For a ring with slot 9 filled and slot 10 empty it picks 10; with both
        // filled it replaces what is in slot 9.
        for (int e = 0; e < NB_EMP; e++) if (TYPE_DE[e] == o.type) { if (emp < 0) emp = e; if (equipement[e] == 0) { emp = e; break; } }
        // No slot takes this type, so the item cannot be worn.
        if (emp < 0) // les objets consommables se boivent/mangent depuis le sac
        {
            // Potions and meals are sent to inventaire_utiliser, so clicking them in the bag
            // drinks or eats them instead of failing.
            if (o.type == TYPE_POTION || repas_de(sac[c]) != null) return inventaire_utiliser(c);
            C_hud.hud_annoncer("Cet objet ne se porte pas.", 1.6f);
            return false;
        }
        // Swap: the new item goes on, and whatever was worn (or 0) takes its bag slot, so
        // equipping never needs an extra free slot.
        int old = equipement[emp];
        equipement[emp] = sac[c];
        sac[c] = old;
        // Worn items never stack, so the returning item forms a stack of 1; when nothing was worn
        // the slot becomes empty with quantity 0.
        quantite[c] = (old != 0) ? 1 : 0;
        // Called only after the arrays are updated, so it reads the new equipment.
        C_archer.archer_maj_equipement();
        C_son.son_interface(15, 0.8f);
        return true;
    }

    // Retire un objet équipé vers le sac (s'il y a de la place)
    public static bool inventaire_retirer(int emp)
    {
        // Refuses a slot index outside 0 to 11 and an empty slot.
        if (emp < 0 || emp >= NB_EMP || equipement[emp] == 0) return false;
        // The item is added to the bag before the slot is cleared, so a full bag leaves it worn
        // instead of losing it. Equipment never stacks, so this always needs a free bag slot.
        if (!inventaire_ajouter(equipement[emp])) { C_hud.hud_annoncer("Votre sac est plein.", 1.6f); return false; }
        // Cleared only after the bag has accepted the item.
        equipement[emp] = 0;
        // Same refresh as in inventaire_equiper, made after the slot has been emptied.
        C_archer.archer_maj_equipement();
        C_son.son_interface(15, 0.6f);
        return true;
    }

    // Jeter un objet du sac (supprimé du jeu)
    public static void inventaire_jeter(int c)
    {
        // Ignores indices outside 0 to 23 and empty slots.
        if (c < 0 || c >= NB_SAC || sac[c] == 0) return;
        // The recall stone can never leave the bag this way, whatever its quantity.
        if (sac[c] == OBJ_PIERRE_RAPPEL) { C_hud.hud_annoncer("La pierre de Merlin ne se jette pas.", 1.6f); return; }
        // The message names the whole stack: five potions show as "×5", and a single item is shown
        // without a count.
        C_hud.hud_annoncer(quantite[c] > 1 ? J.fmt("Objets jetés : %s ×%d", new object[] { objet(sac[c]).nom, quantite[c] }) : J.fmt("Objet jeté : %s", new object[] { objet(sac[c]).nom }), 1.6f);
        // The whole stack is removed at once and the item no longer exists; there is no partial
        // discard.
        sac[c] = 0;
        quantite[c] = 0;
    }

    // =============================== REPAS ===============================
    // Les repas se consomment sur plusieurs secondes.
    public class Repas { public int id, pv, mana; public float duree; public Repas(int a, int b, int c, float d) { id = a; pv = b; mana = c; duree = d; } }
    /// <summary>
    /// Meal table: item id, total health, total mana and duration in seconds. The ids are 114 to
    /// 125 and 130, and their catalogue descriptions state the same totals and durations, which
    /// nothing here checks.
    /// </summary>
    static readonly Repas[] REPAS = new Repas[] {
        new Repas(114, 90, 0, 12f), new Repas(115, 160, 0, 12f), new Repas(116, 300, 0, 15f),
        new Repas(117, 50, 0, 8f), new Repas(118, 70, 0, 8f), new Repas(119, 120, 0, 10f),
        new Repas(120, 60, 0, 8f), new Repas(121, 80, 0, 10f), new Repas(122, 140, 0, 10f),
        new Repas(123, 40, 100, 12f), new Repas(124, 120, 60, 12f), new Repas(125, 260, 60, 15f),
        new Repas(130, 200, 0, 12f) // pot de miel
    };
    /// <summary>
    /// Linear search over the 13 rows. null means the id is not a meal, which is how
    /// inventaire_equiper, inventaire_utiliser and prix_vente recognise food.
    /// </summary>
    public static Repas repas_de(int id) { for (int i = 0; i < REPAS.Length; i++) if (REPAS[i].id == id) return REPAS[i]; return null; }

    // Digestion : ce qu'on mange remplit la vie — dans le temps.
    public static void repas_maj(float dt)
    {
        // No meal in progress.
        if (repas_t <= 0f) return;
        // Death cancels whatever is left of the meal.
        if (J.archer.mort) { repas_t = 0f; return; }
        // Only the time still remaining is applied on the last tick. With 0.05 s left and dt 0.1,
        // k is 0.05, so over the whole meal exactly its pv and mana are given.
        float k = J.minf(dt, repas_t);
        // Can go below zero on the last tick, which the check at the top treats as finished.
        repas_t -= dt;
        // Example: the meat pie (300 over 15 s) gives 20 per second, capped at pv_max.
        J.archer.pv = J.minf(J.archer.pv_max, J.archer.pv + repas_pv_s * k);
        // Only druids get mana from a drink; other classes receive just its health part.
        if (J.archer.classe == CLS_DRUIDE) J.archer.mana = J.minf(J.archer.mana_max, J.archer.mana + repas_mana_s * k);
    }

    /// <summary>
    /// Starts a meal from bag slot c. Both callers check first that the slot holds a meal, so r is
    /// never null here.
    /// </summary>
    static bool manger(int c)
    {
        // Looked up again from the slot rather than passed in by the caller.
        Repas r = repas_de(sac[c]);
        // A dead character cannot eat.
        if (J.archer.mort) return false;
        // A meal with mana is treated as a drink for the messages, the floating text and the
        // sound.
        bool drink = r.mana > 0;
        // Eating needs missing health; a drink is also accepted from a druid missing mana. A druid
        // at full health can therefore still drink cider for its mana, while a full-health archer
        // cannot.
        bool besoin = J.archer.pv < J.archer.pv_max || (drink && J.archer.classe == CLS_DRUIDE && J.archer.mana < J.archer.mana_max);
        // A refusal does not consume the item.
        if (!besoin) { C_hud.hud_annoncer(drink ? "Vous n'avez pas soif." : "Vous n'avez pas faim.", 1.2f); return false; }
        // Starting a meal replaces any meal in progress: the timer and rates are overwritten, and
        // the unused part of the previous meal is not given.
        repas_t = r.duree;
        // Example: the water flask (40 health, 100 mana, 12 s) gives about 3.3 health and 8.3 mana
        // per second.
        repas_pv_s = r.pv / r.duree;
        // 0 for every meal without mana, so repas_maj adds no mana for them.
        repas_mana_s = r.mana / r.duree;
        // Floating text 2.2 units above the character's position, worded by drink.
        C_hud.hud_chiffre(J.add3(J.archer.pos, J.V3(0, 2.2f, 0)), drink ? "Vous buvez…" : "Vous mangez…", J.C4(0.95f, 0.85f, 0.50f, 1), 1.3f, 0.6f, 0.2f);
        // The drink sound for drinks, the pickup sound for solid food.
        C_son.son_jouer(drink ? SON_POTION : SON_RAMASSAGE, J.archer.pos, 0.7f);
        // One unit is used, and the slot is cleared once the stack reaches 0.
        if (--quantite[c] <= 0) { sac[c] = 0; quantite[c] = 0; }
        // The health and mana themselves arrive later, through repas_maj.
        return true;
    }

    // Utiliser une potion : boit de suite puis recharge (mana aussi)
    public static bool inventaire_utiliser(int c)
    {
        // Invalid index or empty slot.
        if (c < 0 || c >= NB_SAC || sac[c] == 0) return false;
        // Tested before anything else; the result comes from C_liens.rappel_utiliser and the stone
        // is not consumed here.
        if (sac[c] == OBJ_PIERRE_RAPPEL) return C_liens.rappel_utiliser(); // lancer l'incantation
        else if (repas_de(sac[c]) != null) return manger(c);
        else if (sac[c] == 66)
        {
            // Elixir 66: a dead character cannot drink it.
            if (J.archer.mort) return false;
            // Only druids may drink it; the item stays in the bag.
            if (J.archer.classe != CLS_DRUIDE) { C_hud.hud_annoncer("Seul un druide sait boire cet élixir.", 1.4f); return false; }
            // Shares the cooldown with healing potions. The seconds shown round up: 3.2 left shows
            // 4, while exactly 3.0 shows 3.
            if (recharge_potion > 0) { C_hud.hud_annoncer(J.fmt("Pas encore : %d s", new object[] { (int)(recharge_potion + 0.99f) }), 1.0f); return false; }
            // Adds 80 mana, capped at mana_max; unlike healing potions it is drunk even at full
            // mana.
            J.archer.mana = J.minf(J.archer.mana_max, J.archer.mana + 80f);
            // Starts the cooldown that also blocks healing potions.
            recharge_potion = RECHARGE_POTION;
            // Floating text "+80 mana" above the character.
            C_hud.hud_chiffre(J.add3(J.archer.pos, J.V3(0, 2.2f, 0)), "+80 mana", J.C4(0.4f, 0.6f, 1f, 1), 1.3f, 0.6f, 0.22f);
            C_son.son_jouer(SON_POTION, J.archer.pos, 1f);
            // One unit used; an empty stack frees the slot.
            if (--quantite[c] <= 0) { sac[c] = 0; quantite[c] = 0; }
            return true;
        }
        // Everything else must be a healing potion; any other id reaching here, such as a divers
        // item, returns false with no message.
        int soin = soin_potion(sac[c]); if (soin == 0) return false;
        // Checked after the id test, so a dead character gets no message either.
        if (J.archer.mort) return false;
        // Same shared cooldown and the same rounded-up display as the elixir.
        if (recharge_potion > 0) { C_hud.hud_annoncer(J.fmt("Pas encore : %d s", new object[] { (int)(recharge_potion + 0.99f) }), 1.0f); return false; }
        // Full health refuses the potion so it is not wasted.
        if (J.archer.pv >= J.archer.pv_max) { C_hud.hud_annoncer("Vous êtes déjà en pleine forme.", 1.2f); return false; }
        // Example: the minor potion at 500 of 520 health keeps only 20, since health is capped at
        // pv_max; the floating text still shows +60.
        J.archer.pv = J.minf(J.archer.pv_max, J.archer.pv + soin);
        // Any healing potion blocks the next one, and the elixir, for RECHARGE_POTION seconds.
        recharge_potion = RECHARGE_POTION;
        // Shows the potion's full amount in green above the character.
        C_hud.hud_chiffre(J.add3(J.archer.pos, J.V3(0, 2.2f, 0)), J.fmt("+%d PV", new object[] { soin }), J.C4(0.3f, 1f, 0.35f, 1), 1.3f, 0.6f, 0.22f);
        C_son.son_jouer(SON_POTION, J.archer.pos, 1f);
        // One unit used; the slot empties at 0.
        if (--quantite[c] <= 0) { sac[c] = 0; quantite[c] = 0; }
        return true;
    }

    // Quantité de cet objet dans le sac
    public static int inventaire_compter(int id)
    {
        // Sums every stack of the id across all 24 slots.
        int n = 0;
        // Each matching slot counts at least 1, even if its quantity is 0. Example: slots 2 (5)
        // and 7 (3) give 8.
        for (int i = 0; i < NB_SAC; i++) if (sac[i] == id) n += J.MAX(quantite[i], 1);
        return n;
    }
    // Retire n objets du sac, en partant de la fin
    public static bool inventaire_retirer_objets(int id, int n)
    {
        // All or nothing: when fewer than n are held, nothing is removed and false is returned.
        if (inventaire_compter(id) < n) return false;
        // Walks from the last slot back, so stacks further down the bag are used up first.
        for (int i = NB_SAC - 1; i >= 0 && n > 0; i--) if (sac[i] == id)
            {
                // Takes at most what the stack holds. Needing 6 from slots 2 (5) and 7 (3), slot 7
                // gives 3 and empties, then slot 2 gives 3 and keeps 2.
                int k = J.MIN(n, J.MAX(quantite[i], 1));
                quantite[i] -= k; n -= k;
                // A drained stack becomes an empty slot.
                if (quantite[i] <= 0) { sac[i] = 0; quantite[i] = 0; }
            }
        // n has reached 0, because the count was checked before any removal.
        return true;
    }

    // ================================================================== //
    //  INVENTAIRE — actions (déplacer, utiliser)                         //
    // ================================================================== //

    // Déplace (ou empile) un objet du sac d'un emplacement à l'autre
    public static void inventaire_deplacer(int de, int vers)
    {
        // Nothing happens for the same slot, an index outside 0 to 23, or an empty source. An
        // empty target is allowed and acts as a plain move.
        if (de == vers || de < 0 || vers < 0 || de >= NB_SAC || vers >= NB_SAC || sac[de] == 0) return;
        // The same stackable id in both slots is merged rather than swapped.
        if (sac[vers] == sac[de] && objet_empilable(sac[de])) // on regroupe les piles
        {
            // Moves only what fits under STACK_LIMITE: 15 onto 12 moves 8, leaving 20 and 7.
            int k = J.MIN(quantite[de], STACK_LIMITE - quantite[vers]);
            quantite[vers] += k; quantite[de] -= k;
            // A source emptied by the merge becomes an empty slot.
            if (quantite[de] <= 0) { sac[de] = 0; quantite[de] = 0; }
            // A partial merge leaves the rest in the source slot.
            return;
        }
        // Otherwise the two slots exchange ids and counts; a move to an empty slot is a swap with
        // (0, 0).
        int t = sac[vers]; int q = quantite[vers];
        sac[vers] = sac[de]; quantite[vers] = quantite[de];
        sac[de] = t; quantite[de] = q;
    }

    // Ordre de présentation du tri par type d'objet
    static readonly int[] rang_tri_ordre = new int[] { 0, 2, 1, 3, 5, 4, 6, 9, 7, 8, 30, 20, 99, 10, 99, 99, 99, 99, 99, 99 };
    /// <summary>
    /// Sort score of an id; lower values are placed earlier in the bag.
    /// </summary>
    static int rang_tri(int id)
    {
        // Assumes a valid id: inventaire_trier passes only nonzero bag ids, and an unknown id
        // would leave o null.
        DefObjet o = objet(id);
        // rang_tri_ordre is indexed by type: types 0 to 9 map to the slot order of NOMS_EMP (head,
        // neck, shoulders, torso, wrists, hands, waist, legs, feet, finger), potions to 10,
        // materials to 20 and divers to 30. Bourse, the blank codes and every type from 20 up
        // (herbs, ores, weapons) get 99.
        int r = o.type < rang_tri_ordre.Length ? rang_tri_ordre[o.type] : 99;
        // Rarity adds (4 − rarete) × 20, so rarer items come first within a rank: a rarity-3
        // helmet scores 20 and a rarity-1 helmet 60. The highest score is 99 × 100 + 80 = 9980.
        return r * 100 + (4 - o.rarete) * 20; // plus rare d'abord
    }

    // Range le sac : d'abord les piles regroupées, puis classement par type et rareté
    public static void inventaire_trier()
    {
        // 1) empiler d'abord les piles éparpillées
        for (int a = 0; a < NB_SAC; a++)
            if (sac[a] != 0 && objet_empilable(sac[a]))
                for (int b = a + 1; b < NB_SAC && quantite[a] < STACK_LIMITE; b++)
                    if (sac[b] == sac[a]) inventaire_deplacer(b, a);
        // 2) tri par insertion (stable), les cases vides à la fin
        for (int i = 1; i < NB_SAC; i++)
        {
            // Insertion sort, run after the merging pass above: the entry taken out at i is
            // shifted left past every greater key.
            int tid = sac[i]; int tq = quantite[i]; int j = i - 1;
            // Key = rank × 64 + id. Ranks are multiples of 20, so different ranks differ by at
            // least 1280 in the key, and any id below 1280 only orders items within a rank. Empty
            // slots get int.MaxValue and end up last.
            int key = (tid != 0) ? rang_tri(tid) * 64 + tid : int.MaxValue;
            for (; j >= 0; j--)
            {
                // The same key is computed for the entry being compared.
                int k2 = (sac[j] != 0) ? rang_tri(sac[j]) * 64 + sac[j] : int.MaxValue;
                // An equal key stops the shift, which keeps the sort stable: two stacks of the
                // same item keep their order.
                if (k2 <= key) break;
                // Moves the larger entry one place right together with its count.
                sac[j + 1] = sac[j]; quantite[j + 1] = quantite[j];
            }
            // The saved id and count drop into the gap left by the shifting.
            sac[j + 1] = tid; quantite[j + 1] = tq;
        }
    }

    // Bonus d'équipement sur les stats du lot
    public static void inventaire_stats(ref int armure, ref int endurance, ref int agilite)
    {
        // All three outputs are reset first, so the caller's previous values never carry over.
        armure = endurance = agilite = 0;
        // Sums over all 12 slots, including both ring slots.
        for (int e = 0; e < NB_EMP; e++)
        {
            // An empty slot gives null and adds nothing.
            DefObjet o = objet(equipement[e]);
            // Each worn item adds its armour, endurance and agility as they stand.
            if (o != null) { armure += o.armure; endurance += o.endurance; agilite += o.agilite; }
        }
    }

    // ================================================================== //
    //  BUTIN — ce que laisse tomber un monstre                           //
    // ================================================================== //
    static uint graine_butin = 2463534242u;
    /// <summary>
    /// A 32-bit xorshift step with shifts 13, 17 and 5 on graine_butin, so loot draws follow a
    /// sequence of their own. The low 24 bits divided by 2^24 give a value in [0, 1).
    /// </summary>
    static float tirage() { graine_butin ^= graine_butin << 13; graine_butin ^= graine_butin >> 17; graine_butin ^= graine_butin << 5; return (graine_butin & 0xFFFFFF) / 16777216f; }

    // Lots des chefs
    static readonly int[] butin_generer_grognard = new int[] { 28, 29, 28, 29, 30, 31, 19, 18 };
    /// <summary>
    /// Six entries: 40 and 60 each appear twice (1 in 3 each), 39 and 364 once (1 in 6).
    /// </summary>
    static readonly int[] butin_generer_alpha = new int[] { 40, 60, 40, 60, 39, 364 };
    /// <summary>
    /// 57 and 58 each 1 in 3, 36 and 35 each 1 in 6.
    /// </summary>
    static readonly int[] butin_generer_gaudin = new int[] { 57, 58, 57, 58, 36, 35 };
    /// <summary>
    /// 59 is listed twice (1 in 3); 43, 44, 45 and 46 are 1 in 6 each.
    /// </summary>
    static readonly int[] butin_generer_ossian = new int[] { 59, 43, 59, 44, 45, 46 };
    /// <summary>
    /// 91 and 92 each 1 in 3; 83 and 84 each 1 in 6.
    /// </summary>
    static readonly int[] butin_generer_vert = new int[] { 91, 92, 91, 92, 83, 84 };
    /// <summary>
    /// 12 appears twice (1 in 3); 13, 14, 15 and 16 are 1 in 6 each.
    /// </summary>
    static readonly int[] butin_generer_crocs = new int[] { 12, 13, 14, 15, 16, 12 };
    /// <summary>
    /// 112 and 113 each 1 in 3; 78 and 364 each 1 in 6.
    /// </summary>
    static readonly int[] butin_generer_brian = new int[] { 112, 113, 112, 113, 78, 364 };
    /// <summary>
    /// Six different ids, each 1 in 6.
    /// </summary>
    static readonly int[] butin_generer_rion = new int[] { 59, 43, 44, 45, 46, 84 };
    /// <summary>
    /// 82 is half of the list; 81 and 85 are 1 in 4 each.
    /// </summary>
    static readonly int[] butin_generer_blanche = new int[] { 82, 81, 82, 85 };
    /// <summary>
    /// 140 is half of the list; 57 and 36 are 1 in 4 each.
    /// </summary>
    static readonly int[] butin_generer_malduit = new int[] { 140, 57, 140, 36 };
    /// <summary>
    /// 143 is half of the list; 141 and 142 are 1 in 4 each.
    /// </summary>
    static readonly int[] butin_generer_cerdic = new int[] { 143, 141, 143, 142 };
    /// <summary>
    /// 146 is half of the list; 144 and 43 are 1 in 4 each.
    /// </summary>
    static readonly int[] butin_generer_prieur = new int[] { 146, 144, 43, 146 };
    /// <summary>
    /// 147 is half of the list; 149 and 44 are 1 in 4 each.
    /// </summary>
    static readonly int[] butin_generer_ontzlake = new int[] { 147, 149, 44, 147 };
    /// <summary>
    /// 154 two times in 3, 152 one time in 3.
    /// </summary>
    static readonly int[] butin_generer_brume = new int[] { 154, 152, 154 };
    /// <summary>
    /// 160 is half of the list; 158 and 156 are 1 in 4 each.
    /// </summary>
    static readonly int[] butin_generer_damas = new int[] { 160, 158, 160, 156 };
    /// <summary>
    /// 219 two times in 3, 211 one time in 3.
    /// </summary>
    static readonly int[] butin_generer_guinas = new int[] { 219, 219, 211 };
    /// <summary>
    /// 220 two times in 3, 212 one time in 3.
    /// </summary>
    static readonly int[] butin_generer_grimbert = new int[] { 220, 220, 212 };
    /// <summary>
    /// A one-entry list always gives 221, and the second draw can only repeat it, so it never adds
    /// a second piece.
    /// </summary>
    static readonly int[] butin_generer_givrecroc = new int[] { 221 };
    /// <summary>
    /// Two ids at 1 in 2; the second draw adds the other one a quarter of the time.
    /// </summary>
    static readonly int[] butin_generer_passeur = new int[] { 222, 223 };
    /// <summary>
    /// 224 two times in 3, 216 one time in 3.
    /// </summary>
    static readonly int[] butin_generer_garde_epee = new int[] { 224, 224, 216 };
    /// <summary>
    /// Two ids at 1 in 2 each.
    /// </summary>
    static readonly int[] butin_generer_meleagant = new int[] { 225, 226 };
    /// <summary>
    /// One entry: always 262, never a second piece.
    /// </summary>
    static readonly int[] butin_generer_gueule_lande = new int[] { 262 };
    /// <summary>
    /// 263 two times in 3, 264 one time in 3.
    /// </summary>
    static readonly int[] butin_generer_hengist = new int[] { 263, 264, 263 };
    /// <summary>
    /// One entry: always 265.
    /// </summary>
    static readonly int[] butin_generer_veilleur = new int[] { 265 };
    /// <summary>
    /// One entry: always 266.
    /// </summary>
    static readonly int[] butin_generer_ours_roi = new int[] { 266 };
    /// <summary>
    /// Two ids at 1 in 2 each.
    /// </summary>
    static readonly int[] butin_generer_carados = new int[] { 267, 268 };
    /// <summary>
    /// Two ids at 1 in 2 each.
    /// </summary>
    static readonly int[] butin_generer_tarquin = new int[] { 269, 270 };
    /// <summary>
    /// One entry: always 314.
    /// </summary>
    static readonly int[] butin_generer_faimgrise = new int[] { 314 };
    /// <summary>
    /// One entry: always 315.
    /// </summary>
    static readonly int[] butin_generer_brisechene = new int[] { 315 };
    /// <summary>
    /// One entry: always 316.
    /// </summary>
    static readonly int[] butin_generer_hernox = new int[] { 316 };
    /// <summary>
    /// Two ids at 1 in 2 each.
    /// </summary>
    static readonly int[] butin_generer_abbe_noir = new int[] { 317, 318 };
    /// <summary>
    /// One entry: always 319.
    /// </summary>
    static readonly int[] butin_generer_gardien_lance = new int[] { 319 };
    /// <summary>
    /// Two ids at 1 in 2 each.
    /// </summary>
    static readonly int[] butin_generer_claudas = new int[] { 320, 321 };
    /// <summary>
    /// One entry: always 400.
    /// </summary>
    static readonly int[] butin_generer_gueule_blanche = new int[] { 400 };
    /// <summary>
    /// Two ids at 1 in 2 each.
    /// </summary>
    static readonly int[] butin_generer_cynric = new int[] { 401, 402 };
    /// <summary>
    /// One entry: always 403.
    /// </summary>
    static readonly int[] butin_generer_noye_greve = new int[] { 403 };
    /// <summary>
    /// One entry: always 404.
    /// </summary>
    static readonly int[] butin_generer_chevalier_noir = new int[] { 404 };
    /// <summary>
    /// Two ids at 1 in 2 each.
    /// </summary>
    static readonly int[] butin_generer_arrant = new int[] { 405, 406 };
    /// <summary>
    /// Two ids at 1 in 2 each.
    /// </summary>
    static readonly int[] butin_generer_melehan = new int[] { 407, 408 };
    // Équipement des zones
    static readonly int[] butin_generer_gorre = new int[] { 192, 193, 196, 198, 202, 205, 207, 210 };
    /// <summary>
    /// Drawn for levels 41 to 50: 271 to 274 each appear twice (1 in 5 each), 275 and 276 once (1
    /// in 10).
    /// </summary>
    static readonly int[] butin_generer_norgales = new int[] { 271, 272, 273, 274, 271, 272, 273, 274, 275, 276 };
    /// <summary>
    /// Drawn for levels 61 and up: 409 and 410 two times in 5 each, 411 one time in 5.
    /// </summary>
    static readonly int[] butin_generer_douvres = new int[] { 409, 410, 409, 410, 411 };
    /// <summary>
    /// Drawn for levels 51 to 60: 322, 323 and 324 are 1 in 4 each, 325 and 326 are 1 in 8.
    /// </summary>
    static readonly int[] butin_generer_terre_gaste = new int[] { 322, 323, 324, 325, 326, 322, 323, 324 };
    /// <summary>
    /// Five different ids at 1 in 5 each, used for 8% of kills in instance 1.
    /// </summary>
    static readonly int[] butin_generer_sanctuaire = new int[] { 165, 166, 167, 152, 155 };
    /// <summary>
    /// Drawn for levels 21 to 30: five different ids at 1 in 5 each.
    /// </summary>
    static readonly int[] butin_generer_avalon = new int[] { 150, 151, 153, 155, 152 };
    // Monstres ordinaires
    static readonly int[] butin_generer_simple = new int[] { 4, 5, 6, 7, 8, 24, 2, 1 };
    /// <summary>
    /// Four ids at 1 in 4 each, used for 10% of wolf kills.
    /// </summary>
    static readonly int[] butin_generer_loup = new int[] { 37, 38, 20, 30 };
    /// <summary>
    /// 82 and 85 two times in 5 each, 81 one time in 5.
    /// </summary>
    static readonly int[] butin_generer_ours = new int[] { 81, 82, 85, 85, 82 };
    /// <summary>
    /// 79 and 80 two times in 9 each; the other five ids 1 in 9 each.
    /// </summary>
    static readonly int[] butin_generer_chevalier = new int[] { 79, 80, 79, 80, 77, 78, 83, 84, 82 };
    /// <summary>
    /// Thirteen entries: 35, 37 and 38 appear twice (2 in 13 each); the other seven ids 1 in 13
    /// each.
    /// </summary>
    static readonly int[] butin_generer_brigand = new int[] { 35, 37, 38, 35, 37, 38, 16, 17, 14, 18, 39, 36, 21 };
    /// <summary>
    /// Eight different ids at 1 in 8 each.
    /// </summary>
    static readonly int[] butin_generer_squelette = new int[] { 43, 44, 45, 46, 36, 39, 40, 19 };
    /// <summary>
    /// Five different ids from which BREHUS draws two distinct pieces.
    /// </summary>
    static readonly int[] butin_generer_parure = new int[] { 48, 49, 50, 51, 52 };
    /// <summary>
    /// Sixteen entries: 12, 13, 15 and 24 twice (1 in 8 each); the other eight ids 1 in 16 each.
    /// </summary>
    static readonly int[] butin_generer_commun = new int[] { 12, 13, 15, 24, 12, 13, 15, 24, 16, 17, 20, 21, 9, 14, 18, 19 };

    // Entre dans le sac (message si plein)
    public static void objet_recu(int id, string origine)
    {
        // An unknown id does nothing.
        DefObjet o = objet(id); if (o == null) return;
        // A full bag loses the item, with a message naming it.
        if (!inventaire_ajouter(id)) { C_hud.hud_annoncer(J.fmt("Votre sac est plein : %s est perdu.", new object[] { o.nom }), 2.5f); return; }
        // The name floats above the character in its rarity colour.
        C_hud.hud_chiffre(J.add3(J.archer.pos, J.V3(-0.5f, 2.35f, 0)), o.nom, couleur_rarete(o.rarete), 2.6f, 0.6f, 0.2f);
        // Played only when the item actually entered the bag.
        C_son.son_interface(SON_RAMASSAGE, 0.7f);
        // A null origine skips the journal entry.
        if (origine != null) J.journal("Objet reçu (%s) : %s", new object[] { origine, o.nom });
    }
    /// <summary>
    /// Adds to the monster's loot, silently skipping ids that are not in the catalogue and anything
    /// past E_BUTIN_MAX (8) entries, so the last additions are the ones dropped on a crowded kill.
    /// </summary>
    static void ajouter_butin(Ennemi e, int id) { if (e.nb_butin < E_BUTIN_MAX && objet(id) != null) e.butin[e.nb_butin++] = id; }
    /// <summary>
    /// (int)(tirage() × n) lies in 0 to n − 1 since tirage() is below 1; the % n keeps the index in
    /// range even if float rounding reached n. n must be positive and no larger than the list: with
    /// n 6 and a draw of 0.5, index 3 is chosen.
    /// </summary>
    static int au_choix(int[] liste, int n) { return liste[(int)(tirage() * n) % n]; }

    // Le butin est tiré à la mort du monstre
    public static void butin_generer(Ennemi e)
    {
        // Mixes the game time in milliseconds and e.generation × 7919 into the seed before
        // drawing, so two monsters dying at the same moment with different generations draw
        // differently.
        graine_butin += (uint)(J.temps_jeu * 1000.0) + (uint)(e.generation * 7919);
        // Loot starts empty on every call, so nothing from an earlier call is kept.
        e.nb_butin = 0;
        // Coins also start at 0; a branch that never sets them leaves the monster without coins.
        e.deniers = 0;
        // Elite monsters use the chef tables and return early, so none of the zone, species or
        // level rules below apply to them.
        if (e.elite)
        {
            // lot is the weighted list for this chef, n how many of its entries can be drawn.
            int[] lot;
            // second is assigned only when the 50% roll succeeds.
            int n, pick, second;
            // Chooses the list by chef; any chef value not listed, including 0, falls back to
            // Grognard's list.
            if (e.chef == CHEF_GROGNARD) { lot = butin_generer_grognard; n = butin_generer_grognard.Length; }
            else if (e.chef == CHEF_ALPHA) { lot = butin_generer_alpha; n = butin_generer_alpha.Length; }
            else if (e.chef == CHEF_GAUDIN) { lot = butin_generer_gaudin; n = butin_generer_gaudin.Length; }
            else if (e.chef == CHEF_OSSIAN) { lot = butin_generer_ossian; n = butin_generer_ossian.Length; }
            else if (e.chef == CHEF_VERT) { lot = butin_generer_vert; n = butin_generer_vert.Length; }
            else if (e.chef == CHEF_CROCS) { lot = butin_generer_crocs; n = butin_generer_crocs.Length; }
            else if (e.chef == CHEF_BRIAN) { lot = butin_generer_brian; n = butin_generer_brian.Length; }
            else if (e.chef == CHEF_RION) { lot = butin_generer_rion; n = butin_generer_rion.Length; }
            else if (e.chef == CHEF_BLANCHE) { lot = butin_generer_blanche; n = butin_generer_blanche.Length; }
            else if (e.chef == CHEF_MALDUIT) { lot = butin_generer_malduit; n = butin_generer_malduit.Length; }
            else if (e.chef == CHEF_CERDIC) { lot = butin_generer_cerdic; n = butin_generer_cerdic.Length; }
            else if (e.chef == CHEF_PRIEUR) { lot = butin_generer_prieur; n = butin_generer_prieur.Length; }
            else if (e.chef == CHEF_ONTZLAKE) { lot = butin_generer_ontzlake; n = butin_generer_ontzlake.Length; }
            else if (e.chef == CHEF_BRUME) { lot = butin_generer_brume; n = butin_generer_brume.Length; }
            else if (e.chef == CHEF_DAMAS) { lot = butin_generer_damas; n = butin_generer_damas.Length; }
            else if (e.chef == CHEF_GUINAS) { lot = butin_generer_guinas; n = lot.Length; }
            else if (e.chef == CHEF_GRIMBERT) { lot = butin_generer_grimbert; n = lot.Length; }
            else if (e.chef == CHEF_GIVRECROC) { lot = butin_generer_givrecroc; n = lot.Length; }
            else if (e.chef == CHEF_PASSEUR) { lot = butin_generer_passeur; n = lot.Length; }
            else if (e.chef == CHEF_GARDE_EPEE) { lot = butin_generer_garde_epee; n = lot.Length; }
            else if (e.chef == CHEF_MELEAGANT) { lot = butin_generer_meleagant; n = lot.Length; }
            else if (e.chef == CHEF_GUEULE_LANDE) { lot = butin_generer_gueule_lande; n = lot.Length; }
            else if (e.chef == CHEF_HENGIST) { lot = butin_generer_hengist; n = lot.Length; }
            else if (e.chef == CHEF_VEILLEUR) { lot = butin_generer_veilleur; n = lot.Length; }
            else if (e.chef == CHEF_OURS_ROI) { lot = butin_generer_ours_roi; n = lot.Length; }
            else if (e.chef == CHEF_CARADOS) { lot = butin_generer_carados; n = lot.Length; }
            else if (e.chef == CHEF_TARQUIN) { lot = butin_generer_tarquin; n = lot.Length; }
            else if (e.chef == CHEF_FAIMGRISE) { lot = butin_generer_faimgrise; n = lot.Length; }
            else if (e.chef == CHEF_BRISECHENE) { lot = butin_generer_brisechene; n = lot.Length; }
            else if (e.chef == CHEF_HERNOX) { lot = butin_generer_hernox; n = lot.Length; }
            else if (e.chef == CHEF_ABBE_NOIR) { lot = butin_generer_abbe_noir; n = lot.Length; }
            else if (e.chef == CHEF_GARDIEN_LANCE) { lot = butin_generer_gardien_lance; n = lot.Length; }
            else if (e.chef == CHEF_CLAUDAS) { lot = butin_generer_claudas; n = lot.Length; }
            else if (e.chef == CHEF_GUEULE_BLANCHE) { lot = butin_generer_gueule_blanche; n = lot.Length; }
            else if (e.chef == CHEF_CYNRIC) { lot = butin_generer_cynric; n = lot.Length; }
            else if (e.chef == CHEF_NOYE_GREVE) { lot = butin_generer_noye_greve; n = lot.Length; }
            else if (e.chef == CHEF_CHEVALIER_NOIR) { lot = butin_generer_chevalier_noir; n = lot.Length; }
            else if (e.chef == CHEF_ARRANT) { lot = butin_generer_arrant; n = lot.Length; }
            else if (e.chef == CHEF_MELEHAN) { lot = butin_generer_melehan; n = lot.Length; }
            else { lot = butin_generer_grognard; n = butin_generer_grognard.Length; }
            // The main piece, always given.
            pick = au_choix(lot, n);
            // First entry in the loot, so it is never lost to the 8-item cap.
            ajouter_butin(e, pick);
            // Fixed items for certain chefs come right after the main pick and before the optional
            // second pick, so they are kept first when the cap is reached.
            if (e.chef == CHEF_BRIAN) ajouter_butin(e, 354); // cœur de la Pierre aux Fées
            if (e.chef == CHEF_RION) ajouter_butin(e, 415); // deuxième feuillet de Merlin
            if (e.chef == CHEF_GARDE_EPEE) ajouter_butin(e, 417); // quatrième feuillet
            if (e.chef == CHEF_CARADOS) ajouter_butin(e, 422); // bâton de coudrier de Blaise
            if (e.chef == CHEF_ABBE_NOIR) ajouter_butin(e, 419); // sixième feuillet
            if (e.chef == CHEF_MELEHAN) ajouter_butin(e, 420); // septième feuillet
            // 50% chance of a second draw from the same list; when it repeats the first id nothing
            // is added. With two equally weighted ids the extra piece appears 0.5 × 0.5 = 25% of
            // the time, and never for a one-id list.
            if (tirage() < 0.5f) { second = au_choix(lot, n); if (second != pick) ajouter_butin(e, second); }
            // Chef 12 (CHEF_PRIEUR) and lower get 27, except CHEF_VERT (5); chef 13
            // (CHEF_ONTZLAKE) and every later chef get the major potion 86.
            ajouter_butin(e, (e.chef == CHEF_VERT || e.chef >= CHEF_ONTZLAKE) ? 86 : 27); // une potion de soin
            // Extra item 134 for CHEF_ONTZLAKE.
            if (e.chef == CHEF_ONTZLAKE) ajouter_butin(e, 134);
            // The same 183 that ordinary monsters near (590, −2300) can drop.
            if (e.chef == CHEF_GUINAS) ajouter_butin(e, 183);
            // The same 184 that ordinary monsters near (−560, −2235) can drop.
            if (e.chef == CHEF_GRIMBERT) ajouter_butin(e, 184);
            // The same 187 that bone guardians near (−400, −2483.44) can drop.
            if (e.chef == CHEF_GARDE_EPEE) ajouter_butin(e, 187);
            // Méléagant gets a second major potion on top of the one above.
            if (e.chef == CHEF_MELEAGANT)
            {
                ajouter_butin(e, 86); // potion de soin majeure
                // 25% chance of one of three consecutive ids from 227: 227 for the archer or any
                // other class, 228 for warriors, 229 for druids.
                if (tirage() < 0.25f) ajouter_butin(e, 227 + ((J.archer.classe == CLS_GUERRIER) ? 1 : (J.archer.classe == CLS_DRUIDE) ? 2 : 0)); // arme de la classe (25 %)
            }
            // The same 232 that brigands near (390, −3330) can drop.
            if (e.chef == CHEF_HENGIST) ajouter_butin(e, 232);
            // The same 236 that bone guardians near (−60, −3280) can drop.
            if (e.chef == CHEF_VEILLEUR) ajouter_butin(e, 236);
            // Tarquin gets a second major potion and a chance at a class weapon.
            if (e.chef == CHEF_TARQUIN)
            {
                ajouter_butin(e, 86); // potion de soin majeure
                // Same rule with base 277: 277 by default, 278 for warriors, 279 for druids, 25%
                // of the time.
                if (tirage() < 0.25f) ajouter_butin(e, 277 + ((J.archer.classe == CLS_GUERRIER) ? 1 : (J.archer.classe == CLS_DRUIDE) ? 2 : 0)); // arme de la classe (25 %)
            }
            // Claudas follows the same pattern as Tarquin.
            if (e.chef == CHEF_CLAUDAS)
            {
                ajouter_butin(e, 86); // potion de soin majeure
                // Same rule with base 327: 327 by default, 328 for warriors, 329 for druids.
                if (tirage() < 0.25f) ajouter_butin(e, 327 + ((J.archer.classe == CLS_GUERRIER) ? 1 : (J.archer.classe == CLS_DRUIDE) ? 2 : 0)); // arme de la classe (25 %)
            }
            // The same 371 that wolves near (420, −5080) can drop.
            if (e.chef == CHEF_GUEULE_BLANCHE) ajouter_butin(e, 371);
            // Three separate copies of 369, each taking its own loot entry.
            if (e.chef == CHEF_CYNRIC) { ajouter_butin(e, 369); ajouter_butin(e, 369); ajouter_butin(e, 369); }
            // The same 370 dropped by any monster camped near (470, −4600).
            if (e.chef == CHEF_NOYE_GREVE) ajouter_butin(e, 370);
            // The same 372 that brigands near (40, −5010) can drop.
            if (e.chef == CHEF_ARRANT) ajouter_butin(e, 372);
            // Melehan's block fills up to eight entries: pick, 420, the optional second, the
            // potion, 373, two more potions and the optional weapon.
            if (e.chef == CHEF_MELEHAN)
            {
                // The same 373 that monsters near (−120, −5130) can drop.
                ajouter_butin(e, 373); // bannière de Mordred
                // Two more major potions, three in all with the one above.
                ajouter_butin(e, 86); ajouter_butin(e, 86); // potions
                // Same rule with base 412: 412 by default, 413 for warriors, 414 for druids.
                if (tirage() < 0.25f) ajouter_butin(e, 412 + ((J.archer.classe == CLS_GUERRIER) ? 1 : (J.archer.classe == CLS_DRUIDE) ? 2 : 0)); // arme de la classe (25 %)
            }
            // Coins are chosen by the first matching case. The bear chefs get two 74 and the wolf
            // chefs two 41 instead of coins, so they keep 0 coins. Melehan gets 160 to 239,
            // Tarquin and Claudas 120 to 179, other chefs of level 41 or more 70 to 109, Grognard
            // 30 to 54 and the rest 45 to 69.
            if (e.chef == CHEF_OURS_ROI || e.chef == CHEF_BRISECHENE) { ajouter_butin(e, 74); ajouter_butin(e, 74); } // peaux d'ours
            else if (e.chef == CHEF_ALPHA || e.chef == CHEF_BLANCHE || e.chef == CHEF_BRUME || e.chef == CHEF_GIVRECROC || e.chef == CHEF_GUEULE_LANDE || e.chef == CHEF_FAIMGRISE || e.chef == CHEF_GUEULE_BLANCHE) { ajouter_butin(e, 41); ajouter_butin(e, 41); } // fourrures de loup
            else if (e.chef == CHEF_MELEHAN) e.deniers = 160 + (int)(tirage() * 80);
            else if (e.chef == CHEF_TARQUIN || e.chef == CHEF_CLAUDAS) e.deniers = 120 + (int)(tirage() * 60);
            else if (e.niveau >= 41) e.deniers = 70 + (int)(tirage() * 40);
            else e.deniers = (e.chef == CHEF_GROGNARD ? 30 : 45) + (int)(tirage() * 25);
            // Ossian adds 47, the bone dust, on top of everything else.
            if (e.chef == CHEF_OSSIAN) ajouter_butin(e, 47); // poussière d'os
            // The Green Knight is handled last so its coins override the amount set above.
            if (e.chef == CHEF_VERT)
            {
                // 50% chance of a weapon for the player's class: 94 for warriors, 95 for druids,
                // 93 otherwise.
                if (tirage() < 0.5f) ajouter_butin(e, (J.archer.classe == CLS_GUERRIER) ? 94 : (J.archer.classe == CLS_DRUIDE) ? 95 : 93); // arme du Chevalier Vert
                // Overrides the coins set above: 90 to 139.
                e.deniers = 90 + (int)(tirage() * 50);
            }
            // Elites skip every rule that follows.
            return;
        }
        // --- Monstres ordinaires : objets propres à leur repaire ---
        float cx = e.camp.x, cz = e.camp.z;
        // Ordinary monsters first roll for items tied to their camp. Each test compares the camp's
        // x and z with a fixed point and radius through J.dist2d. tirage() runs only when the test
        // before it passes, so a line uses random numbers only for monsters that match it. Here:
        // 55% for 96 within 90 of (110, −40).
        if (J.dist2d(cx, cz, 110, -40) < 90 && tirage() < 0.55f) ajouter_butin(e, 96);
        // 50% for 98 within 90 of (430, −130); goblins camped there also roll for 351 further
        // down.
        if (J.dist2d(cx, cz, 430, -130) < 90 && tirage() < 0.50f) ajouter_butin(e, 98);
        // 25% for 97 within 90 of (−520, −60).
        if (J.dist2d(cx, cz, -520, -60) < 90 && tirage() < 0.25f) ajouter_butin(e, 97);
        // 40% for 99 within 90 of (−560, −930).
        if (J.dist2d(cx, cz, -560, -930) < 90 && tirage() < 0.40f) ajouter_butin(e, 99);
        // 50% for 131 within 110 of (470, −540).
        if (J.dist2d(cx, cz, 470, -540) < 110 && tirage() < 0.50f) ajouter_butin(e, 131);
        // 50% for 132 within 110 of (−480, −540); the roll for 170 below uses the same area, and
        // both happen on the same kill 17.5% of the time.
        if (J.dist2d(cx, cz, -480, -540) < 110 && tirage() < 0.50f) ajouter_butin(e, 132);
        // 45% for 133 within 90 of (380, −740).
        if (J.dist2d(cx, cz, 380, -740) < 90 && tirage() < 0.45f) ajouter_butin(e, 133);
        // A second, independent 35% roll in the (−480, −540) area, for 170.
        if (J.dist2d(cx, cz, -480, -540) < 110 && tirage() < 0.35f) ajouter_butin(e, 170);
        // Grey wolves only: 45% for 175 near (560, −950). The species test comes first, so other
        // species draw nothing here.
        if (e.espece == C_ennemis.LOUP_GRIS && J.dist2d(cx, cz, 560, -950) < 90 && tirage() < 0.45f) ajouter_butin(e, 175);
        // Knights only: 20% for 179 near (170, −835).
        if (e.espece == C_ennemis.CHEVALIER && J.dist2d(cx, cz, 170, -835) < 90 && tirage() < 0.20f) ajouter_butin(e, 179);
        // 50% for 135 within 90 of (−70, −1540); a skeleton there can roll four times here and in
        // the three lines for 330 to 332.
        if (J.dist2d(cx, cz, -70, -1540) < 90 && tirage() < 0.50f) ajouter_butin(e, 135);
        // 45% for 136 within 100 of (−470, −1790), where knights also roll for 334, 335 and 416.
        if (J.dist2d(cx, cz, -470, -1790) < 100 && tirage() < 0.45f) ajouter_butin(e, 136);
        // 40% for 183 within 90 of (590, −2300).
        if (J.dist2d(cx, cz, 590, -2300) < 90 && tirage() < 0.40f) ajouter_butin(e, 183);
        // 184 within 110 of (−560, −2235): 40% for goblins, 25% for other species.
        if (J.dist2d(cx, cz, -560, -2235) < 110 && tirage() < (e.espece == C_ennemis.GOBELIN ? 0.40f : 0.25f)) ajouter_butin(e, 184);
        // 185 within 90 of (90, −2385): 40% for skeleton archers, 30% for others.
        if (J.dist2d(cx, cz, 90, -2385) < 90 && tirage() < (e.espece == C_ennemis.SQUELETTE_ARCHER ? 0.40f : 0.30f)) ajouter_butin(e, 185);
        // 35% for 186 within 90 of (500, −2473.06).
        if (J.dist2d(cx, cz, 500, -2473.06f) < 90 && tirage() < 0.35f) ajouter_butin(e, 186);
        // Bone guardians only: 35% for 187 near (−400, −2483.44).
        if (e.espece == C_ennemis.GARDIEN_OS && J.dist2d(cx, cz, -400, -2483.44f) < 90 && tirage() < 0.35f) ajouter_butin(e, 187);
        // Knights only: 40% for 188 within 90 of (520, −2640).
        if (e.espece == C_ennemis.CHEVALIER && J.dist2d(cx, cz, 520, -2640) < 90 && tirage() < 0.40f) ajouter_butin(e, 188);
        // An independent 30% knight roll in the same area for 189; both items fall together 12% of
        // the time.
        if (e.espece == C_ennemis.CHEVALIER && J.dist2d(cx, cz, 520, -2640) < 90 && tirage() < 0.30f) ajouter_butin(e, 189);
        // Knights only: 20% for 190 within 110 of (−480, −2660).
        if (e.espece == C_ennemis.CHEVALIER && J.dist2d(cx, cz, -480, -2660) < 110 && tirage() < 0.20f) ajouter_butin(e, 190);
        // 191 in the same area: 30% for knights, 20% for other species.
        if (J.dist2d(cx, cz, -480, -2660) < 110 && tirage() < (e.espece == C_ennemis.CHEVALIER ? 0.30f : 0.20f)) ajouter_butin(e, 191);
        // 35% for 330 in the (−70, −1540) area, independent of the roll for 135.
        if (J.dist2d(cx, cz, -70, -1540) < 90 && tirage() < 0.35f) ajouter_butin(e, 330);
        // Skeletons only: 20% for 331 in the same area.
        if (e.espece == C_ennemis.SQUELETTE && J.dist2d(cx, cz, -70, -1540) < 90 && tirage() < 0.20f) ajouter_butin(e, 331);
        // Another independent 35% roll there, for 332.
        if (J.dist2d(cx, cz, -70, -1540) < 90 && tirage() < 0.35f) ajouter_butin(e, 332);
        // Bone guardians only: 40% for 333 within 90 of (40, −1720).
        if (e.espece == C_ennemis.GARDIEN_OS && J.dist2d(cx, cz, 40, -1720) < 90 && tirage() < 0.40f) ajouter_butin(e, 333);
        // Knights only: 35% for 334 within 100 of (−470, −1790).
        if (e.espece == C_ennemis.CHEVALIER && J.dist2d(cx, cz, -470, -1790) < 100 && tirage() < 0.35f) ajouter_butin(e, 334);
        // An independent 35% knight roll there for 335; both drop together 12.25% of the time.
        if (e.espece == C_ennemis.CHEVALIER && J.dist2d(cx, cz, -470, -1790) < 100 && tirage() < 0.35f) ajouter_butin(e, 335);
        // Skeletons only, within the small radius 40 of (0, −1875): 25% for 336.
        if (e.espece == C_ennemis.SQUELETTE && J.dist2d(cx, cz, 0, -1875) < 40 && tirage() < 0.25f) ajouter_butin(e, 336);
        // Boars only, tested on e.pos, where the boar died, instead of its camp: 40% for 350
        // within 160 of (360, −10).
        if (e.espece == C_ennemis.SANGLIER && J.dist2d(e.pos.x, e.pos.z, 360, -10) < 160 && tirage() < 0.40f) ajouter_butin(e, 350);
        // Goblins only: 40% for 351 in the (430, −130) area.
        if (e.espece == C_ennemis.GOBELIN && J.dist2d(cx, cz, 430, -130) < 90 && tirage() < 0.40f) ajouter_butin(e, 351);
        // Grey wolves only: 40% for 352 in the (110, −40) area.
        if (e.espece == C_ennemis.LOUP_GRIS && J.dist2d(cx, cz, 110, -40) < 90 && tirage() < 0.40f) ajouter_butin(e, 352);
        // Brigands only: 40% for 353 within 90 of (−224, −104).
        if (e.espece == C_ennemis.BRIGAND && J.dist2d(cx, cz, -224, -104) < 90 && tirage() < 0.40f) ajouter_butin(e, 353);
        // Any monster of level 5 to 10 outside an instance: 3% for 364, which is also in the alpha
        // and Brian lists.
        if (e.niveau >= 5 && e.niveau <= 10 && !e.instance && tirage() < 0.03f) ajouter_butin(e, 364); // (3 %)
        // Boars only, by position at death: 40% for 230 within 120 of (−540, −3150).
        if (e.espece == C_ennemis.SANGLIER && J.dist2d(e.pos.x, e.pos.z, -540, -3150) < 120 && tirage() < 0.40f) ajouter_butin(e, 230);
        // Brigands only: 35% for 231 within 110 of (390, −3330).
        if (e.espece == C_ennemis.BRIGAND && J.dist2d(cx, cz, 390, -3330) < 110 && tirage() < 0.35f) ajouter_butin(e, 231);
        // Independent 40% brigand roll in the same camp for 232.
        if (e.espece == C_ennemis.BRIGAND && J.dist2d(cx, cz, 390, -3330) < 110 && tirage() < 0.40f) ajouter_butin(e, 232);
        // Independent 30% brigand roll in the same camp for 233; one brigand can drop all three
        // pieces.
        if (e.espece == C_ennemis.BRIGAND && J.dist2d(cx, cz, 390, -3330) < 110 && tirage() < 0.30f) ajouter_butin(e, 233);
        // Grey wolves by camp: 30% for 234 within 90 of (−540, −3150).
        if (e.espece == C_ennemis.LOUP_GRIS && J.dist2d(cx, cz, -540, -3150) < 90 && tirage() < 0.30f) ajouter_butin(e, 234);
        // Skeletons only: 35% for 235 within 90 of (−60, −3280).
        if (e.espece == C_ennemis.SQUELETTE && J.dist2d(cx, cz, -60, -3280) < 90 && tirage() < 0.35f) ajouter_butin(e, 235);
        // Bone guardians only: 40% for 236 in the same area.
        if (e.espece == C_ennemis.GARDIEN_OS && J.dist2d(cx, cz, -60, -3280) < 90 && tirage() < 0.40f) ajouter_butin(e, 236);
        // Grey wolves only: 40% for 237 within 90 of (−500, −3430).
        if (e.espece == C_ennemis.LOUP_GRIS && J.dist2d(cx, cz, -500, -3430) < 90 && tirage() < 0.40f) ajouter_butin(e, 237);
        // Knights only: 20% for 238 within 110 of (−300, −3540); 418 below uses the same centre
        // with radius 90.
        if (e.espece == C_ennemis.CHEVALIER && J.dist2d(cx, cz, -300, -3540) < 110 && tirage() < 0.20f) ajouter_butin(e, 238);
        // 40% for 280 within 110 of (−360, −3900).
        if (J.dist2d(cx, cz, -360, -3900) < 110 && tirage() < 0.40f) ajouter_butin(e, 280);
        // 281 in the same area: 35% for grey wolves, 25% for others.
        if (J.dist2d(cx, cz, -360, -3900) < 110 && tirage() < (e.espece == C_ennemis.LOUP_GRIS ? 0.35f : 0.25f)) ajouter_butin(e, 281);
        // 40% for 282 within 90 of (−560, −4090).
        if (J.dist2d(cx, cz, -560, -4090) < 90 && tirage() < 0.40f) ajouter_butin(e, 282);
        // Skeletons only: 25% for 283 within 90 of (440, −4040).
        if (e.espece == C_ennemis.SQUELETTE && J.dist2d(cx, cz, 440, -4040) < 90 && tirage() < 0.25f) ajouter_butin(e, 283);
        // Independent 35% skeleton roll in the same area for 284.
        if (e.espece == C_ennemis.SQUELETTE && J.dist2d(cx, cz, 440, -4040) < 90 && tirage() < 0.35f) ajouter_butin(e, 284);
        // 285 within 90 of (40, −4080): 40% for skeleton archers, 35% for others.
        if (J.dist2d(cx, cz, 40, -4080) < 90 && tirage() < (e.espece == C_ennemis.SQUELETTE_ARCHER ? 0.40f : 0.35f)) ajouter_butin(e, 285);
        // Bone guardians only: 35% for 286 within 80 of (−260, −4260).
        if (e.espece == C_ennemis.GARDIEN_OS && J.dist2d(cx, cz, -260, -4260) < 80 && tirage() < 0.35f) ajouter_butin(e, 286);
        // 287 within 110 of (540, −4300): 35% for knights, 25% for others.
        if (J.dist2d(cx, cz, 540, -4300) < 110 && tirage() < (e.espece == C_ennemis.CHEVALIER ? 0.35f : 0.25f)) ajouter_butin(e, 287);
        // Knights only: an independent 20% roll there for 288.
        if (e.espece == C_ennemis.CHEVALIER && J.dist2d(cx, cz, 540, -4300) < 110 && tirage() < 0.20f) ajouter_butin(e, 288);
        // Knights only: 35% for 421 within 90 of (−470, −1100).
        if (e.espece == C_ennemis.CHEVALIER && J.dist2d(cx, cz, -470, -1100) < 90 && tirage() < 0.35f) ajouter_butin(e, 421);
        // Knights only: 20% for 416 within 90 of (−470, −1790), on top of the 334 and 335 rolls
        // above.
        if (e.espece == C_ennemis.CHEVALIER && J.dist2d(cx, cz, -470, -1790) < 90 && tirage() < 0.20f) ajouter_butin(e, 416);
        // Knights only: 20% for 418 within 90 of (−300, −3540).
        if (e.espece == C_ennemis.CHEVALIER && J.dist2d(cx, cz, -300, -3540) < 90 && tirage() < 0.20f) ajouter_butin(e, 418);
        // Brigands only: 40% for 423 within 90 of (40, −5010); the roll for 372 below uses the
        // same camp.
        if (e.espece == C_ennemis.BRIGAND && J.dist2d(cx, cz, 40, -5010) < 90 && tirage() < 0.40f) ajouter_butin(e, 423);
        // Boars only, by position at death: 40% for 365 within 140 of (−300, −4700).
        if (e.espece == C_ennemis.SANGLIER && J.dist2d(e.pos.x, e.pos.z, -300, -4700) < 140 && tirage() < 0.40f) ajouter_butin(e, 365);
        // Grey wolves by camp: 20% for 366 within 110 of (−300, −4700).
        if (e.espece == C_ennemis.LOUP_GRIS && J.dist2d(cx, cz, -300, -4700) < 110 && tirage() < 0.20f) ajouter_butin(e, 366);
        // Brigands only: 35% for 367 within 90 of (−650, −4880).
        if (e.espece == C_ennemis.BRIGAND && J.dist2d(cx, cz, -650, -4880) < 90 && tirage() < 0.35f) ajouter_butin(e, 367);
        // Independent 35% brigand roll in the same camp for 368.
        if (e.espece == C_ennemis.BRIGAND && J.dist2d(cx, cz, -650, -4880) < 90 && tirage() < 0.35f) ajouter_butin(e, 368);
        // Brigands only: 40% for 369 within 90 of (−520, −5110).
        if (e.espece == C_ennemis.BRIGAND && J.dist2d(cx, cz, -520, -5110) < 90 && tirage() < 0.40f) ajouter_butin(e, 369);
        // Any species: 35% for 370 within 90 of (470, −4600).
        if (J.dist2d(cx, cz, 470, -4600) < 90 && tirage() < 0.35f) ajouter_butin(e, 370);
        // Grey wolves only: 20% for 371 within 90 of (420, −5080).
        if (e.espece == C_ennemis.LOUP_GRIS && J.dist2d(cx, cz, 420, -5080) < 90 && tirage() < 0.20f) ajouter_butin(e, 371);
        // Brigands only: an independent 40% roll in the (40, −5010) camp for 372.
        if (e.espece == C_ennemis.BRIGAND && J.dist2d(cx, cz, 40, -5010) < 90 && tirage() < 0.40f) ajouter_butin(e, 372);
        // 373 within 110 of (−120, −5130): 35% for knights, 25% for others.
        if (J.dist2d(cx, cz, -120, -5130) < 110 && tirage() < (e.espece == C_ennemis.CHEVALIER ? 0.35f : 0.25f)) ajouter_butin(e, 373);
        // Knights only: 20% for 374 in the same area.
        if (e.espece == C_ennemis.CHEVALIER && J.dist2d(cx, cz, -120, -5130) < 110 && tirage() < 0.20f) ajouter_butin(e, 374);
        // Inside instance 1, 8% of kills add one of the five sanctuary pieces.
        if (e.instance && C_instance.instance_courante == 1 && tirage() < 0.08f) ajouter_butin(e, au_choix(butin_generer_sanctuaire, butin_generer_sanctuaire.Length));
        // From level 21 up, for species that J.est_boss does not flag: a chance at zone equipment
        // and at a major potion.
        if (e.niveau >= 21 && !J.est_boss(e.espece))
        {
            // 6% chance, after which the level chooses the list.
            if (tirage() < 0.06f) // équipement de la zone (ordinaires seulement)
            {
                // Bands: 61 and up douvres, 51 to 60 terre_gaste, 41 to 50 norgales, 31 to 40
                // gorre, 21 to 30 avalon.
                if (e.niveau >= 61) ajouter_butin(e, au_choix(butin_generer_douvres, butin_generer_douvres.Length));
                else if (e.niveau >= 51) ajouter_butin(e, au_choix(butin_generer_terre_gaste, butin_generer_terre_gaste.Length));
                else if (e.niveau >= 41) ajouter_butin(e, au_choix(butin_generer_norgales, butin_generer_norgales.Length));
                else if (e.niveau >= 31) ajouter_butin(e, au_choix(butin_generer_gorre, butin_generer_gorre.Length));
                else ajouter_butin(e, au_choix(butin_generer_avalon, butin_generer_avalon.Length));
            }
            // A separate 20% roll, independent of the 6% equipment roll.
            if (tirage() < 0.2f) ajouter_butin(e, 86); // potion de soin majeure
        }
        // Species-specific drops and coins; species without a case of their own use the default.
        switch (e.espece)
        {
            // Beasts (boar, wolf, bear) set no coins, so they keep the 0 set at the start and the
            // tripling below changes nothing for them.
            case C_ennemis.SANGLIER: // sanglier
                // 45% for 10.
                if (tirage() < 0.45f) ajouter_butin(e, 10);
                // 30% for 11, rolled independently.
                if (tirage() < 0.30f) ajouter_butin(e, 11);
                // 14% for one piece from the simple list.
                if (tirage() < 0.14f) ajouter_butin(e, au_choix(butin_generer_simple, butin_generer_simple.Length));
                break;
            // Wolves: 50% for 41, 40% for 42, 6% for 40, and 10% for the wolf list.
            case C_ennemis.LOUP_GRIS: // loup
                if (tirage() < 0.5f) ajouter_butin(e, 41);
                if (tirage() < 0.4f) ajouter_butin(e, 42);
                // Rare 6% roll for 40, which is also in Alpha's list.
                if (tirage() < 0.06f) ajouter_butin(e, 40);
                // 10% for one of the four wolf-list pieces.
                if (tirage() < 0.1f) ajouter_butin(e, au_choix(butin_generer_loup, butin_generer_loup.Length));
                break;
            // Bears: 45% each for 74 and 75, and 14% for the bear list.
            case C_ennemis.OURS: // ours
                if (tirage() < 0.45f) ajouter_butin(e, 74);
                // Independent of the 74 roll, so both fall together about 20% of the time.
                if (tirage() < 0.45f) ajouter_butin(e, 75);
                // 14% for one piece of the bear list.
                if (tirage() < 0.14f) ajouter_butin(e, au_choix(butin_generer_ours, butin_generer_ours.Length));
                break;
            // Knights: coins, 55% for 76, 30% for the knight list and 18% for a potion.
            case C_ennemis.CHEVALIER:
                // Coins 14 to 37.
                e.deniers = 14 + (int)(tirage() * 24f);
                // 55% for 76.
                if (tirage() < 0.55f) ajouter_butin(e, 76);
                // 30% for a piece of the knight list.
                if (tirage() < 0.30f) ajouter_butin(e, au_choix(butin_generer_chevalier, butin_generer_chevalier.Length));
                // 18% for a potion, then 70% the ordinary one: 27 drops 12.6% of the time and 86
                // 5.4%.
                if (tirage() < 0.18f) ajouter_butin(e, (tirage() < 0.70f) ? 27 : 86); // potion, le plus souvent ordinaire
                break;
            // Brigands: coins, 35% for the brigand list and 20% for a potion.
            case C_ennemis.BRIGAND:
                // Coins 8 to 25.
                e.deniers = 8 + (int)(tirage() * 18f);
                // 35% for one of the thirteen brigand-list entries.
                if (tirage() < 0.35f) ajouter_butin(e, au_choix(butin_generer_brigand, butin_generer_brigand.Length));
                // 20% for a potion: 26 drops 14% of the time, 27 6%.
                if (tirage() < 0.20f) ajouter_butin(e, (tirage() < 0.70f) ? 26 : 27); // potion mineure / de soin
                break;
            // The three skeleton species share one case.
            case C_ennemis.SQUELETTE:
            case C_ennemis.SQUELETTE_ARCHER:
            case C_ennemis.GARDIEN_OS:
                // Coins: bone guardians 18 to 37, the other skeletons 10 to 29.
                e.deniers = (e.espece == C_ennemis.GARDIEN_OS ? 18 : 10) + (int)(tirage() * 20f);
                // 40% for 47.
                if (tirage() < 0.40f) ajouter_butin(e, 47);
                // The skeleton list: 40% for bone guardians, 22% for the other two species.
                if (tirage() < ((e.espece == C_ennemis.GARDIEN_OS) ? 0.40f : 0.22f)) ajouter_butin(e, au_choix(butin_generer_squelette, butin_generer_squelette.Length));
                // 25% for 27.
                if (tirage() < 0.25f) ajouter_butin(e, 27); // une potion de soin
                break;
            // Draws the first piece, then draws again until the second differs; the loop always
            // ends because the list holds five distinct ids. Two 27 potions and 120 to 179 coins
            // follow.
            case C_ennemis.BREHUS: // deux pièces de la parure du Val sans Retour
                { int bp = au_choix(butin_generer_parure, butin_generer_parure.Length), bp2 = bp; while (bp2 == bp) bp2 = au_choix(butin_generer_parure, butin_generer_parure.Length); ajouter_butin(e, bp); ajouter_butin(e, bp2); ajouter_butin(e, 27); ajouter_butin(e, 27); e.deniers = 120 + (int)(tirage() * 60); break; }
            // 137 first, then two different ids from the three sanctuary pieces plus the class
            // weapon (162 for warriors, 163 for druids, 161 otherwise), two major potions and 400
            // to 549 coins.
            case C_ennemis.ACCOLON: // fourreau d'Excalibur et deux pièces de la parure du Sanctuaire
                { ajouter_butin(e, 137); int fo = (J.archer.classe == CLS_GUERRIER) ? 162 : (J.archer.classe == CLS_DRUIDE) ? 163 : 161; int[] fparure = new int[] { 165, 166, 167, fo }; int fp = au_choix(fparure, fparure.Length), fp2 = fp; while (fp2 == fp) fp2 = au_choix(fparure, fparure.Length); ajouter_butin(e, fp); ajouter_butin(e, fp2); ajouter_butin(e, 86); ajouter_butin(e, 86); e.deniers = 400 + (int)(tirage() * 150); break; }
            // Every other species.
            default:
                // Coins 3 to 14.
                e.deniers = 3 + (int)(tirage() * 12);
                // 25% for 25.
                if (tirage() < 0.25f) ajouter_butin(e, 25);
                // 40% for one of the sixteen common-list entries.
                if (tirage() < 0.4f) ajouter_butin(e, au_choix(butin_generer_commun, butin_generer_commun.Length));
                // Rare 5% roll for 3.
                if (tirage() < 0.05f) ajouter_butin(e, 3);
                // 15% for the minor potion 26.
                if (tirage() < 0.15f) ajouter_butin(e, 26);
                // The species rolls are done; only the coin tripling remains.
                break;
        }
        // Non-boss monsters of level 21 and up triple their coins: a level-25 brigand's 8 to 25
        // becomes 24 to 75. Elites never reach this line.
        if (e.niveau >= 21 && !J.est_boss(e.espece)) e.deniers *= 3;
    }

    // ================================================================== //
    //  RENDU 2D — overlays (pas de police TTF : pictogrammes pixel art) //
    // ================================================================== //
    static Coul4 teinte(v3 c, float k, float a) { return J.C4(J.minf(c.x * k, 1f), J.minf(c.y * k, 1f), J.minf(c.z * k, 1f), a); }

    // Dessine un pictogramme 16×16, un peu plus sombre vers le bas
    public static void dessiner_picto(int type, float x, float y, float taille, v3 c, v3 accent, float alpha = 1f)
    {
        // type here is a PICTOS row, chosen by picto_objet, and not always the item's type; rows
        // outside the table draw nothing.
        if (type < 0 || type >= PICTOS.GetLength(0)) return;
        // Size of one cell: an icon of size 32 gives cells of 2.
        float px = taille / 16f;
        // Rows top to bottom; l also drives the shading below.
        for (int l = 0; l < 16; l++)
        {
            // Each row is a 16-character string holding one character per cell.
            string ligne = PICTOS[type, l];
            // Reads exactly 16 characters, so every row string must be at least that long.
            for (int k = 0; k < 16; k++)
            {
                // col is set by each case; characters without a case never reach its use.
                Coul4 col;
                // Cell codes as listed above PICTOS.
                switch (ligne[k])
                {
                    // Outline cells are near-black whatever the item's colours.
                    case 'o': col = J.C4(0.06f, 0.05f, 0.04f, alpha); break;
                    // Base colour at its own brightness.
                    case '#': col = teinte(c, 1f, alpha); break;
                    // Light cells scale the colour by 1.4, each channel clamped to 1 in teinte.
                    case '+': col = teinte(c, 1.4f, alpha); break;
                    // Dark cells scale it by 0.62.
                    case '-': col = teinte(c, 0.62f, alpha); break;
                    // '*' uses the item colour for rows 7 (finger) and 2 (neck) and gold for every
                    // other row.
                    case '*': col = teinte((type == 7 || type == 2) ? c : OR_C, 1f, alpha); break;
                    // Accent colour brightened by 1.15.
                    case 'g': col = teinte(accent, 1.15f, alpha); break;
                    // '.' and any other character are transparent and skip drawing.
                    default: continue;
                }
                // Vertical shading from 1.08 on the top row down to 0.92 on row 15; row 7 gets
                // about 1.005.
                float ombre = 1.08f - 0.16f * l / 15f;
                // Clamped again, since the factor 1.08 can push a bright channel past 1.
                col.r = J.minf(col.r * ombre, 1f);
                // Same scaling and clamp for green.
                col.g = J.minf(col.g * ombre, 1f);
                // Same scaling and clamp for blue.
                col.b = J.minf(col.b * ombre, 1f);
                // Each cell is drawn half a unit larger than its step so neighbouring squares
                // overlap and no gaps show between them.
                J.ui_rect(x + k * px, y + l * px, px + 0.5f, px + 0.5f, col);
            }
        }
    }

    // Pictogrammes : o contour, # teinte, + clair, - sombre, * or (ou teinte), g accent
    static readonly string[,] PICTOS = new string[,] {
 { // 0 tête
 "................", "......oooo......", "....oo++##oo....", "...o++####--o...",
 "..o+######---o..", "..o+#######--o..", ".o+########---o.", ".o#####**####-o.",
 ".o***********-o.", ".oo#o..**..o#oo.", "..o#o..**..o#o..", "..o#o..oo..o#o..",
 "..oo........oo..", "................", "................", "................"},
 { // 1 épaules
 "................", "................", ".....oooooo.....", "...oo++####oo...",
 "..o++########o..", ".o+#####**###-o.", ".o+##########-o.", ".o************o.",
 ".o-##########-o.", "..o----------o..", "..o**********o..", "...o--------o...",
 "....oooooooo....", "................", "................", "................"},
 { // 2 cou
 "................", ".o............o.", ".*o..........o*.", "..*o........o*..",
 "...*o......o*...", "....*o....o*....", ".....*o..o*.....", "......*oo*......",
 ".....oo**oo.....", "....o*gggg*o....", "....o*g++g*o....", "....o*gggg*o....",
 ".....o*gg*o.....", "......o**o......", ".......oo.......", "................"},
 { // 3 torse
 "................", "...ooo....ooo...", "..o++#oooo#--o..", ".o++###**###--o.",
 ".o+####**####-o.", ".oo+###**###-oo.", "..o+###**###-o..", "..o+########-o..",
 "..o+########-o..", "..o**********o..", "..o+########-o..", "..o+########-o..",
 "..o#########-o..", "..oooooooooooo..", "................", "................"},
 { // 4 mains
 "................", ".....o.o.o......", "....o+o+o+o.....", "....o+o#o#o.o...",
 "....o+o#o#oo+o..", "....o+#####o#o..", "....o+#######o..", "....o+######o...",
 "....o+#####-o...", "....o+#####-o...", "....o*******o...", "....o-#####-o...",
 "....o-#####-o...", ".....ooooooo....", "................", "................"},
 { // 5 poignets
 "................", "................", "....oooooooo....", "...o*+######o...",
 "...o*+##o##-o...", "...o*+#####-o...", "...o*+##o##-o...", "...o*+#####-o...",
 "...o*+##o##-o...", "...o*+#####-o...", "...o*+######o...", "....oooooooo....",
 "................", "................", "................", "................"},
 { // 6 taille
 "................", "................", "................", "................",
 "................", "oooooooooooooooo", "+###oo****oo###+", "####o*o..o*o####",
 "####o*o..o*o####", "-###oo****oo###-", "oooooooooooooooo", "................",
 "................", "................", "................", "................"},
 { // 7 doigt
 "................", "................", "......oooo......", ".....oggggo.....",
 ".....og++go.....", "......oggo......", ".....o#oo#o.....", "....o+o..o#o....",
 "...o+o....o#o...", "...o+o....o#o...", "...o+o....o-o...", "....o+o..o-o....",
 ".....o#--#o.....", "......oooo......", "................", "................"},
 { // 8 jambes
 "................", "..oooooooooooo..", "..o**********o..", "..o+####o###-o..",
 "..o+###o.o##-o..", "..o+##o...o#-o..", "..o+##o...o#-o..", "..o+##o...o#-o..",
 "..o+##o...o#-o..", "..o+##o...o#-o..", "..o+##o...o#-o..", "..o+##o...o#-o..",
 "..o###o...o##o..", "..ooooo...oooo..", "................", "................"},
 { // 9 pieds
 "................", "....ooooo.......", "....o+##o.......", "....o+##o.......",
 "....o+##o.......", "....o+##o.......", "....o****o......", "....o+###o......",
 "....o+###-oo....", "...o++####--o...", "...o+########o..", "...o+#########o.",
 "...o----------o.", "...ooooooooooo..", "................", "................"},
 { // 10 divers
 "................", "............oo..", "...........o+o..", "..........o+#o..",
 ".........o+#o...", "........o+#o....", ".......o+#-o....", "......o+#-o.....",
 ".....o+#-o......", "....o+#-o.......", "...o##-o........", "..o#--o.........",
 "..oooo..........", "................", "................", "................"},
 { // 11 matériau
 "................", "................", "...oo.....oo....", "..o+#o...o#-o...",
 "..o+##ooo##-o...", "...o+######o....", "...o+######-o...", "..o+#######-o...",
 "..o+########o...", "..o+#######-o...", "...o+#####-o....", "..o+##o.o##-o...",
 "..oooo...oooo...", "................", "................", "................"},
 { // 12 bourse
 "................", "......o..o......", ".....o*oo*o.....", "......o**o......",
 ".....oo**oo.....", "....o-####-o....", "...o+######-o...", "..o+###**###-o..",
 "..o+##*##*##-o..", "..o+###**###-o..", "..o+########-o..", "..o+########-o..",
 "...o-######-o...", "....oooooooo....", "................", "................"},
 { // 13 potion
 "................", "......oooo......", "......o--o......", "......o++o......",
 ".......oo.......", "......o..o......", ".....o+..-o.....", "....o+####-o....",
 "...o+######-o...", "...o+#g####-o...", "...o#gg#####o...", "...o########o...",
 "....o######o....", ".....oooooo.....", "................", "................"},
 { // 14 arc
 "................", "............ooo.", "...........o*+o.", "..........o*+o..",
 ".........o*+o...", "........o#+o....", ".......o#+o.....", "......o#+o......",
 ".....o#+o.......", "....o#+o........", "..oo#+o.........", ".o+o#o..........",
 ".o+++o..........", "..ooo...........", "................", "................"},
 { // 15
 "................", "..o.....o.....o.", "..*o....*o....*o", "..o#o...o#o...o#",
 ".o#o...o#o...o#o", "o#o...o#o...o#o.", "#o...o#o...o#o..", "o...o#o...o#o...",
 "...o#o...o#o....", "..o#o...o#o.....", ".o+o...o+o......", "o++o..o++o......",
 "ooo...ooo.......", "................", "................", "................"},
 { // 16
 "................", "................", "..o.o.o..o.o.o..", "..o#o#o..o#o#o..",
 "...o#o#oo#o#o...", "...o-#######-o..", "..o+####**###-o.", "..o+###*oo*##-o.",
 "..o+####**###-o.", "...o-#######-o..", "....oooooooooo..", "......o--o......",
 "......oooo......", "................", "................", "................"},
 { // 17 épée
 "....o........o..", "..oo*o......o+o.", ".o*oo......o++#o", ".ooo......o++#o.",
 "o*o*o....o++#o..", ".o.o....o++#o...", "...o...o++#o....", "..o*o.o++#o.....",
 "...o*o++#o......", "....o*+#o.......", "....o-*o........", "...o-oo*o.......",
 "..o-o..o........", ".o*o............", "..o.............", "................"},
 { // 18
 "................", "................", "................", ".........oooo...",
 ".oooo...o++--o..", "o****o.o+####-o.", ".oooo.o+######-o", "ooooo.o+##**##-o",
 "*****o+###**###-", "ooooo.o+##**##-o", ".oooo.o+######-o", "o****o.o+####-o.",
 ".oooo...o++--o..", ".........oooo...", "................", "................"},
 { // 19
 "................", ".....ooooooo....", "...oo++#+#++o.o.", "..o++oooooo##o#o",
 ".o+#o....o+#+#o.", ".o+o....o+#oo#o.", ".o#o...o+#o..o..", ".o+o..o+#o......",
 ".o+ooo+#o.......", ".o+o*+#o........", ".o+o+*o.....o...", ".o#+#o*o...o#o..",
 "..o+#oo*ooo++o..", "...oo+#++#+#o...", ".....ooooooo....", "................"},
 { // 20
 "................", "..........oooo..", "........oo+++#o.", "......oo++####o.",
 ".....o++#####-o.", "....o+####**#-o.", "...o+####*##-o..", "...o+###*###-o..",
 "..o+###*###-o...", "..o+##*####-o...", "..o#*#####-o....", "..o*-----oo.....",
 ".o*ooooooo......", "o*o.............", "oo..............", "................"},
 { // 21
 "................", "..o.......o.....", ".o#o..o..o#o....", ".o#o.o#o.o#o..o.",
 "..o#o#-oo#o..o#o", "..o#*#o.o#o.o#o.", "o.o###o..o#o#o..", "#oo#-#o..o##-o..",
 "o#o#o#oo.o#o#o..", ".o###o#o.o#oo#o.", "..o#ooo#o#o..o#o", "..o#o..o##o...o.",
 "..o#o...o#o.....", ".o##o...o#o.....", ".oooo...ooo.....", "................"},
 { // 22
 "................", "..o..........o..", ".o#o........o#o.", ".o##o......o##o.",
 ".o+##oooooo##-o.", ".o+##########-o.", "..o+#*####*#-o..", "..o+#g####g#-o..",
 "..o+########-o..", "...o+##++##-o...", "...o+#+oo+#-o...", "....o+#oo#-o....",
 "....o+####-o....", ".....o+##-o.....", "......oooo......", "................"},
 { // 23 bâton
 "................", "...........ooo..", "..........ogggo.", "..........og+go.",
 "..........ogggo.", ".........o*ooo..", "........o#+o....", ".......o#+o.....",
 "......o#+o......", ".....o#+o.......", "....o#+o........", "...o#+o.........",
 "..o#+o..........", ".o#+o...........", ".ooo............", "................"},
 { // 24 herbe
 "................", "......oo........", ".....o**o.......", "....o*gg*o......",
 ".....o**o..oo...", "......o#o.o++o..", "..oo..o#oo+##o..", ".o++o.o#o###o...",
 ".o+##oo#o#oo....", "..o###o#oo......", "...oo#o#o.......", ".....o#o........",
 ".....o#o........", ".....o-o........", "......oo........", "................"},
 { // 25 minerai
 "................", "................", ".......oo.......", "......o+go......",
 "...oo.o+go.oo...", "..o+go.oo.o+go..", "..o+go.oooo+go..", "...oooo++##oo...",
 "..o+++######-o..", ".o++###*##*##-o.", ".o+####**####-o.", ".o-#########--o.",
 "..o----------o..", "...oooooooooo...", "................", "................"},
 { // 26 arme
 "................", "............ooo.", "...........o++o.", "..........o++#o.",
 ".........o++#o..", "........o++#o...", ".......o++#o....", "..oo..o++#o.....",
 "..o*oo++#o......", "...o*o+#o.......", "....o*oo........", "...o*oo*o.......",
 "..o*o..o*o......", ".o-o....oo......", ".oo.............", "................"},
 { // 27
 "..........o.....", ".........o*o..o.", "....o...o*+*oo*o", "...o*o..o*+**+*o",
 "...o**o.o*+++*o.", "....o+*oo*+++o..", ".....o+**++#o...", "......o+++#o....",
 ".....o+#+#o.....", "....o+#o.oo.....", "...o+#o.........", "..o+#o..........",
 ".o##o...........", ".o-o............", "..o.............", "................"},
 { // 28
 ".......oo.......", "....o..o+o..o...", "...o+o.o+o.o+o..", "....o+oo+oo+o...",
 ".oo..o++++#o..oo", "o++oo.o+#+o.oo+o", ".oo+++++#+++++o.", "...oo#+ggg+#oo..",
 ".oo+++++#+++++o.", "o++oo.o+#+o.oo+o", ".oo..o++++#o..oo", "....o+oo+oo+o...",
 "...o+o.o+o.o+o..", "....o..o+o..o...", ".......oo.......", "................"},
 { // 29
 "...........ooo..", "..........o*+o..", ".....ooo.o*+o...", "....o*+oo*+o....",
 "...o*+o.o+o.....", "..o*+o.o+o......", "..o+o.o+o.......", ".o+o.o+o........",
 "o+o.o+o.........", "o+oo+o..........", ".oo+o...........", ".o+o............",
 "o++o............", "oooo............", "................", "................"},
 { // 30
 "................", "....oooooo......", "...o++####o.....", "..o+#oooo##o....",
 ".o+#o-**-o#-o...", ".o#o-*gg*-o#o...", "oo#o*gg+g*o#-o..", "*o*o*gg+g*o*o*oo",
 "oo#o*ggg*-o#-o+o", ".o#o-*gg*-o#o..o", ".o-#o-**-o#-o...", "..o-#oooo#-o....",
 "...o------o.....", "....oooooo......", "................", "................"},
 { // 31
 ".o...o...o...o..", ".*o..*o..*o..*o.", ".o+o.o+o.o+o.o+o", "..o#o.o#o.o#o.o#",
 ".o.o#o.o#o.o#o.o", "o*o.o-o.o-o.o-o.", ".o+o.oo..oo..oo.", "..o#o..o...o....",
 "...o#o.*o..*o...", "....o-ooo+o.o+o.", ".....oo..o#o.o#o", "..........o#o.o#",
 "...........o-o.o", "............oo..", "................", "................"},
 { // 32
 "................", ".oooooooooooo...", ".o**********o...", ".o+###**###-o..o",
 ".o+###**###-o.o+", ".o+###**###-oo+o", ".o**********o+o.", ".o+###**###-oo+o",
 ".o+###**###-o.o+", "..o+##**##-o...o", "..o+##**##-o....", "...o+#**#-o.....",
 "....o+**-o......", ".....o**o.......", "......oo........", "................"},
 { // 33
 "................", "...........o....", "....oooo....o...", "...o+##-o....o..",
 "..o+####-oo...o.", ".o+#####--o.o..o", ".o+##oo##-o..o.o", ".o+#o**o#-o..o.o",
 ".o+##oo##-o..o.o", ".o+#####--o.o..o", "..o+####-oo...o.", "...o+##-o....o..",
 "....oooo....o...", "...........o....", "................", "................"},
 { // 34
 ".............oo.", "............o+o.", "...........o+#o.", "..........o+#o..",
 ".........o+#o...", "........o+#o....", "...o...o+#o.....", "..o#o.o+#o......",
 ".o###o+#o.......", ".o#+#oo-o.......", ".o##+#o-oo......", "..o###o..o......",
 "...o#o...o#o....", "....o...o###o...", "........o##+o...", ".........ooo...."},
 { // 35
 "................", "..oooo....oooo..", ".o+##-o..o+##-o.", "o+####-oo+####-o",
 "o+#####--#####-o", "o+#####**#####-o", "o+####****####-o", ".o+##******##-o.",
 "..o+##****##-o..", "...o+##**##-o...", "....o+####-o....", ".....o+##-o.....",
 "......o+-o......", ".......oo.......", "................", "................"},
 { // 36
 "................", ".......oooo.....", "....ooo++##oo...", "...o+++###--o...",
 "..o++####---o...", "..o+####----o...", "...oooo#o--o....", "......o*oooo....",
 "......o*o.......", "......o*o.......", "......o*o.......", "......o*o.......",
 "......o*o.......", "......o-o.......", "......ooo.......", "................"},
 { // 37
 ".......o........", "...o...*...o....", "....o..*..o.....", ".....oooooo.....",
 "..o.o+++###o.o..", "...o++*****#o...", ".**o+**ggg*#o**.", "...o+*gg+g*#o...",
 "..o.o+*ggg*#oo..", "....o+*****#o...", ".....o-----o....", ".....oooooo.....",
 "....o..*..o.....", "...o...*...o....", ".......o........", "................"},
 { // 38
 "................", "..........oooo..", "........oo+++o..", ".......o++###o..",
 "......o+##*##o..", ".....o+##*##-o..", "....o+##*##-o...", "....o+#*##-o.oo.",
 "....o+*##-o.o*o.", "...o+*##-oooo*oo", "...o*--oo.o*****", "..o*oo....oooo*o",
 ".o*o.........o*o", "o*o...........o.", "oo..............", "................"},
 { // 39
 "................", "..o.....o.......", ".ogo...o*o...o..", "..o.....o...ogo.",
 ".......o....o...", "...o..ogo.......", "..ogo..o...o....", "...o.......*....",
 ".......o..o*o...", "......o*o..o....", ".o.....o.....o..", "ogo.........o*o.",
 ".o....o......o..", ".....ogo..o.....", "......o..ogo....", "..........o....."},
 { // 40
 "................", ".....oooooo.....", "...oo++###-oo...", "..o+#o....o#-o..",
 ".o+o..oooo..o-o.", ".o#o.o+##-o.o#o.", "o+o.o+#**#-o.o-o", "o#o.o#*gg*#o.o#o",
 "o#o.o#*gg*#o.o#o", "o+o.o-#**#-o.o-o", ".o#o.o-##-o.o#o.", ".o-o..oooo..o-o.",
 "..o-#o....o#-o..", "...oo-----ooo...", ".....oooooo.....", "................"},
 { // 41
 "................", ".......oo.......", "......o+-o......", "......o+#o......",
 ".....o+##-o.....", ".....o+##-o.....", "....o+####-o....", "...o+######-o...",
 "...o+###g##-o...", "..o+###g+g##-o..", "..o+####g###-o..", "..o+########-o..",
 "...o+######-o...", "....o------o....", ".....oooooo.....", "................"},
 { // 42 pain
 "................", "................", "................", ".....oooooo.....",
 "...oo++++++oo...", "..o++#+##+#++o..", ".o++#-+#-+#-++o.", ".o+#-+#-+#-+##o.",
 ".o##+#-+#-+###o.", ".o############o.", "..o-########-o..", "...oo------oo...",
 ".....oooooo.....", "................", "................", "................"},
 { // 43 fruits
 "................", ".......o.gg.....", ".......ogggg....", "......o.gg......",
 "...ooo.o.ooo....", "..o++#####--o...", ".o+++######--o..", ".o++#######--o..",
 ".o+########--o..", ".o#########--o..", ".o########---o..", "..o#######--o...",
 "..o-######--o...", "...oo-----oo....", ".....ooooo......", "................"},
 { // 44 légumes
 "..........g.g...", ".........gg.gg..", "..........ggg...", ".........oooo...",
 "........o++#o...", ".......o++##o...", "......o+###o....", ".....o+##-o.....",
 "....o+##-o......", "....o##-o.......", "...o##-o........", "...o#-o.........",
 "..o#-o..........", "..o-o...........", "..oo............", "................"},
 { // 45 fromage
 "................", "................", "................", "..........oo....",
 "........oo++o...", "......oo+++#o...", "....oo++++##o...", "..oo+++++###o...",
 ".o##########o...", ".o#-##-###-#o...", ".o####-#####o...", ".o#-####-##-o...",
 ".o##########o...", ".oooooooooooo...", "................", "................"},
 { // 46 boisson
 "................", "......oooo......", "......o--o......", "......o##o......",
 ".....o+###o.....", "....o++####o....", "...o++######o...", "...o+#######o...",
 "...o+#######o...", "...o########o...", "...o#######-o...", "...o######--o...",
 "....o------o....", ".....oooooo.....", "................", "................"},
 { // 47 ragoût
 "................", ".....+...+......", "......+...+.....", ".....+...+......",
 "................", ".oooooooooooooo.", ".o+#+##+#+##+#o.", ".o------------o.",
 "..o**********o..", "..o##########o..", "...o########o...", "....o######o....",
 ".....oooooo.....", "................", "................", "................"},
 { // 48 pierre de rappel
 "................", ".....oooooo.....", "...oo++++##oo...", "..o++++####--o..",
 ".o++##gg###---o.", ".o+###gg####--o.", ".o+#g#gg#g##--o.", ".o+##ggggg###-o.",
 ".o+###gg####--o.", ".o+###gg###---o.", ".o####gg##----o.", "..o###gg#----o..",
 "...oo######oo...", ".....oooooo.....", "................", "................"}
    };
}
