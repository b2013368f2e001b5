/*
 * Describes the quest givers and their tasks as fixed data, plus a separate mutable record for a
 * giver in play. DefDonneur groups a giver's names, dialogue lines, appearance values and up to
 * six QueteD entries; each QueteD holds one goal, its rewards, its three lines of dialogue and a
 * spot on the map. The static constructor fills DEF the first time the class is used. A DEF index
 * plus one is the value visit goals store in rendre_chez to name the giver they lead to. Donneur
 * carries a model, face, materials, timers and counters that start fresh or as passed to its
 * constructor.
 */
using System;
using static J;

public static partial class C_donneurs
{
    // Six tâches par donneur.
    public class QueteD
    {
        /// <summary>
        /// titre is the goal's heading and libelle the short label of what is counted or done:
        /// "Loups gris abattus" on a kill goal, "Poussière d'os" on items to bring back, "Aller
        /// voir Gauvain" on a visit. Both stay null when the constructor receives null, which no
        /// DEF entry passes.
        /// </summary>
        public string titre, libelle;
        /// <summary>
        /// espece sets the kind of goal. In DEF, -1 marks a collection goal and -2 a visit to
        /// another giver; 0 and positive values appear on kill goals, and goals against the same
        /// sort of foe reuse one value (the wolf hunts of entries 0, 8 and 39 all use 2, the bear
        /// hunts of entries 3, 22 and 30 all use 9). chef is 0 except on goals against one named
        /// foe, where it is nonzero and objectif is 1.
        /// </summary>
        public int espece, chef;
        /// <summary>
        /// Nonzero on exactly the goals whose espece is -1 and zero on every kill and visit goal in
        /// DEF. No two collection goals in DEF share a value, even where two givers both ask for
        /// sacks of grain (entries 9 and 43).
        /// </summary>
        public int collecte;
        /// <summary>
        /// How many kills, items or arrivals close the goal. DEF uses 1 for single foes, single
        /// items and every visit, and counts from 3 to 10 otherwise, such as 8 wolves for entry 0
        /// or 10 handfuls of bone dust for entry 2.
        /// </summary>
        public int objectif;
        /// <summary>
        /// xp runs from 190 (the first tasks of entries 6 and 43) to 15040 (entry 51's last goal).
        /// objet is -1 on a few goals, such as entry 16's third and entry 23's sixth, and positive
        /// elsewhere. niveau never goes down along any giver's list, from 2 on the earliest tasks
        /// to 70 on the last; across the Blaise entries (2, then 52 to 57) it climbs from 8 to 70
        /// without a drop, 12 to 18, 22 to 23, 31 to 34 and so on between entries.
        /// </summary>
        public int xp, objet, niveau;
        /// <summary>
        /// offre is the request, cours the reminder while the goal is open, fin the words once it
        /// is done. Reminders for counted goals put %d before the noun and %s right after it
        /// ("Encore %d loup%s gris."), while reminders for a single foe, item or visit carry no
        /// format code at all.
        /// </summary>
        public string offre, cours, fin;
        /// <summary>
        /// Place label; on visit goals it starts with the name of the giver to meet ("Sire Gauvain,
        /// à l'orée de la Gaste"). Several goals share both label and spot: "Le fort de la Lune
        /// noire" at -520, -60 serves entries 1 and 4, and "Les jardins de Morgane" at -470, -1790
        /// serves entries 15, 16, 41, 42 and 53.
        /// </summary>
        public string lieu;
        /// <summary>
        /// A spot in the horizontal x/z plane and a size around it. Every visit goal uses zr 4,
        /// every single-foe goal 30, and other goals from 20 up to 120; the two boar hunts (entries
        /// 17 and 43) leave all three at 0. Single-foe spots sit a few units off their area's
        /// centre, as Gueule-Grise at 209, -155 beside the wolf wood at 208, -156 with radius 40.
        /// </summary>
        public float zx, zz, zr;
        /// <summary>
        /// Zero except on visit goals, where it is the DEF index of the giver to meet plus one,
        /// which keeps 0 free for none. Trace: entry 5's first goal sends the player to Gauvain
        /// with 4, and Gauvain sits at index 3; entry 45's last goal holds 52 for the second Arthur
        /// at index 51; entry 13's visit holds 43 for Argante at index 42.
        /// </summary>
        public int rendre_chez;

        /// <summary>
        /// Lets a QueteD stand directly in a condition: true for any instance whatever its fields
        /// hold, false only for a null reference. The class defines no == operator, so x != null
        /// here is a plain reference comparison and does not call back into this conversion.
        /// </summary>
        public static implicit operator bool(QueteD x) => x != null;

        /// <summary>
        /// Leaves every field at its default. A bare new QueteD() binds here rather than to the
        /// all-optional constructor, because C# prefers the overload that needs no default
        /// arguments filled in.
        /// </summary>
        public QueteD() { }

        /// <summary>
        /// Positional constructor fed by DEF: arguments follow the field order, seventeen in all.
        /// Kill and collection goals pass sixteen and leave rendre_chez at 0; only visit goals pass
        /// the seventeenth.
        /// </summary>
        public QueteD(string p_titre = null, string p_libelle = null, int p_espece = 0,
                      int p_chef = 0, int p_collecte = 0, int p_objectif = 0, int p_xp = 0, int p_objet = 0, int p_niveau = 0,
                      string p_offre = null, string p_cours = null, string p_fin = null, string p_lieu = null,
                      float p_zx = 0f, float p_zz = 0f, float p_zr = 0f, int p_rendre_chez = 0)
        {
            // Text fields are copied only when the argument is non-null; a null argument leaves
            // the field null, its default, so the guard never replaces an existing string with
            // null.
            if (p_titre is { }) titre = p_titre;
            if (p_libelle is { }) libelle = p_libelle;
            // Numbers are copied as given with no range check: espece -1 and -2, objet -1 and the
            // zero coordinates pass straight through.
            espece = p_espece; chef = p_chef; collecte = p_collecte; objectif = p_objectif; 
            xp = p_xp; objet = p_objet; niveau = p_niveau; 
            // The three dialogue lines and the place label follow the same null rule as titre and
            // libelle; the format codes inside them are stored untouched.
            if (p_offre is { }) offre = p_offre; 
            if (p_cours is { }) cours = p_cours; 
            if (p_fin is { }) fin = p_fin; 
            if (p_lieu is { }) lieu = p_lieu; 
            // Coordinates and size are stored raw, so the all-zero spot of the two boar hunts
            // stays all zero.
            zx = p_zx; zz = p_zz; zr = p_zr; 
            // Stays 0 for the sixteen-argument calls; the visit goals' seventeenth argument lands
            // here.
            rendre_chez = p_rendre_chez;
        }

        /// <summary>
        /// Shallow copy through MemberwiseClone. Every field is a number or a string, and strings
        /// cannot be changed in place, so editing a clone's counts, texts or spot leaves the
        /// original untouched.
        /// </summary>
        public QueteD Clone() => (QueteD)MemberwiseClone();
    }

    /// <summary>
    /// One giver's fixed description as built by the static constructor below: names and dialogue,
    /// the goal list, and the values for the giver's look.
    /// </summary>
    public class DefDonneur
    {
        /// <summary>
        /// nom is the full name and court the short form, written lower-case where it starts with a
        /// title ("le roi Arthur", "frère Anselme"). cle differs on every entry, even when a
        /// character returns: "arthur" and "arthur7", "blaise" through "blaise7". ou is a place
        /// phrase starting with a preposition, trop_tot a line whose %d stands for a level
        /// ("Reviens au niveau %d."), and apres the closing line.
        /// </summary>
        public string nom, court, metier, cle, ou, trop_tot, apres;
        /// <summary>
        /// Number of goals in use. In every DEF entry it equals the length of the array passed,
        /// from 2 to 6, and only entry 23 fills all six slots.
        /// </summary>
        public int nbq;
        /// <summary>
        /// Six slots made by the field initializer before any constructor body runs, so even the
        /// parameterless constructor ends with six; the parameterized constructor copies the given
        /// goals into the front slots.
        /// </summary>
        public QueteD[] q = nouveaux<QueteD>(6);
        /// <summary>
        /// Appearance colours, written with RVB in DEF. All seven Blaise entries (2 and 52 to 57)
        /// repeat the same five values, and the two Arthur entries share tunique and cape while
        /// entry 51 has cheveux 0.62, 0.6, 0.58 where entry 5 has 0.4, 0.28, 0.18.
        /// </summary>
        public v3 tunique, cape, cheveux, peau, iris;
        /// <summary>
        /// Whole number from 0 to 3 in DEF.
        /// </summary>
        public int barbe; 
        /// <summary>
        /// Values from 0.04 (entries 11 and 15) up to 0.25 (entries 35, 38, 42 and 49) in DEF.
        /// </summary>
        public float longueur; 
        /// <summary>
        /// Whole number from 0 to 7 in DEF; many entries share a value, such as 7 on entries 14,
        /// 17, 23, 27, 35, 38, 42, 44 and 49.
        /// </summary>
        public int tenue;

        /// <summary>
        /// Same reference test as QueteD's: any DefDonneur, even one built with no arguments,
        /// counts as true.
        /// </summary>
        public static implicit operator bool(DefDonneur x) => x != null;

        /// <summary>
        /// Leaves the texts null and nbq at 0, while q still holds the six slots made by its
        /// initializer.
        /// </summary>
        public DefDonneur() { }

        /// <summary>
        /// Positional constructor fed by DEF: seven texts, nbq, the goal array, five colours, then
        /// barbe, longueur and tenue. Colours left out stay at default(v3).
        /// </summary>
        public DefDonneur(string p_nom = null, string p_court = null, string p_metier = null,
                          string p_cle = null, string p_ou = null, string p_trop_tot = null, string p_apres = null,
                          int p_nbq = 0, QueteD[] p_q = null,
                          v3 p_tunique = default, v3 p_cape = default, v3 p_cheveux = default,
                          v3 p_peau = default, v3 p_iris = default, int p_barbe = 0, float p_longueur = 0f, int p_tenue = 0)
        {
            // Each text is stored only when non-null, so a null argument leaves the field null as
            // it was.
            if (p_nom is { }) nom = p_nom; if (p_court is { }) court = p_court; 
            if (p_metier is { }) metier = p_metier; if (p_cle is { }) cle = p_cle; 
            if (p_ou is { }) ou = p_ou; if (p_trop_tot is { }) trop_tot = p_trop_tot; if (p_apres is { }) apres = p_apres; 
            // Taken as given and not compared with p_q's length here; every DEF entry passes a
            // count equal to its array length.
            nbq = p_nbq;
            // Copies references, not goals: the DefDonneur and the caller's array then point at
            // the same QueteD objects. At most min(length, 6) entries move, so a seventh goal
            // would be dropped, and a null array leaves the six initial slots as they were. With
            // entry 0's two goals, slots 0 and 1 are overwritten and slots 2 to 5 keep what the
            // initializer put there.
            if (p_q is { }) Array.Copy(p_q, q, Math.Min(p_q.Length, q.Length));
            // Appearance values are stored as given, with no clamping.
            tunique = p_tunique; 
            cape = p_cape; 
            cheveux = p_cheveux; 
            peau = p_peau; 
            iris = p_iris; 
            // barbe, longueur and tenue are stored with no range check.
            barbe = p_barbe; 
            longueur = p_longueur; 
            tenue = p_tenue;
        }

        /// <summary>
        /// Shallow copy: the clone shares the same q array, and so the same QueteD objects, with
        /// the original, so a change to a goal made through one is seen through the other. Only the
        /// numbers, colours and text references are copied apart.
        /// </summary>
        public DefDonneur Clone() => (DefDonneur)MemberwiseClone();
    }

    /// <summary>
    /// Mutable per-giver record: a model, face, materials, three float timers, three counters and a
    /// flag.
    /// </summary>
    public class Donneur
    {
        /// <summary>
        /// Starts as a fresh Modele, so mo is not null after either constructor unless assigned
        /// null later.
        /// </summary>
        public Modele mo = new Modele();
        public int tete, corps;
        /// <summary>
        /// Like mo, starts as a fresh Visage rather than null.
        /// </summary>
        public Visage visage = new Visage();
        /// <summary>
        /// Unlike mo and visage these start null; only a non-null constructor argument sets them.
        /// </summary>
        public Materiau cape, cheveux;
        /// <summary>
        /// All three start at 0 unless passed.
        /// </summary>
        public float temps, clignement, cligne_t;
        /// <summary>
        /// All three start at 0 unless passed.
        /// </summary>
        public int index, etat, compte;
        /// <summary>
        /// False unless passed.
        /// </summary>
        public bool construit;

        /// <summary>
        /// Same reference test as the other two classes: any Donneur counts as true.
        /// </summary>
        public static implicit operator bool(Donneur x) => x != null;

        /// <summary>
        /// Gets its fresh Modele and Visage from the field initializers and leaves every other
        /// field at its default.
        /// </summary>
        public Donneur() { }

        /// <summary>
        /// All-optional constructor; null references keep the initializer objects for mo and visage
        /// and leave cape and cheveux null.
        /// </summary>
        public Donneur(Modele p_mo = null, int p_tete = 0, int p_corps = 0, Visage p_visage = null, Materiau p_cape = null,
                       Materiau p_cheveux = null, float p_temps = 0f, float p_clignement = 0f, float p_cligne_t = 0f,
                       int p_index = 0, int p_etat = 0, int p_compte = 0, bool p_construit = false)
        {
            // A null p_mo keeps the Modele made by the initializer, so this constructor never
            // leaves mo null.
            if (p_mo is { }) mo = p_mo;
            tete = p_tete; 
            corps = p_corps; 
            // Same rule for the face: null keeps the initializer's Visage.
            if (p_visage is { }) visage = p_visage;
            // A null material leaves the field null as it was.
            if (p_cape is { }) cape = p_cape; 
            if (p_cheveux is { }) cheveux = p_cheveux;
            // Timers are stored as given.
            temps = p_temps; 
            clignement = p_clignement; 
            cligne_t = p_cligne_t;
            // Counters are stored as given, with no range check.
            index = p_index; 
            etat = p_etat; 
            // construit stays false unless passed.
            compte = p_compte; construit = p_construit;
        }

        /// <summary>
        /// Shallow copy: mo, visage, cape and cheveux are shared references, so the clone and the
        /// original use the same objects, and only the numbers and the flag are copied apart.
        /// </summary>
        public Donneur Clone() => (Donneur)MemberwiseClone();
    }

    // Les 58 donneurs. 0-3 : Dodinel, Yvain, Blaise, Gauvain (les bancs) ; blaise2-7 (52-57) suivent
    // les feuillets de Merlin ; arthur7 (51) paraît quand Lucan (45) a fait quatre quêtes.
    // Quêtes : camps et chefs de C_monde, butin de C_objets.butin_generer, lieux de liens.cs.
    static C_donneurs()
    {
        // Each entry is a positional DefDonneur call with its goal list inline. Visit goals chain
        // givers through rendre_chez: entry 2's last goal holds 53, entry 52's holds 54, and so on
        // to entry 56's 58, so the Blaise entries form one trail that ends at entry 57, which has
        // no visit goal. Entry 5's last goal holds 46 (Lucan, index 45), and Lucan's last goal
        // holds 52 (the second Arthur, index 51).
        DEF = new[] {
            // 0
            new DefDonneur("Dodinel le Sauvage", "Dodinel", "Chasseur de Brocéliande", "dodinel", "au bois des loups",
                "Les loups ne feraient de toi qu'une bouchée. Reviens au niveau %d.", "Le bois est calme. Les loups se souviennent de toi.", 2, new[] {
                new QueteD("Les loups gris", "Loups gris abattus", 2, 0, 0, 8, 230, 39, 3, "Les loups gris du bois ont égorgé trois de mes chiens. Abats-en huit, et nous serons quittes.",
                    "Encore %d loup%s gris. Le bois est au sud-est de la clairière.", "Huit ! Tu tires juste. Prends ces bottes : on ne t'entendra plus venir.", "Le bois des loups", 208, -156, 40),
                new QueteD("Gueule-Grise", "Gueule-Grise abattu", 2, 2, 0, 1, 560, 54, 6, "Leur chef, Gueule-Grise, ramène la meute chaque nuit. Tant qu'il vivra, le bois ne sera pas sûr. Abats-le.",
                    "Gueule-Grise vit toujours. Il garde le cœur du bois.", "Gueule-Grise est tombé. J'ai taillé cette pèlerine dans sa fourrure : elle est à toi.", "Le bois des loups : la tanière", 209, -155, 30)
            }, RVB(0.3f, 0.36f, 0.2f), RVB(0.35f, 0.28f, 0.18f), RVB(0.4f, 0.28f, 0.18f),
                RVB(0.7f, 0.52f, 0.38f), RVB(0.35f, 0.24f, 0.14f), 2, 0.12f, 5),
            // 1
            new DefDonneur("Sire Yvain", "Yvain", "Le Chevalier au lion", "yvain", "sur le chemin de l'est",
                "Ces brigands ne font pas de quartier. Reviens au niveau %d.", "Le chemin est sûr. Mon lion et moi te saluons.", 3, new[] {
                new QueteD("Les brigands du chemin", "Brigands abattus", 3, 0, 0, 8, 290, 36, 4, "Des brigands détroussent les voyageurs sur ce chemin. Aide-moi, et mon lion : abats-en huit.",
                    "Encore %d brigand%s. Leur camp est sous les chênes, à l'ouest.", "Bien tiré ! Ce pourpoint leur a coûté cher : il te va mieux qu'à eux.", "Le camp des brigands", -224, -104, 90),
                new QueteD("Gaudin le Rouge", "Gaudin le Rouge abattu", 3, 3, 0, 1, 730, 55, 8, "Leur chef, Gaudin le Rouge, a juré de me pendre au premier chêne. Abats-le avant qu'il essaie.",
                    "Gaudin le Rouge tient encore son camp.", "Gaudin ne pendra plus personne. Porte ma chevalière : on saura que tu es l'ami du lion.", "Le camp des brigands", -221.5f, -106, 30),
                new QueteD("Les lettres de Morgane", "Lettres scellées", -1, 0, 97, 3, 590, 112, 9, "Les mercenaires du fort de la Lune noire portent des lettres de Morgane. Rapporte-m'en trois : le roi doit savoir.",
                    "Encore %d lettre%s. Le fort est loin à l'ouest.", "Le sceau de Morgane… Arthur sera averti. Prends ce heaume, pris au fort.", "Le fort de la Lune noire", -520, -60, 35)
            }, RVB(0.6f, 0.6f, 0.62f), RVB(0.7f, 0.55f, 0.15f), RVB(0.78f, 0.66f, 0.4f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.3f, 0.45f, 0.7f), 1, 0.1f, 1),
            // 2
            new DefDonneur("Blaise l'ermite", "Blaise", "Ermite, scribe de Merlin", "blaise", "sur la lande du Val",
                "Patience, comme Merlin. Reviens au niveau %d.", "Merlin m'attend ailleurs.", 3, new[] {
                new QueteD("Le capitaine des os", "Ossian abattu", 4, 4, 0, 1, 730, 56, 8, "Ossian, le capitaine des os, s'est relevé devant la caverne de la lande. Les morts ne dorment plus. Abats-le.",
                    "Ossian garde toujours la caverne, au nord de la lande.", "Les morts se taisent. Prends cette amulette : j'y ai enfermé une prière de Merlin.", "La caverne de la lande", 47.06f, 323.6f, 30),
                new QueteD("La poussière des morts", "Poussière d'os", -1, 0, 47, 10, 590, 27, 9, "Pour sceller la caverne, il me faut dix poignées de poussière d'os. Ses gardes en sont faits.",
                    "Encore %d poignée%s de poussière d'os.", "La caverne est scellée, pour un temps. Prends cette potion.", "La caverne de la lande", 46, 319, 30),
                new QueteD("Sur les traces de Merlin", "Aller voir Blaise", -2, 0, 0, 1, 320, 429, 12, "Merlin a caché ses feuillets dans tout le royaume. Je pars pour la Gaste Forêt : retrouve-moi au carrefour.",
                    "Blaise t'attend au carrefour de la Gaste.", "Te voilà. Nous retrouverons les feuillets de Merlin. Prends ces gants, tachés de mon encre.", "Blaise l'ermite, au carrefour de la Gaste", 4, -784, 4, 53)
            }, RVB(0.36f, 0.3f, 0.22f), RVB(0.3f, 0.26f, 0.2f), RVB(0.88f, 0.88f, 0.86f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.45f, 0.5f, 0.52f), 2, 0.18f, 2),
            // 3
            new DefDonneur("Sire Gauvain", "Gauvain", "Neveu du roi Arthur", "gauvain", "à l'orée de la Gaste",
                "La Gaste Forêt ne pardonne pas. Reviens au niveau %d.", "J'ai tenu parole au Chevalier Vert. Grâce à toi, j'en suis revenu.", 4, new[] {
                new QueteD("Les ours de la lande", "Ours abattus", 9, 0, 0, 6, 730, 85, 11, "Les ours de la lande attaquent quiconque entre dans la Gaste. Abats-en six, que les voyageurs passent.",
                    "Encore %d bête%s, à la tanière des ours.", "Six ours ! Prends ce collier de leurs griffes.", "La tanière des ours", -165, -715, 28),
                new QueteD("Les blasons brisés", "Blasons brisés", -1, 0, 76, 5, 890, 89, 13, "Les félons de la lande cachent des blasons de la Table Ronde. Rapporte-m'en cinq : je veux savoir qui a trahi.",
                    "Encore %d blason%s.", "Je connais ces armes… Le roi le saura. Porte ces spallières de Camelot.", "Le camp des félons", 170, -835, 30),
                new QueteD("La dame de Hautdésert", "Aller voir la dame de Hautdésert", -2, 0, 0, 1, 420, 180, 15, "Un chevalier tout vert m'attend à sa chapelle. Va voir la dame de Hautdésert : elle sait où il se cache.",
                    "La dame de Hautdésert t'attend sur le chemin de la Chapelle Verte.", "Gauvain vous envoie ? Il est bien courtois… Prenez ce collier : l'émeraude vous gardera.", "La dame de Hautdésert, sur le chemin de la Chapelle Verte", -13.9f, -893.1f, 4, 18),
                new QueteD("Le Chevalier Vert", "Le Chevalier Vert abattu", 10, 5, 0, 1, 1870, 88, 18, "Le Chevalier Vert a survécu à mon coup de hache ; je ne survivrai pas au sien. Aide-moi : abats-le à sa chapelle.",
                    "Le Chevalier Vert attend toujours à la Chapelle Verte.", "Il est tombé… et je suis vivant. Prends mon pentacle : cinq branches, cinq vertus.", "La Chapelle Verte", -18.6f, -981.1f, 30)
            }, RVB(0.6f, 0.6f, 0.62f), RVB(0.6f, 0.08f, 0.06f), RVB(0.62f, 0.3f, 0.14f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.35f, 0.5f, 0.3f), 1, 0.1f, 3),
            // 4
            new DefDonneur("Sire Bédoier", "Bédoier", "Connétable du roi", "bedoier", "à Camelot, devant le château",
                "Le roi veut des hommes aguerris. Reviens au niveau %d.", "Le roi est content de toi. Moi aussi.", 2, new[] {
                new QueteD("Les mercenaires de Morgane", "Mercenaires abattus", 3, 0, 0, 8, 520, 105, 8, "Morgane paie des mercenaires au fort de la Lune noire. Abats-en huit : qu'ils sachent ce que coûte sa solde.",
                    "Encore %d mercenaire%s.", "Bien. Porte ce tabard : de gueules au losange d'or, les couleurs de Camelot.", "Le fort de la Lune noire", -520, -60, 30),
                new QueteD("Les éclaireurs de Morgane", "Éclaireurs abattus", 10, 0, 0, 8, 1340, 147, 18, "Des éclaireurs de Morgane guettent à la tourbière aux corbeaux. Abats-en huit.",
                    "Encore %d éclaireur%s, à la tourbière.", "Ils ne verront plus rien. Je portais ces épaulières à Badon : elles sont à toi.", "La tourbière aux corbeaux", -470, -1100, 45)
            }, RVB(0.58f, 0.58f, 0.6f), RVB(0.55f, 0.1f, 0.08f), RVB(0.62f, 0.6f, 0.58f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.3f, 0.45f, 0.7f), 3, 0.08f, 1),
            // 5
            new DefDonneur("Le roi Arthur", "le roi Arthur", "Roi de Logres", "arthur", "au château de Camelot",
                "Mon royaume aura besoin de toi, mais pas encore. Reviens au niveau %d.", "Va, archer. Logres se souviendra de toi.", 4, new[] {
                new QueteD("L'archer du roi", "Aller voir Gauvain", -2, 0, 0, 1, 260, 106, 10, "On parle de toi à ma cour. Mon neveu Gauvain garde l'orée de la Gaste Forêt : il a besoin d'un archer.",
                    "Gauvain t'attend à l'orée de la Gaste.", "Le roi t'envoie ? Alors tu es des nôtres. Il m'a remis cet anneau pour toi : il l'a ôté de son propre doigt.", "Sire Gauvain, à l'orée de la Gaste", -4, -585, 4, 4),
                new QueteD("Le roi Rion", "Le roi Rion abattu", 4, 8, 0, 1, 2010, 109, 19, "Le roi Rion s'est relevé. Vivant, il voulait ma barbe ; mort, il veut mon royaume. Abats-le.",
                    "Le roi Rion règne encore sur son cimetière.", "Rion n'a gardé que sa couronne. Garde-la, toi.", "Le cimetière des rois oubliés", -564, -932, 30),
                new QueteD("Le Sanctuaire", "Gardes abattus", 4, 0, 0, 6, 2470, 164, 28, "Accolon garde le fourreau d'Excalibur dans l'île du Sanctuaire. Abats six de ses gardes.",
                    "Encore %d garde%s du Sanctuaire.", "La voie est ouverte. Ce heaume, je ne l'ai jamais donné à personne avant toi.", "L'île du Sanctuaire", 0, -1875, 20),
                new QueteD("Le dernier ost", "Aller voir Lucan", -2, 0, 0, 1, 3400, 375, 61, "Mordred s'est couronné à ma place. Je pars pour Douvres avec l'ost. Rejoins Lucan, mon bouteiller, au camp du roi.",
                    "Lucan t'attend au camp du roi, en Kent.", "Le roi t'envoie. Alors la fin est proche. Prends ces brassards au dragon d'or.", "Sire Lucan, au camp du roi", -48, -4714, 4, 46)
            }, RVB(0.55f, 0.08f, 0.07f), RVB(0.5f, 0.06f, 0.06f), RVB(0.4f, 0.28f, 0.18f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.3f, 0.45f, 0.7f), 3, 0.12f, 4),
            // 6
            new DefDonneur("Thibaut le berger", "Thibaut", "Berger de Gué-Fleuri", "thibaut", "à Gué-Fleuri",
                "Tu es bien jeune, même pour garder des moutons. Reviens au niveau %d.", "Mes brebis tintent de nouveau. Merci, ami.", 2, new[] {
                new QueteD("Les sonnailles", "Sonnailles de bronze", -1, 0, 350, 5, 190, 355, 2, "Mes brebis ont perdu leurs sonnailles, et les sangliers les ont avalées. Rapporte-m'en cinq.",
                    "Encore %d sonnaille%s.", "Elles tintent encore ! Prends ce chaperon, en bonne laine du gué.", "Les sangliers autour de Gué-Fleuri", 360, -10, 120),
                new QueteD("Crocs-Noirs", "Crocs-Noirs abattu", 1, 6, 0, 1, 480, 102, 5, "Leur chef, Crocs-Noirs, revient chaque nuit. Abats-le, que mes brebis dorment.",
                    "Crocs-Noirs tient toujours le ravin.", "Ses crocs, sur un lacet de cuir. Porte-les, les pillards comprendront.", "Le ravin des pillards", 432, -133, 30)
            }, RVB(0.55f, 0.48f, 0.36f), RVB(0.45f, 0.4f, 0.3f), RVB(0.62f, 0.3f, 0.14f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.35f, 0.5f, 0.3f), 1, 0.1f, 5),
            // 7
            new DefDonneur("Ogrin l'ermite", "Ogrin", "Ermite de la Gaste", "ogrin", "au cimetière des rois oubliés",
                "Les morts d'ici sont anciens et méchants. Reviens au niveau %d.", "Les morts dorment. Je prie pour eux, et pour toi.", 2, new[] {
                new QueteD("Les morts sans repos", "Morts abattus", 4, 0, 0, 8, 1240, 174, 17, "Les morts du cimetière se sont levés ; je les entends gratter la nuit. Abats-en huit, qu'ils se rendorment.",
                    "Encore %d mort%s sans repos.", "Ils se taisent. Prends mes bottes : elles ont fui le roi Marc par tous les chemins.", "Le cimetière des rois oubliés", -560, -930, 38),
                new QueteD("Les anneaux funéraires", "Anneaux funéraires", -1, 0, 99, 6, 1340, 108, 18, "Chaque mort porte un anneau gravé de son nom. Rapporte-m'en six : je dirai une prière pour chacun.",
                    "Il me faut encore %d bague%s.", "Un anneau pour chaque mort apaisé. Cette ceinture les portera.", "Le cimetière des rois oubliés", -560, -930, 38)
            }, RVB(0.4f, 0.34f, 0.26f), RVB(0.32f, 0.28f, 0.22f), RVB(0.62f, 0.6f, 0.58f),
                RVB(0.7f, 0.52f, 0.38f), RVB(0.35f, 0.24f, 0.14f), 2, 0.16f, 0),
            // 8
            new DefDonneur("Perceval le Gallois", "Perceval", "Jeune chevalier gallois", "perceval", "à la hêtraie des loups noirs",
                "Ma mère dit qu'il faut grandir d'abord. Reviens au niveau %d.", "Je pars chercher ce que nul n'a trouvé. On se reverra.", 3, new[] {
                new QueteD("Les loups noirs", "Loups noirs abattus", 2, 0, 0, 8, 1240, 110, 17, "Je chassais ici, mais les loups noirs m'ont pris mes javelots. Aide-moi : abats-en huit.",
                    "Encore %d loup%s, sous les hêtres.", "Huit ! Même ma mère n'aurait pas fait mieux. Prends mes gants de chasse.", "La hêtraie des loups noirs", 560, -950, 48),
                new QueteD("Blanchecrins", "Blanchecrins abattu", 2, 9, 0, 1, 2160, 111, 20, "Blanchecrins, le loup blanc, mène la meute. Il est blanc comme la neige des montagnes de Galles. Abats-le.",
                    "Blanchecrins court encore sous les hêtres.", "Le loup blanc est mort. Sa fourrure est à toi.", "La hêtraie des loups noirs", 582, -964, 30),
                new QueteD("Le roi et l'enfant", "Aller voir le roi Arthur", -2, 0, 0, 1, 620, 177, 20, "Le roi Arthur m'a promis une armure. Va lui dire que le Gallois arrive… moi, je chasse encore un peu.",
                    "Le roi Arthur t'attend au château de Camelot.", "Perceval arrive ? L'enfant de la forêt ! Prends cet anneau : je l'avais fait graver pour lui.", "Le roi Arthur, au château de Camelot", 596, 178, 4, 6)
            }, RVB(0.55f, 0.55f, 0.58f), RVB(0.42f, 0.3f, 0.18f), RVB(0.78f, 0.66f, 0.4f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.3f, 0.45f, 0.7f), 0, 0.14f, 1),
            // 9
            new DefDonneur("Guérin le meunier", "Guérin", "Meunier de la Rivière Rouge", "guerin", "au moulin de la Rivière Rouge",
                "Les écorcheurs te mettraient en farine. Reviens au niveau %d.", "La roue tourne, et le pain cuit. Merci.", 3, new[] {
                new QueteD("Les écorcheurs", "Écorcheurs abattus", 3, 0, 0, 8, 730, 169, 11, "Des écorcheurs campent au bord de la rivière et pillent mon moulin. Abats-en huit.",
                    "Encore %d écorcheur%s.", "Ils ont fui. Prends ces bottes : l'eau n'y est jamais entrée.", "Le camp des écorcheurs", 500, -590, 42),
                new QueteD("Le grain du moulin", "Sacs de grain", -1, 0, 131, 6, 810, 139, 12, "Ils ont volé mes sacs de grain, marqués de la roue rouge. Rapporte-m'en six.",
                    "Encore %d sac%s de grain.", "Mon grain ! Prends ces gants de meunier.", "Le camp des écorcheurs", 500, -590, 42),
                new QueteD("Malduit l'Écorcheur", "Malduit l'Écorcheur abattu", 3, 10, 0, 1, 1250, 138, 13, "Leur chef, Malduit, a juré de brûler le moulin. Abats-le avant.",
                    "Malduit l'Écorcheur vit toujours.", "Le moulin est sauvé. Prends mon chaperon : blanc de farine, rouge de la roue.", "Le camp des écorcheurs", 504, -596, 30)
            }, RVB(0.8f, 0.78f, 0.7f), RVB(0.55f, 0.2f, 0.15f), RVB(0.4f, 0.28f, 0.18f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.35f, 0.24f, 0.14f), 3, 0.08f, 5),
            // 10
            new DefDonneur("Sire Bohort", "Bohort", "Chevalier de Gaunes", "bohort", "à la carrière des Saxons",
                "Les Saxons frappent dur. Reviens au niveau %d.", "Les Saxons sont repartis. Mon père serait fier.", 3, new[] {
                new QueteD("Les pillards saxons", "Saxons abattus", 3, 0, 0, 8, 810, 171, 12, "Des Saxons ont pris la carrière ; ils taillent nos pierres pour leurs forts. Abats-en huit.",
                    "Encore %d Saxon%s.", "Bien combattu. Porte ce mantelet aux couleurs de Gaunes.", "La carrière des Saxons", -510, -590, 42),
                new QueteD("Le dragon blanc", "Bannière au dragon blanc", -1, 0, 170, 1, 970, 142, 14, "Leur chef a une bannière au dragon blanc. Prends-la : sans elle, ils perdront courage.",
                    "La bannière flotte toujours sur la carrière.", "Le dragon blanc est à terre ! Prends ce torque saxon.", "La carrière des Saxons", -510, -590, 42),
                new QueteD("Cerdic le Saxon", "Cerdic le Saxon abattu", 3, 11, 0, 1, 1480, 172, 15, "Cerdic, leur chef de guerre, tient encore la carrière. Abats-le, et elle sera à nous.",
                    "Cerdic tient encore la carrière.", "Cerdic est tombé. Mon père m'a donné cet anneau quand il a pris la mer : porte-le.", "La carrière des Saxons", -516, -598, 30)
            }, RVB(0.58f, 0.58f, 0.6f), RVB(0.16f, 0.26f, 0.62f), RVB(0.22f, 0.15f, 0.1f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.35f, 0.24f, 0.14f), 2, 0.08f, 1),
            // 11
            new DefDonneur("Frère Anselme", "frère Anselme", "Copiste de Saint-Aaron", "anselme", "à l'abbaye de Saint-Aaron",
                "Que Dieu te garde, mon fils. Reviens au niveau %d.", "Les psaumes reprennent à l'abbaye. Dieu te le rende.", 3, new[] {
                new QueteD("Les moines damnés", "Moines délivrés", 4, 0, 0, 8, 970, 173, 14, "Nos frères morts se sont relevés, damnés par le prieur. Délivre-les : abats-en huit.",
                    "Encore %d frère%s à délivrer.", "Ils reposent. Prends mes mitaines : j'y ai copié trois psautiers.", "L'abbaye de Saint-Aaron", 400, -770, 38),
                new QueteD("La relique", "Relique de Saint-Aaron", -1, 0, 133, 1, 1060, 144, 15, "La relique de Saint-Aaron a été volée sur l'autel. Un des damnés la porte : rapporte-la.",
                    "La relique est encore chez les damnés.", "Dieu soit loué ! Prends ce chapelet.", "L'abbaye de Saint-Aaron", 400, -770, 38),
                new QueteD("Le prieur maudit", "Le prieur maudit abattu", 4, 12, 0, 1, 1610, 146, 16, "Le prieur a vendu son âme : c'est lui qui relève nos morts. Abats-le, mon fils.",
                    "Le prieur maudit hante encore l'abbaye.", "Le prieur est tombé. Voici son anneau : qu'il serve à mieux que lui.", "L'abbaye de Saint-Aaron", 404, -776, 30)
            }, RVB(0.3f, 0.24f, 0.18f), RVB(0.26f, 0.2f, 0.16f), RVB(0.4f, 0.28f, 0.18f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.35f, 0.24f, 0.14f), 0, 0.04f, 2),
            // 12
            new DefDonneur("Sire Gaheriet", "Gaheriet", "Frère de Gauvain", "gaheriet", "au carrefour de la Gaste",
                "La Gaste a tué de meilleurs que toi. Reviens au niveau %d.", "Le carrefour est sûr. Mon frère te doit beaucoup, et moi aussi.", 2, new[] {
                new QueteD("Les peaux d'ours", "Peaux d'ours", -1, 0, 74, 5, 810, 81, 12, "L'hiver vient, et mes hommes gèlent au carrefour. Rapporte-moi cinq peaux d'ours de la tanière.",
                    "Encore %d fourrure%s d'ours.", "Mes hommes auront chaud. Garde ce mantelet pour toi.", "La tanière des ours", -165, -715, 28),
                new QueteD("La lettre d'Accolon", "Lettre d'Accolon", -1, 0, 134, 1, 1440, 83, 19, "Sire Ontzlake porte les lettres d'Accolon à Morgane. Il campe à la tourbière aux corbeaux : prends-lui sa lettre.",
                    "Sire Ontzlake a toujours la lettre.", "« À ma dame Morgane, en Avalon »… Le roi doit lire ceci. Prends ces brassards de houx.", "La tourbière aux corbeaux", -478, -1110, 40)
            }, RVB(0.58f, 0.58f, 0.6f), RVB(0.3f, 0.4f, 0.62f), RVB(0.62f, 0.3f, 0.14f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.3f, 0.45f, 0.7f), 2, 0.08f, 1),
            // 13
            new DefDonneur("Barinthe le passeur", "Barinthe", "Passeur d'Avalon", "barinthe", "au bac de Barinthe",
                "Je ne passe pas les enfants. Reviens au niveau %d.", "Mon bac est à toi, quand tu veux.", 2, new[] {
                new QueteD("Les noyés du marais", "Noyés abattus", 4, 0, 0, 8, 1650, 151, 21, "Les noyés des ruines tirent mon bac par le fond. Abats-en huit, que je passe en paix.",
                    "Encore %d noyé%s.", "Mon bac flotte de nouveau. Prends ces brassards de passeur.", "Les ruines noyées", -70, -1540, 44),
                new QueteD("La dame d'Avalon", "Aller voir Argante", -2, 0, 0, 1, 840, 86, 25, "Une dame d'Avalon m'a demandé un archer. Elle attend au bord de l'eau, devant l'île du Sanctuaire.",
                    "La dame d'Avalon t'attend devant l'île du Sanctuaire.", "Barinthe t'envoie ? Bien. Bois ceci : l'eau du lac est froide.", "Argante, devant l'île du Sanctuaire", 20, -1835, 4, 43)
            }, RVB(0.32f, 0.36f, 0.34f), RVB(0.24f, 0.3f, 0.3f), RVB(0.62f, 0.6f, 0.58f),
                RVB(0.7f, 0.52f, 0.38f), RVB(0.45f, 0.5f, 0.52f), 2, 0.12f, 0),
            // 14
            new DefDonneur("Enora la guérisseuse", "Enora", "Guérisseuse de Lac-Brume", "enora", "à Lac-Brume",
                "Tu reviendrais plus blessé que mes malades. Reviens au niveau %d.", "Mes malades guérissent. Garde-toi bien.", 3, new[] {
                new QueteD("Les sangsues noires", "Sangsues noires", -1, 0, 332, 6, 1650, 340, 21, "Il me faut six sangsues noires. Les noyés des ruines en sont couverts.",
                    "Encore %d sangsue%s.", "Elles sont grasses, c'est bien. Prends ces brassards : les fièvres ne s'y accrochent pas.", "Les ruines noyées", -70, -1540, 44),
                new QueteD("Le lichen du Tor", "Lichen du Tor", -1, 0, 333, 6, 1980, 341, 24, "Le lichen du Tor guérit les poumons. Il pousse sur le dos des gardiens de pierre : gratte-m'en six touffes.",
                    "Encore %d touffe%s de lichen.", "Il sent le miel. Prends ces jambières : je les avais cousues pour Yann, mon pêcheur.", "Le Tor", 40, -1720, 62),
                new QueteD("Le vieux sergent", "Aller voir Béranger", -2, 0, 0, 1, 790, 342, 24, "Béranger, le vieux sergent, ne dort plus depuis que Brumegueule lui a pris un œil. Va le voir à la roselière.",
                    "Béranger t'attend à la roselière des brumes.", "Enora t'envoie ? Brave fille. Elle m'a confié cette pierre de lune pour toi.", "Béranger l'Éborgné, à la roselière des brumes", 440, -1740, 4, 42)
            }, RVB(0.45f, 0.52f, 0.4f), RVB(0.35f, 0.42f, 0.32f), RVB(0.4f, 0.28f, 0.18f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.35f, 0.5f, 0.3f), 0, 0.2f, 7),
            // 15
            new DefDonneur("Frère Aimery", "frère Aimery", "Hospitalier du Tor", "aimery", "au pied du Tor",
                "La montée du Tor est rude. Reviens au niveau %d.", "La tour Saint-Michel veille sur le Tor. Va en paix.", 2, new[] {
                new QueteD("Les gardiens de pierre", "Gardiens abattus", 6, 0, 0, 6, 2100, 156, 25, "Les gardiens de pierre du Tor écrasent les pèlerins qui montent à la tour. Abats-en six.",
                    "Encore %d gardien%s.", "Les pèlerins monteront en paix. Ce heaume était sous les pierres de la tour.", "Le Tor", 40, -1720, 62),
                new QueteD("Les chevaliers de Morgane", "Chevaliers abattus", 10, 0, 0, 8, 2350, 157, 27, "Les chevaliers de Morgane gardent ses jardins et rançonnent les pèlerins. Abats-en huit.",
                    "Encore %d chevalier%s.", "Que Dieu leur pardonne. Prends cette ceinture : Joseph d'Arimathie l'aurait portée.", "Les jardins de Morgane", -470, -1790, 56)
            }, RVB(0.28f, 0.26f, 0.24f), RVB(0.22f, 0.2f, 0.18f), RVB(0.62f, 0.6f, 0.58f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.45f, 0.5f, 0.52f), 0, 0.04f, 2),
            // 16
            new DefDonneur("Sire Manassès", "Manassès", "Cousin d'Accolon", "manasses", "près des jardins de Morgane",
                "Morgane a des chevaliers plus forts que toi. Reviens au niveau %d.", "J'ai quitté Morgane. Le roi m'a pardonné.", 3, new[] {
                new QueteD("Les pommes d'or", "Pommes d'or", -1, 0, 136, 5, 2220, 158, 26, "J'ai servi Morgane, et je m'en repens. Rapporte-moi cinq de ses pommes d'or, qu'on les brûle.",
                    "Encore %d pomme%s d'or.", "Elles ne pourrissent jamais… mais elles brûlent. Prends cet anneau.", "Les jardins de Morgane", -470, -1790, 56),
                new QueteD("Sire Damas", "Sire Damas abattu", 10, 15, 0, 1, 3460, 160, 28, "Sire Damas garde les jardins pour Morgane. C'est lui qui a jeté Accolon contre le roi. Abats-le.",
                    "Sire Damas garde toujours les jardins.", "Damas est tombé. Prends son haubert : il ne trompera plus personne.", "Les jardins de Morgane", -480, -1810, 30),
                new QueteD("Le pardon du roi", "Aller voir le roi Arthur", -2, 0, 0, 1, 1040, -1, 29, "Va dire au roi Arthur, à Camelot, que Manassès a quitté Morgane. Qu'il me pardonne.",
                    "Le roi Arthur t'attend au château de Camelot.", "Manassès se repent ? Alors je pardonne. Prends cette arme, taillée dans un pommier d'Avalon.", "Le roi Arthur, au château de Camelot", 596, 178, 4, 6)
            }, RVB(0.55f, 0.55f, 0.58f), RVB(0.4f, 0.3f, 0.55f), RVB(0.1f, 0.09f, 0.08f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.35f, 0.24f, 0.14f), 1, 0.1f, 1),
            // 17
            new DefDonneur("La dame de Hautdésert", "la dame de Hautdésert", "Épouse de Bertilak", "hautdesert", "sur le chemin de la Chapelle Verte",
                "Vous êtes charmant, mais bien jeune. Revenez au niveau %d.", "Gauvain a tenu parole. Mon seigneur Bertilak aussi.", 3, new[] {
                new QueteD("Le cor de Bertilak", "Cor d'ivoire", -1, 0, 179, 1, 1060, 178, 15, "Les félons de la lande ont volé le cor de chasse de mon seigneur Bertilak. Rapportez-le-moi.",
                    "Le cor est toujours chez les félons de la lande.", "Le cor de Bertilak ! Il sonnera à l'aube. Prenez ces brassards brodés de houx.", "Le camp des félons", 170, -835, 30),
                new QueteD("La chasse de Bertilak", "Sangliers abattus", 0, 0, 0, 8, 1150, 182, 16, "Mon seigneur chasse le sanglier trois jours durant. Abattez-en huit pour lui, et il vous devra la prise.",
                    "Encore %d sanglier%s.", "Belle chasse. Gauvain a refusé cet anneau ; vous, ne le refusez pas.", "Les sangliers de la Gaste", 0, 0, 0),
                new QueteD("Le crin des loups de fée", "Crins de loup", -1, 0, 175, 5, 1340, 90, 18, "Les loups noirs de la hêtraie portent un crin violet qui sent l'orage. J'en fais des charmes : rapportez-m'en cinq.",
                    "Encore %d crin%s.", "Nouez cette ceinture verte : elle protège de la mort celui qui la porte. Gauvain en sait quelque chose.", "La hêtraie des loups noirs", 560, -950, 48)
            }, RVB(0.22f, 0.5f, 0.28f), RVB(0.18f, 0.42f, 0.24f), RVB(0.1f, 0.09f, 0.08f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.35f, 0.5f, 0.3f), 0, 0.22f, 7),
            // 18
            new DefDonneur("Sire Lancelot du Lac", "Lancelot", "Chevalier de la reine", "lancelot", "au relais de la Charrette",
                "Gorre n'est pas un pays pour les novices. Reviens au niveau %d.", "La reine est libre. Je ne l'oublierai pas.", 5, new[] {
                new QueteD("La frontière de Gorre", "Gardes abattus", 3, 0, 0, 8, 2880, 203, 31, "Méléagant a enlevé la reine Guenièvre et l'emmène à Gorre. La frontière est gardée : abats huit de ses gardes.",
                    "Encore %d garde%s, à la frontière.", "La frontière est ouverte. Ce heaume de Gaunes a sauvé mon cousin Bohort : prends-le.", "Le poste de la frontière", 590, -2300, 42),
                new QueteD("Sire Guinas", "Sire Guinas abattu", 3, 16, 0, 1, 4430, 194, 33, "Sire Guinas, le capitaine de la frontière, a vu passer la charrette de la reine. Abats-le : ses gens parleront.",
                    "Sire Guinas tient encore le poste de la frontière.", "Ses gens ont parlé : la reine est au château de Gorre. Prends ce haubert de Benoïc.", "Le poste de la frontière", 596, -2304, 30),
                new QueteD("Croc-de-Givre", "Croc-de-Givre abattu", 2, 18, 0, 1, 4840, 195, 35, "Croc-de-Givre et sa meute gardent le bois des Pendus, sur la route de l'ouest. Abats-le.",
                    "Croc-de-Givre rôde encore au bois des Pendus.", "Le chemin est libre. Ce mantelet tient chaud mieux qu'un feu.", "Le bois des Pendus", -222, -2340, 30),
                new QueteD("Les gardiens du Pont", "Gardiens abattus", 6, 0, 0, 6, 3610, 208, 36, "Je passerai le Pont de l'Épée, mais ses gardiens de pierre m'en barrent l'entrée. Abats-en six.",
                    "Encore %d gardien%s, au Pont de l'Épée.", "Le pont est libre. Ces jambières sont faites de lames, comme lui.", "Le Pont de l'Épée", -446, -2453, 26),
                new QueteD("La tour de Gorre", "Aller voir Lunette", -2, 0, 0, 1, 1510, 206, 37, "Je passerai le pont seul. Toi, va au château de Gorre : Lunette, la suivante de la reine, t'y attend.",
                    "Lunette t'attend au château de Gorre.", "Lancelot t'envoie ! Il a passé le pont… Prends ces gantelets, il te les laisse.", "Lunette, au château de Gorre", 40, -2649, 4, 24)
            }, RVB(0.62f, 0.62f, 0.64f), RVB(0.85f, 0.85f, 0.84f), RVB(0.22f, 0.15f, 0.1f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.35f, 0.24f, 0.14f), 0, 0.12f, 1),
            // 19
            new DefDonneur("Aldric le mineur", "Aldric", "Maître mineur", "aldric", "aux mines d'argent",
                "La mine t'avalerait. Reviens au niveau %d.", "La mine se tait. Les captifs sont rentrés chez eux.", 3, new[] {
                new QueteD("Les mineurs maudits", "Mineurs abattus", 1, 0, 0, 8, 3020, 196, 32, "Les mineurs de Gorre sont devenus des bêtes, et les captifs creusent sous le fouet. Abats-en huit.",
                    "Encore %d mineur%s.", "Les captifs respirent. Prends ces gants maillés.", "Les mines d'argent", -530, -2260, 42),
                new QueteD("L'argent maudit", "Pépites d'argent", -1, 0, 184, 6, 3160, 197, 33, "Rapporte-moi six pépites d'argent maudit. Au feu et au sel, j'en ferai de l'argent pur.",
                    "Encore %d pépite%s.", "Purifié. J'en ai forgé cet anneau.", "Les mines d'argent", -530, -2260, 42),
                new QueteD("Grimbert", "Grimbert abattu", 1, 17, 0, 1, 4630, 198, 34, "Grimbert, le contremaître, fouette les captifs. Abats-le, et ils seront libres.",
                    "Grimbert règne encore sur la mine.", "Les captifs sont libres. Prends ma ceinture : sept ans, elle ne m'a jamais lâché.", "Les mines d'argent", -538, -2249, 30)
            }, RVB(0.4f, 0.36f, 0.32f), RVB(0.3f, 0.28f, 0.26f), RVB(0.1f, 0.09f, 0.08f),
                RVB(0.7f, 0.52f, 0.38f), RVB(0.35f, 0.24f, 0.14f), 3, 0.06f, 5),
            // 20
            new DefDonneur("Frère Amand", "frère Amand", "Fossoyeur de l'Avenir", "amand", "au cimetière de l'Avenir",
                "Ici, les tombes attendent les vivants. Reviens au niveau %d.", "Les tombes se taisent. Je creuse moins.", 3, new[] {
                new QueteD("Les morts de l'Avenir", "Morts abattus", 4, 0, 0, 8, 3310, 199, 34, "Ici, les morts sortent des tombes pour chercher les vivants. Abats-en huit.",
                    "Encore %d mort%s.", "Je pourrai enterrer en paix. Prends ces bottes du fossoyeur.", "Le cimetière de l'Avenir", 90, -2385, 40),
                new QueteD("Les archers de l'Avenir", "Archers abattus", 5, 0, 0, 6, 3460, 200, 35, "Des archers morts tirent depuis les tombes. Abats-en six.",
                    "Encore %d archer%s.", "Chaque grain de ce chapelet est un nom sauvé. Garde-le.", "Le cimetière de l'Avenir", 90, -2385, 40),
                new QueteD("Le frère de Lancelot", "Aller voir Hector", -2, 0, 0, 1, 1380, 201, 35, "Sire Hector cherche son frère Lancelot, au Pont sous l'Eau. Dis-lui que Lancelot est passé par ici.",
                    "Sire Hector t'attend au Pont sous l'Eau.", "Lancelot est vivant ! Prends ces cuissardes : frère Amand me les avait confiées.", "Sire Hector des Mares, au Pont sous l'Eau", 472, -2439.1f, 4, 22)
            }, RVB(0.25f, 0.22f, 0.2f), RVB(0.2f, 0.18f, 0.16f), RVB(0.62f, 0.6f, 0.58f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.45f, 0.5f, 0.52f), 1, 0.05f, 2),
            // 21
            new DefDonneur("Sire Hector des Mares", "Hector", "Frère de Lancelot", "hector", "au Pont sous l'Eau",
                "Le Pont sous l'Eau noie les imprudents. Reviens au niveau %d.", "La chaussée est sûre. Je vais rejoindre mon frère.", 3, new[] {
                new QueteD("Les noyés du Pont", "Noyés abattus", 4, 0, 0, 8, 3460, 192, 35, "Le Pont sous l'Eau est une chaussée noyée, et les noyés y tirent les passants par les pieds. Abats-en huit.",
                    "Encore %d noyé%s.", "On passera. Prends mes brassards : je les portais contre Claudas.", "Le Pont sous l'Eau", 542, -2447, 26),
                new QueteD("Les jalons", "Jalons de fer", -1, 0, 186, 5, 3610, 202, 36, "Les noyés ont arraché les jalons de la chaussée. Rapporte-m'en cinq.",
                    "Encore %d jalon%s.", "La chaussée est marquée. Prends ces brassards de Gaunes.", "Le Pont sous l'Eau", 520, -2460, 40),
                new QueteD("Le Passeur noyé", "Le Passeur noyé abattu", 4, 19, 0, 1, 5280, 204, 37, "Le Passeur noyé réclame un péage à qui passe : une vie. Abats-le.",
                    "Le Passeur noyé attend toujours sur la chaussée.", "Le péage est aboli. Bohort m'a laissé ses épaulières : elles te vont mieux.", "Le Pont sous l'Eau", 505, -2454.06f, 30)
            }, RVB(0.6f, 0.6f, 0.62f), RVB(0.2f, 0.35f, 0.55f), RVB(0.4f, 0.28f, 0.18f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.3f, 0.45f, 0.7f), 2, 0.1f, 1),
            // 22
            new DefDonneur("Sire Sagremor", "Sagremor", "Le Desréé", "sagremor", "au Pont de l'Épée",
                "Même moi, j'ai failli y laisser ma tête. Reviens au niveau %d.", "J'ai passé le pont ! Enfin, presque.", 3, new[] {
                new QueteD("Les ours des gorges", "Ours abattus", 9, 0, 0, 6, 3610, 205, 36, "Les ours des gorges m'ont pris mon cheval. Abats-en six, que je reparte à pied sans honte.",
                    "Encore %d bête%s, dans les gorges.", "Cette brigandine, les griffes glissent dessus. Prends-la.", "Les gorges", -330, -2528, 42),
                new QueteD("Les cœurs runiques", "Cœurs de pierre", -1, 0, 187, 4, 3770, 210, 37, "Les gardiens du Pont ont un cœur de pierre runique. Tant qu'ils battent, ils se relèvent. Rapporte-m'en quatre.",
                    "Encore %d cœur%s de pierre.", "Ils ne se relèveront plus. Prends ces bottes de Gorre.", "Le Pont de l'Épée", -420, -2465, 40),
                new QueteD("Le Gardien de l'Épée", "Le Gardien de l'Épée abattu", 6, 20, 0, 1, 5500, 207, 38, "Le Gardien de l'Épée garde le pont depuis que Morgane l'a taillé. Abats-le, et je passerai.",
                    "Le Gardien de l'Épée garde toujours le pont.", "Le Gardien est tombé ! Prends cet anneau, gagné au tournoi de Noauz contre sept chevaliers. Ou cinq.", "Le Pont de l'Épée", -397, -2466.44f, 30)
            }, RVB(0.6f, 0.6f, 0.62f), RVB(0.7f, 0.45f, 0.12f), RVB(0.62f, 0.3f, 0.14f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.35f, 0.5f, 0.3f), 1, 0.1f, 1),
            // 23
            new DefDonneur("Lunette", "Lunette", "Suivante de la reine", "lunette", "au château de Gorre",
                "Gorre vous dévorerait. Revenez au niveau %d.", "La reine est rentrée à Camelot. Merci, ami.", 6, new[] {
                new QueteD("Le peigne de la reine", "Peigne d'ivoire", -1, 0, 190, 1, 3020, 214, 32, "La reine a perdu son peigne d'ivoire dans la tour de la Charrette. Rapportez-le.",
                    "Les gardes de la tour ont toujours le peigne.", "Des cheveux d'or y sont restés… Prenez cet anneau : tournez la pierre, on ne vous verra pas venir.", "La tour de la Charrette", -480, -2660, 50),
                new QueteD("Les clés de la tour", "Clés de la tour", -1, 0, 191, 4, 3310, 215, 34, "La porte de la tour a quatre serrures. Les gardes en ont les clés : rapportez-m'en quatre.",
                    "Encore %d clé%s.", "Quatre clés ! Prenez ces spallières, je les ai prises au garde de l'escalier.", "La tour de la Charrette", -480, -2660, 50),
                new QueteD("Les archers de la tour", "Archers abattus", 5, 0, 0, 6, 3460, 218, 35, "Des archers gardent les fenêtres de la tour. Abattez-en six, que Lancelot passe.",
                    "Encore %d archer%s.", "Les fenêtres sont libres. J'ai brodé ces gants pendant les longues nuits de Gorre.", "La tour de la Charrette", -480, -2660, 50),
                new QueteD("La garde de la tour", "Gardes abattus", 10, 0, 0, 8, 3610, 217, 36, "Il reste la garde de la tour. Abattez-en huit.",
                    "Encore %d garde%s.", "J'avais cousu cette cotte pour Lancelot ; ses mains blessées ne pourront pas l'enfiler.", "La tour de la Charrette", -480, -2660, 50),
                new QueteD("Le sénéchal captif", "Aller voir le roi Bademagu", -2, 0, 0, 1, 1510, 212, 37, "Sire Keu est captif ici. Le roi Bademagu est juste : allez lui demander sa grâce.",
                    "Le roi Bademagu vous attend au château de Gorre.", "Keu est libre, je l'ai ordonné. Il dit qu'il n'a plus besoin de ce heaume.", "Le roi Bademagu, au château de Gorre", 28, -2638, 4, 25),
                new QueteD("Méléagant", "Méléagant abattu", 10, 21, 0, 1, 5960, -1, 40, "Méléagant tient la reine dans sa tour, et Lancelot a les mains en sang. C'est à vous : abattez Méléagant.",
                    "Méléagant tient toujours la tour de la Charrette.", "La reine est libre ! Elle avait promis ceci à qui la ramènerait à Camelot.", "La tour de la Charrette", -463, -2648, 30)
            }, RVB(0.62f, 0.2f, 0.22f), RVB(0.45f, 0.12f, 0.15f), RVB(0.4f, 0.28f, 0.18f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.35f, 0.24f, 0.14f), 0, 0.22f, 7),
            // 24
            new DefDonneur("Le roi Bademagu", "le roi Bademagu", "Roi de Gorre", "bademagu", "au château de Gorre",
                "Mon royaume est rude aux jeunes gens. Revenez au niveau %d.", "Gorre est en paix. Mon fils n'a pas su l'être.", 3, new[] {
                new QueteD("Les fers des captifs", "Clés des fers", -1, 0, 188, 5, 3770, 209, 37, "Les chevaliers de mon fils Méléagant tiennent les captifs de Logres dans les fers. Rapportez-m'en cinq clés.",
                    "Encore %d clé%s.", "Les captifs sont libres. Portez mon sceau : mes gens vous laisseront passer.", "Le camp de Méléagant", 520, -2640, 52),
                new QueteD("Les chevaliers de Méléagant", "Chevaliers abattus", 10, 0, 0, 8, 4090, 211, 39, "Mon fils n'écoute plus son père. Abattez huit de ses chevaliers, qu'il entende la justice.",
                    "Encore %d chevalier%s.", "Les captifs ont tressé cette ceinture avec le cuir de leurs sandales.", "Le camp de Méléagant", 520, -2640, 52),
                new QueteD("Les spectres de la mine", "Spectres abattus", 4, 0, 0, 6, 4260, -1, 40, "Les spectres de la mine d'argent hantent mon royaume. Abattez-en six, et je vous ferai justice.",
                    "Encore %d spectre%s.", "Voici de quoi rendre la justice, à votre façon.", "Les mines d'argent", -530, -2260, 42)
            }, RVB(0.3f, 0.25f, 0.35f), RVB(0.25f, 0.2f, 0.3f), RVB(0.88f, 0.88f, 0.86f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.45f, 0.5f, 0.52f), 3, 0.12f, 4),
            // 25
            new DefDonneur("Sire Lionel", "Lionel", "Cousin de Lancelot", "lionel", "sous le pommier des reines",
                "La lande aux Corbeaux est sans pitié. Reviens au niveau %d.", "Lancelot est libre, et moi aussi.", 4, new[] {
                new QueteD("Les pommes de sommeil", "Pommes de sommeil", -1, 0, 230, 5, 4430, 272, 41, "Lancelot s'est endormi sous ce pommier, et quatre reines l'ont emporté. Les sangliers de la lande en mangent les pommes : rapporte-m'en cinq.",
                    "Encore %d pomme%s.", "Un charme de Morgane, j'en étais sûr. Prends ces bottes des landes.", "La lande aux Corbeaux", -535, -3135, 50),
                new QueteD("Les voiles de deuil", "Voiles de deuil", -1, 0, 234, 4, 4600, 273, 42, "Les loups de la lande traînent des lambeaux de soie noire : les voiles des reines. Rapporte-m'en quatre.",
                    "Encore %d voile%s.", "Ils sentent le parfum d'une reine… Morgane. Prends cette ceinture.", "La lande aux Corbeaux", -540, -3150, 56),
                new QueteD("Gueule-de-Lande", "Gueule-de-Lande abattu", 2, 22, 0, 1, 6690, 262, 43, "Gueule-de-Lande mène les loups de la lande. Il a vu passer les reines. Abats-le.",
                    "Gueule-de-Lande rôde encore sur la lande.", "Si noir que les corbeaux s'y posent sans le voir. Garde ce mantelet.", "La lande aux Corbeaux", -548, -3160, 30),
                new QueteD("Sire Tarquin", "Sire Tarquin abattu", 10, 27, 0, 1, 8540, -1, 50, "Sire Tarquin, le geôlier du château Chariot, m'a tenu captif avec soixante-trois autres. Abats-le, et ouvre les cachots.",
                    "Sire Tarquin tient toujours le château Chariot.", "Les cachots sont ouverts ! Prends ceci, trouvé dans sa chambre.", "Le château Chariot", -278, -3524, 30)
            }, RVB(0.6f, 0.6f, 0.62f), RVB(0.62f, 0.55f, 0.2f), RVB(0.22f, 0.15f, 0.1f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.35f, 0.24f, 0.14f), 1, 0.1f, 1),
            // 26
            new DefDonneur("Sire Girflet", "Girflet", "Chevalier de Caerleon", "girflet", "à Caerleon",
                "Norgales est rude. Reviens au niveau %d.", "Caerleon veille. Le roi peut compter sur nous.", 2, new[] {
                new QueteD("Le vase sacré", "Vase sacré", -1, 0, 231, 1, 4600, 243, 42, "Les pirates des Îles Lointaines ont volé le vase sacré de Saint-Jules. Rapporte-le à Caerleon.",
                    "Le vase est toujours chez les pirates.", "L'évêque pleure de joie. Prends ce chapelet béni sur l'autel.", "Les falaises des Îles Lointaines", 390, -3330, 40),
                new QueteD("La lettre des reines", "Lettre des reines", -1, 0, 233, 1, 4960, 239, 44, "Les pirates portent une lettre scellée de quatre sceaux. Rapporte-la : je veux savoir qui écrit aux pirates.",
                    "La lettre est toujours chez les pirates.", "Quatre sceaux, quatre reines… Prends ces brassards : je les portais quand le roi m'a fait chevalier.", "Les falaises des Îles Lointaines", 390, -3330, 40)
            }, RVB(0.6f, 0.6f, 0.62f), RVB(0.7f, 0.12f, 0.1f), RVB(0.78f, 0.66f, 0.4f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.3f, 0.45f, 0.7f), 1, 0.08f, 1),
            // 27
            new DefDonneur("Aude de Gorre", "Aude", "Fille du roi Bademagu", "aude", "à Caerleon, près du port",
                "Mon père dit qu'il faut d'abord grandir. Revenez au niveau %d.", "Lancelot est libre. Mon père sera content.", 3, new[] {
                new QueteD("Les loups de la lande", "Loups abattus", 2, 0, 0, 8, 4600, 249, 42, "Je dois rejoindre Lancelot, mais les loups de la lande m'en empêchent. Abattez-en huit.",
                    "Encore %d loup%s.", "Mon père m'a donné cet anneau. Il voudrait qu'il serve : prenez-le.", "La lande aux Corbeaux", -540, -3150, 56),
                new QueteD("La rosée noire", "Fioles de rosée", -1, 0, 235, 4, 5140, 250, 45, "Les druides morts du cromlech gardent une rosée noire. Rapportez-m'en quatre fioles.",
                    "Encore %d fiole%s.", "J'avais apporté ces épaulières pour Lancelot. Prenez-les, vous en avez besoin.", "Le cromlech des reines", -60, -3280, 40),
                new QueteD("Les geôliers de Chariot", "Geôliers abattus", 10, 0, 0, 8, 5710, 251, 48, "Lancelot est captif au château Chariot. Abattez huit geôliers.",
                    "Encore %d geôlier%s.", "Le chemin est ouvert. Prenez mes brassards, faits à Caerleon.", "Le château Chariot", -300, -3540, 52)
            }, RVB(0.4f, 0.28f, 0.48f), RVB(0.3f, 0.2f, 0.38f), RVB(0.1f, 0.09f, 0.08f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.35f, 0.24f, 0.14f), 0, 0.24f, 7),
            // 28
            new DefDonneur("Elffin le pêcheur", "Elffin", "Pêcheur des falaises", "elffin", "sur les falaises",
                "La mer prend les jeunes gens. Reviens au niveau %d.", "La mer est calme. Ma femme te salue.", 3, new[] {
                new QueteD("Les fausses lanternes", "Lanternes de naufrageur", -1, 0, 232, 4, 4780, 246, 43, "Les pirates allument des lanternes pour tromper les navires. Rapporte-m'en quatre.",
                    "Encore %d lanterne%s.", "Les navires rentreront au port. Ma femme a tressé cette ceinture de peau de phoque.", "Les falaises des Îles Lointaines", 390, -3330, 40),
                new QueteD("Les pirates", "Pirates abattus", 3, 0, 0, 8, 4960, 247, 44, "Les pirates des Îles Lointaines pillent nos barques. Abats-en huit.",
                    "Encore %d pirate%s.", "Prends ces jambières goudronnées : rien ne passe au travers.", "Les falaises des Îles Lointaines", 390, -3330, 40),
                new QueteD("Hengist le Rouge", "Hengist le Rouge abattu", 3, 23, 0, 1, 7200, 248, 45, "Leur roi, Hengist le Rouge, a noyé mon fils. Abats-le.",
                    "Hengist le Rouge tient toujours les falaises.", "Mon fils est vengé. J'avais fait faire cette cotte pour lui. Porte-la.", "Les falaises des Îles Lointaines", 398, -3336, 30)
            }, RVB(0.36f, 0.4f, 0.44f), RVB(0.26f, 0.3f, 0.34f), RVB(0.62f, 0.3f, 0.14f),
                RVB(0.7f, 0.52f, 0.38f), RVB(0.3f, 0.45f, 0.7f), 3, 0.1f, 5),
            // 29
            new DefDonneur("Taliesin le barde", "Taliesin", "Barde de Galles", "taliesin", "au cromlech des reines",
                "Une chanson se mérite. Reviens au niveau %d.", "Je chanterai ton nom dans toutes les cours de Galles.", 3, new[] {
                new QueteD("Les pierres bleues", "Éclats de pierre bleue", -1, 0, 236, 4, 4960, 254, 44, "Les gardiens du cromlech portent des éclats de pierre qui fredonnent. Rapporte-m'en quatre.",
                    "Encore %d éclat%s.", "Ils chantent ! Prends cette ceinture de gui.", "Le cromlech des reines", -60, -3280, 40),
                new QueteD("Les druides morts", "Druides abattus", 4, 0, 0, 8, 5140, 252, 45, "Les druides morts dansent autour des pierres, la nuit. Abats-en huit.",
                    "Encore %d druide%s.", "Prends mes bottes : elles connaissent toutes les routes de Galles.", "Le cromlech des reines", -60, -3280, 40),
                new QueteD("Le Veilleur", "Le Veilleur abattu", 6, 24, 0, 1, 7460, 255, 46, "Le Veilleur du cromlech ne dort jamais. Abats-le, et le cromlech chantera.",
                    "Le Veilleur veille toujours.", "Le cromlech chante. Prends cette robe : qui sait lire les fils d'or y lit son avenir.", "Le cromlech des reines", -57, -3277, 30)
            }, RVB(0.3f, 0.42f, 0.3f), RVB(0.24f, 0.36f, 0.26f), RVB(0.78f, 0.66f, 0.4f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.35f, 0.5f, 0.3f), 1, 0.2f, 2),
            // 30
            new DefDonneur("Hywel le veneur", "Hywel", "Veneur d'Estregales", "hywel", "dans la forêt d'Estregales",
                "La forêt d'Estregales mange les imprudents. Reviens au niveau %d.", "La forêt est à nous, et les cerfs aussi.", 3, new[] {
                new QueteD("Les ours d'Estregales", "Ours abattus", 9, 0, 0, 6, 5140, 256, 45, "Les ours d'Estregales ont chassé mes chiens. Abats-en six.",
                    "Encore %d bête%s.", "Prends ces épaulières de l'ours : lourdes, mais chaudes sous la pluie.", "La forêt d'Estregales", -500, -3430, 48),
                new QueteD("Les colliers de meute", "Colliers de meute", -1, 0, 237, 5, 5330, 257, 46, "Les loups portent les colliers de la meute de la reine d'Estregales. Rapporte-m'en cinq.",
                    "Encore %d collier%s.", "J'ai fondu le bronze et effacé les cerfs. Voici l'anneau.", "La forêt d'Estregales", -530, -3410, 44),
                new QueteD("L'Ours-Roi", "L'Ours-Roi abattu", 9, 25, 0, 1, 7720, 258, 47, "L'Ours-Roi règne sur la forêt. Abats-le, et les cerfs reviendront.",
                    "L'Ours-Roi règne encore.", "Le roi des ours est mort. Prends mes gants de chasse.", "La forêt d'Estregales", -520, -3454, 30)
            }, RVB(0.36f, 0.42f, 0.26f), RVB(0.3f, 0.34f, 0.22f), RVB(0.4f, 0.28f, 0.18f),
                RVB(0.7f, 0.52f, 0.38f), RVB(0.35f, 0.5f, 0.3f), 2, 0.12f, 5),
            // 31
            new DefDonneur("Sire Dinadan", "Dinadan", "Chevalier moqueur", "dinadan", "devant la Douloureuse Garde",
                "Même moi, je n'y vais pas. Reviens au niveau %d.", "La Douloureuse Garde est joyeuse, à présent. Qui l'eût cru ?", 3, new[] {
                new QueteD("Les chevaliers enchantés", "Chevaliers abattus", 10, 0, 0, 8, 5330, 259, 46, "La Douloureuse Garde est tenue par des chevaliers enchantés. Abats-en huit ; moi, je compte.",
                    "Encore %d chevalier%s.", "Bien. Ce heaume attendait devant la porte depuis dix ans.", "La Douloureuse Garde", 110, -3470, 52),
                new QueteD("Carados", "Carados abattu", 10, 26, 0, 1, 7990, 260, 48, "Carados le géant garde la Douloureuse Garde. Il est bien trop grand pour moi. Abats-le.",
                    "Carados garde toujours la forteresse.", "La Douloureuse Garde sera la Joyeuse Garde. Prends ces jambières.", "La Douloureuse Garde", 110, -3478, 30),
                new QueteD("Le bassin de Tarquin", "Bassin de cuivre", -1, 0, 238, 1, 5900, 261, 49, "Tarquin sort quand on frappe son bassin de cuivre. Rapporte-le-moi : qu'il reste chez lui.",
                    "Le bassin est toujours au château Chariot.", "Soixante-quatre défis ! J'ai gravé les noms de ses prisonniers dans cet anneau.", "Le château Chariot", -300, -3540, 52)
            }, RVB(0.6f, 0.6f, 0.62f), RVB(0.2f, 0.45f, 0.3f), RVB(0.22f, 0.15f, 0.1f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.35f, 0.24f, 0.14f), 1, 0.08f, 1),
            // 32
            new DefDonneur("Sire Galaad", "Galaad", "Chevalier du Graal", "galaad", "au camp de la Quête",
                "Le Graal ne se cherche pas si jeune. Reviens au niveau %d.", "Le Graal est passé. La terre reverdira.", 4, new[] {
                new QueteD("Les coquilles des pèlerins", "Coquilles de pèlerin", -1, 0, 280, 6, 6300, 290, 51, "Les pèlerins du Graal sont morts dans la Forêt Périlleuse. Rapporte-moi six de leurs coquilles, qu'on les reconnaisse.",
                    "Encore %d coquille%s.", "J'ai fondu l'argent de leurs coquilles. Porte celle-ci.", "La Forêt Périlleuse", -360, -3900, 58),
                new QueteD("Les loups gris de la Gaste", "Loups abattus", 2, 0, 0, 8, 6710, 289, 53, "Les loups gris de la Forêt Périlleuse dévorent ceux qui cherchent le Graal. Abats-en huit.",
                    "Encore %d loup%s.", "Porte la croix vermeille sur le bras, comme ceux qui ont juré la Quête.", "La Forêt Périlleuse", -360, -3900, 58),
                new QueteD("L'ost de Claudas", "Chevaliers abattus", 10, 0, 0, 8, 7800, 291, 58, "Le roi Claudas a mis la Terre Gaste à feu. Abats huit de ses chevaliers.",
                    "Encore %d chevalier%s.", "Prends ce haubert blanc, marqué de la même croix que le mien.", "L'ost du roi Claudas", 540, -4300, 52),
                new QueteD("Le roi Claudas", "Le roi Claudas abattu", 10, 33, 0, 1, 11560, -1, 60, "Claudas tient l'ost et la Terre Déserte. Abats-le, et le Graal passera.",
                    "Le roi Claudas tient toujours son ost.", "Claudas est tombé. Prends ceci : que la Quête te garde.", "L'ost du roi Claudas", 544, -4304, 30)
            }, RVB(0.7f, 0.7f, 0.72f), RVB(0.9f, 0.9f, 0.88f), RVB(0.78f, 0.66f, 0.4f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.3f, 0.45f, 0.7f), 0, 0.12f, 1),
            // 33
            new DefDonneur("Sire Palamède", "Palamède", "Chevalier sarrasin", "palamede", "dans la Forêt Périlleuse",
                "La Bête glatissante t'avalerait. Reviens au niveau %d.", "La Bête court toujours. Mais moins vite.", 3, new[] {
                new QueteD("La Bête glatissante", "Écailles de la Bête", -1, 0, 281, 4, 6510, 292, 52, "Je chasse la Bête glatissante depuis dix ans. Les bêtes de la forêt portent ses écailles : rapporte-m'en quatre.",
                    "Encore %d écaille%s.", "Elle est passée par ici ! Prends ces jambières échiquetées.", "La Forêt Périlleuse", -360, -3900, 58),
                new QueteD("Faim-Grise", "Faim-Grise abattu", 2, 28, 0, 1, 9400, 293, 53, "Faim-Grise, le loup de la Gaste, me prend toutes mes proies. Abats-le.",
                    "Faim-Grise rôde encore.", "Prends cet anneau : il vient du pays de mon père, au-delà de la mer.", "La Forêt Périlleuse", -370, -3906, 30),
                new QueteD("Brise-Chêne", "Brise-Chêne abattu", 9, 29, 0, 1, 9700, 294, 54, "Brise-Chêne, l'ours de la forêt, a brisé ma lance. Abats-le.",
                    "Brise-Chêne règne encore sur la forêt.", "Prends mon heaume d'Orient. J'en ai un autre. Presque.", "La Forêt Périlleuse", -406, -3956, 30)
            }, RVB(0.55f, 0.55f, 0.58f), RVB(0.12f, 0.12f, 0.13f), RVB(0.1f, 0.09f, 0.08f),
                RVB(0.5f, 0.36f, 0.26f), RVB(0.35f, 0.24f, 0.14f), 2, 0.08f, 1),
            // 34
            new DefDonneur("Sire Lamorak", "Lamorak", "Fils du roi Pellinore", "lamorak", "au château des Pucelles",
                "Les sept frères te mangeraient. Reviens au niveau %d.", "Les demoiselles sont libres. J'en parlerai souvent.", 3, new[] {
                new QueteD("Les hommes des sept frères", "Hommes abattus", 10, 0, 0, 8, 6710, 295, 53, "Sept frères tiennent le château des Pucelles et y enferment les demoiselles. Abats huit de leurs hommes.",
                    "Encore %d homme%s.", "Mon père Pellinore portait ces gantelets. Prends-les.", "Le château des Pucelles", -560, -4090, 52),
                new QueteD("Les clés des cachots", "Clés des cachots", -1, 0, 282, 3, 6930, 296, 54, "Les cachots ont trois portes. Rapporte-m'en les clés.",
                    "Encore %d clé%s.", "Les demoiselles ont tissé cette ceinture en une nuit, pour toi.", "Le château des Pucelles", -560, -4090, 52),
                new QueteD("Sire Hernox", "Sire Hernox abattu", 10, 30, 0, 1, 10000, 298, 55, "Sire Hernox, l'aîné des sept frères, garde encore le château. Abats-le.",
                    "Sire Hernox tient toujours le château.", "J'ai désarçonné trente chevaliers avec ces épaulières. Prends-les.", "Le château des Pucelles", -560, -4096, 30)
            }, RVB(0.6f, 0.6f, 0.62f), RVB(0.55f, 0.4f, 0.12f), RVB(0.78f, 0.66f, 0.4f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.3f, 0.45f, 0.7f), 2, 0.1f, 1),
            // 35
            new DefDonneur("Dindrane", "Dindrane", "Sœur de Perceval", "dindrane", "à la Nef de Salomon",
                "La mer morte ne rend pas ceux qu'elle prend. Revenez au niveau %d.", "La Nef attend Galaad. Elle vous remercie aussi.", 3, new[] {
                new QueteD("Les noyés de la mer morte", "Noyés abattus", 4, 0, 0, 8, 6510, 299, 52, "Les noyés de la mer morte montent à bord de la Nef. Abattez-en huit.",
                    "Encore %d noyé%s.", "Prenez ce pourpoint, raidi par le sel.", "La mer morte", 390, -4070, 32),
                new QueteD("Les fuseaux", "Fuseaux", -1, 0, 283, 3, 6710, 300, 53, "Les fuseaux de la Nef viennent de l'arbre de vie. Les noyés les ont pris : rapportez-m'en trois.",
                    "Encore %d fuseau%s.", "Un blanc, un vert, un rouge. Prenez ce capuchon brodé des trois fils.", "La mer morte", 410, -4055, 40),
                new QueteD("La soie d'or", "Écheveaux de soie d'or", -1, 0, 284, 4, 6930, 301, 54, "Il me faut de la soie d'or pour la ceinture de l'épée. Rapportez-m'en quatre écheveaux.",
                    "Encore %d écheveau%s.", "Avec le reste, et une mèche de mes cheveux, j'ai tressé cette ceinture.", "La mer morte", 410, -4055, 40)
            }, RVB(0.88f, 0.86f, 0.8f), RVB(0.7f, 0.62f, 0.4f), RVB(0.78f, 0.66f, 0.4f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.3f, 0.45f, 0.7f), 0, 0.25f, 7),
            // 36
            new DefDonneur("Nascien l'ermite", "Nascien", "Ermite de la Chapelle", "nascien", "près de la Chapelle Périlleuse",
                "La Chapelle blanchit les cheveux. Reviens au niveau %d.", "La Chapelle est en paix. Prie pour moi.", 3, new[] {
                new QueteD("Les morts de la Chapelle", "Morts abattus", 4, 0, 0, 8, 7140, 302, 55, "Les morts de la Chapelle Périlleuse sortent chaque nuit. Abats-en huit.",
                    "Encore %d mort%s.", "Je portais ces brassards quand j'étais chevalier.", "La Chapelle Périlleuse", 40, -4080, 40),
                new QueteD("Les suaires", "Lambeaux de suaire", -1, 0, 285, 5, 7360, 304, 56, "Les morts ont déchiré leurs suaires. Rapporte-m'en cinq lambeaux : je les rendrai à la terre.",
                    "Encore %d lambeau%s.", "Ils reposeront. Prends ces chausses de pèlerin.", "La Chapelle Périlleuse", 40, -4080, 40),
                new QueteD("L'Abbé noir", "L'Abbé noir abattu", 4, 31, 0, 1, 10610, 303, 57, "L'Abbé noir a souillé la Chapelle. Abats-le, mon fils.",
                    "L'Abbé noir est toujours dans la Chapelle.", "La Chapelle est lavée. Prends ma croix, usée par mes prières.", "La Chapelle Périlleuse", 36, -4090, 30)
            }, RVB(0.8f, 0.78f, 0.72f), RVB(0.6f, 0.58f, 0.52f), RVB(0.88f, 0.88f, 0.86f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.45f, 0.5f, 0.52f), 2, 0.14f, 2),
            // 37
            new DefDonneur("Le roi Pellès", "le roi Pellès", "Le Roi Pêcheur", "pelles", "à Corbenic",
                "Ma blessure attendra. Revenez au niveau %d.", "Ma blessure se ferme. La terre reverdira.", 3, new[] {
                new QueteD("Les gardiens du tertre", "Gardiens abattus", 6, 0, 0, 6, 7360, 306, 56, "Les gardiens du tertre veillent sur la Lance qui saigne. Abattez-en six.",
                    "Encore %d gardien%s.", "Prenez cette broigne de Corbenic.", "Le tertre de la Lance", -260, -4260, 46),
                new QueteD("Les pierres de garde", "Pierres de garde", -1, 0, 286, 4, 7580, 308, 57, "Tant que leurs pierres runiques brillent, les gardiens se relèvent. Rapportez-m'en quatre.",
                    "Encore %d pierre%s.", "Ils ne se relèveront plus. Prenez ce heaume à la colombe.", "Le tertre de la Lance", -260, -4260, 46),
                new QueteD("Le Gardien de la Lance", "Le Gardien de la Lance abattu", 6, 32, 0, 1, 10920, 307, 58, "Le Gardien de la Lance la garde pour Claudas. La Lance seule peut fermer ma blessure. Abattez-le.",
                    "Le Gardien de la Lance veille toujours.", "La Lance est à Corbenic. Prenez mon anneau : je l'ai porté toutes ces années.", "Le tertre de la Lance", -260, -4255, 30)
            }, RVB(0.45f, 0.2f, 0.22f), RVB(0.35f, 0.15f, 0.18f), RVB(0.62f, 0.6f, 0.58f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.45f, 0.5f, 0.52f), 3, 0.14f, 4),
            // 38
            new DefDonneur("Élaine de Corbenic", "Élaine", "Fille du Roi Pêcheur", "elaine", "à Corbenic",
                "La Terre Gaste est cruelle. Revenez au niveau %d.", "J'ai fini ma broderie. La terre reverdit.", 3, new[] {
                new QueteD("Les hommes d'armes de Claudas", "Hommes abattus", 3, 0, 0, 8, 7580, 310, 57, "Les hommes de Claudas brûlent nos champs. Abattez-en huit.",
                    "Encore %d homme%s.", "Je les ai brodés à ma fenêtre, en attendant. Prenez ces bracelets.", "L'ost du roi Claudas", 540, -4300, 52),
                new QueteD("Les bannières de Claudas", "Bannières", -1, 0, 287, 4, 7800, 311, 58, "Rapportez-moi quatre bannières à l'arbre arraché. Je les brûlerai.",
                    "Encore %d bannière%s.", "Prenez ces spallières, prises à un capitaine de Claudas.", "L'ost du roi Claudas", 540, -4300, 52),
                new QueteD("La lettre de Claudas", "Lettre de Claudas", -1, 0, 288, 1, 8030, 312, 59, "Claudas écrit à Morgane. Rapportez-moi sa lettre.",
                    "Les chevaliers de Claudas ont toujours la lettre.", "Brûlée sur un bord… Prenez ces jambières : Lancelot les a laissées ici il y a vingt ans.", "L'ost du roi Claudas", 540, -4300, 52)
            }, RVB(0.72f, 0.66f, 0.82f), RVB(0.5f, 0.42f, 0.62f), RVB(0.78f, 0.66f, 0.4f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.3f, 0.45f, 0.7f), 0, 0.25f, 7),
            // 39
            new DefDonneur("Brun le pêcheur", "Brun", "Pêcheur de Lac-Brume", "brun", "au bord de Lac-Brume",
                "Le lac est profond, petit. Reviens au niveau %d.", "Le poisson revient. Viens manger quand tu veux.", 2, new[] {
                new QueteD("Les loups des brumes", "Loups abattus", 2, 0, 0, 8, 1750, 153, 22, "Les loups des brumes descendent jusqu'à mes filets. Abats-en huit.",
                    "Encore %d loup%s, à la roselière.", "Mes filets sont saufs. Prends mes gants de pêcheur.", "La roselière des brumes", 480, -1770, 48),
                new QueteD("Les fourrures de brume", "Fourrures de loup", -1, 0, 41, 6, 1870, 152, 23, "Les femmes du lac doublent leurs pèlerines de fourrure. Rapporte-moi six fourrures de loup.",
                    "Encore %d fourrure%s.", "Voilà qui tiendra chaud. Prends cette pèlerine de brume.", "La roselière des brumes", 480, -1770, 48)
            }, RVB(0.4f, 0.44f, 0.46f), RVB(0.3f, 0.34f, 0.36f), RVB(0.22f, 0.15f, 0.1f),
                RVB(0.7f, 0.52f, 0.38f), RVB(0.3f, 0.45f, 0.7f), 3, 0.1f, 5),
            // 40
            new DefDonneur("Gildas le pèlerin", "Gildas", "Pèlerin de Saint-Michel", "gildas", "aux ruines noyées",
                "Les noyés n'ont pitié de personne. Reviens au niveau %d.", "Mon psautier est complet. Je repars, pieds nus.", 3, new[] {
                new QueteD("Le psautier détrempé", "Pages de psautier", -1, 0, 330, 6, 1750, 338, 22, "Ma barque a chaviré, et les noyés ont pris mon psautier, page par page. Rapporte-m'en six.",
                    "Encore %d page%s.", "L'encre a coulé, mais je les sais par cœur. Prends ces gants du scriptorium.", "Les ruines noyées", -70, -1540, 44),
                new QueteD("Le reliquaire", "Reliquaire de Gildas", -1, 0, 331, 1, 1870, 339, 23, "Mon reliquaire, avec la dent de saint Brendan, pend au cou d'un noyé. Rapporte-le-moi.",
                    "Un noyé porte encore mon reliquaire.", "Saint Brendan soit loué ! Prends cette coquille : les hospices t'ouvriront leur porte.", "Les ruines noyées", -70, -1540, 44),
                new QueteD("L'hospice du Tor", "Aller voir frère Aimery", -2, 0, 0, 1, 790, 337, 24, "Va dire au frère hospitalier, au pied du Tor, que Gildas est vivant. Il priait pour moi.",
                    "Le frère hospitalier t'attend au pied du Tor.", "Gildas est vivant ! Dieu soit loué. Prends ces chausses de l'hospice.", "Frère Aimery, au pied du Tor", 48, -1656, 4, 16)
            }, RVB(0.42f, 0.36f, 0.28f), RVB(0.34f, 0.3f, 0.24f), RVB(0.88f, 0.88f, 0.86f),
                RVB(0.7f, 0.52f, 0.38f), RVB(0.35f, 0.24f, 0.14f), 2, 0.1f, 0),
            // 41
            new DefDonneur("Béranger l'Éborgné", "Béranger", "Ancien sergent d'Uther", "beranger", "à la roselière des brumes",
                "Brumegueule t'avalerait d'une bouchée. Reviens au niveau %d.", "Brumegueule est mort. Je dors, enfin.", 2, new[] {
                new QueteD("Brumegueule", "Brumegueule abattu", 2, 14, 0, 1, 2770, 344, 24, "Brumegueule m'a pris un œil, il y a vingt ans. Je suis trop vieux pour le tuer ; toi, tu peux.",
                    "Brumegueule rôde encore dans la roselière.", "Il est mort ! J'avais juré de ne porter ce mantelet que ce jour-là. Il est à toi.", "La roselière des brumes", 490, -1784, 30),
                new QueteD("Les écus d'Uther", "Écus au dragon", -1, 0, 334, 4, 2350, 345, 27, "Les chevaliers de Morgane portent nos vieux écus au dragon d'or, repeints d'une lune. Rapporte-m'en quatre.",
                    "Encore %d écu%s.", "Le dragon d'Uther… Prends ce heaume de l'escorte : je l'ai gardé quarante ans.", "Les jardins de Morgane", -470, -1790, 56)
            }, RVB(0.5f, 0.5f, 0.52f), RVB(0.55f, 0.1f, 0.08f), RVB(0.62f, 0.6f, 0.58f),
                RVB(0.7f, 0.52f, 0.38f), RVB(0.45f, 0.5f, 0.52f), 3, 0.06f, 1),
            // 42
            new DefDonneur("Argante", "Argante", "Dame d'Avalon", "argante", "devant l'île du Sanctuaire",
                "Avalon ne s'ouvre pas à n'importe qui. Reviens au niveau %d.", "Les neuf sœurs chantent ton nom, sur l'eau.", 2, new[] {
                new QueteD("Les voiles des dames", "Voiles blancs", -1, 0, 335, 4, 2220, 347, 26, "Les chevaliers de Morgane ont volé nos voiles. Sans eux, nous ne dansons plus sur l'eau. Rapporte-m'en quatre.",
                    "Encore %d voile%s.", "Nous danserons ce soir. Prends cette ceinture de joncs d'argent.", "Les jardins de Morgane", -470, -1790, 56),
                new QueteD("Le miroir de Viviane", "Miroir d'argent", -1, 0, 336, 1, 2470, 159, 28, "Les gardes du Sanctuaire ont pris le miroir de Viviane. Rapporte-le : on y voit le lac de Brocéliande.",
                    "Le miroir est toujours chez les gardes du Sanctuaire.", "Viviane le gardait pour Lancelot. Prends ses jambières : il ne les réclamera pas.", "L'île du Sanctuaire", 0, -1875, 20)
            }, RVB(0.85f, 0.88f, 0.92f), RVB(0.55f, 0.65f, 0.85f), RVB(0.78f, 0.66f, 0.4f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.3f, 0.45f, 0.7f), 0, 0.25f, 7),
            // 43
            new DefDonneur("Gautier le laboureur", "Gautier", "Laboureur de Gué-Fleuri", "gautier", "aux champs de Gué-Fleuri",
                "Tu n'as pas encore la main assez ferme. Reviens au niveau %d.", "Les champs sont beaux cette année.", 2, new[] {
                new QueteD("Les sangliers des champs", "Sangliers abattus", 0, 0, 0, 8, 190, 100, 2, "Les sangliers retournent mes champs la nuit. Abats-en huit, où tu voudras.",
                    "Encore %d sanglier%s.", "Mes sillons te remercient. Prends ces bottes de laboureur.", "Les sangliers de Brocéliande", 0, 0, 0),
                new QueteD("Le froment volé", "Sacs de grain", -1, 0, 98, 6, 230, 101, 3, "Les pillards du ravin ont volé notre froment. Rapporte-m'en six sacs.",
                    "Encore %d sac%s de grain.", "Nous aurons du pain cet hiver. Prends ces brassards du gué.", "Le ravin des pillards", 430, -130, 38)
            }, RVB(0.5f, 0.42f, 0.3f), RVB(0.38f, 0.32f, 0.24f), RVB(0.22f, 0.15f, 0.1f),
                RVB(0.7f, 0.52f, 0.38f), RVB(0.35f, 0.24f, 0.14f), 3, 0.08f, 5),
            // 44
            new DefDonneur("Dame Églantine", "Dame Églantine", "Fée de la Pierre", "eglantine", "près de la Pierre aux Fées",
                "Les fées n'exaucent que ceux qui ont grandi. Reviens au niveau %d.", "La Pierre bat de nouveau. La forêt te connaît, maintenant.", 3, new[] {
                new QueteD("Les colliers de ronce", "Colliers de ronce", -1, 0, 352, 5, 340, 359, 5, "Les fileuses de Morgane ont passé des colliers de ronce aux loups de la Pierre. Rapporte-m'en cinq, que je les brûle.",
                    "Encore %d collier%s de ronce.", "Les loups dormiront en paix. Prends cet anneau d'églantier.", "La Pierre aux Fées", 110, -40, 50),
                new QueteD("Les rubans d'offrande", "Rubans d'offrande", -1, 0, 353, 5, 400, 361, 6, "Les brigands ont arraché les rubans qu'on nouait près de la Pierre pour remercier les fées. Rapporte-m'en cinq.",
                    "Encore %d ruban%s.", "Les vœux reviennent à leur place. Cette ceinture les portera avec toi.", "Le camp des brigands", -224, -104, 40),
                new QueteD("Le cœur de la Pierre", "Cœur de la Pierre", -1, 0, 354, 1, 660, 363, 10, "Sire Brian des Îles a volé le cœur de la Pierre. Il le garde au fort de la Lune noire.",
                    "Sire Brian garde toujours le cœur de la Pierre.", "Elle bat de nouveau ! Chaque fée de Brocéliande a mis un fil à cette cotte. Elle est à toi.", "Le fort de la Lune noire", -514, -60, 30)
            }, RVB(0.55f, 0.75f, 0.55f), RVB(0.3f, 0.55f, 0.45f), RVB(0.78f, 0.66f, 0.4f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.35f, 0.5f, 0.3f), 0, 0.24f, 7),
            // 45
            new DefDonneur("Sire Lucan", "Lucan", "Bouteiller du roi", "lucan", "au camp du roi",
                "Le roi a besoin d'hommes faits. Reviens au niveau %d.", "Le roi est prêt. Moi aussi.", 5, new[] {
                new QueteD("Les loups de Kent", "Loups abattus", 2, 0, 0, 8, 8490, 394, 61, "Les loups de la lande de Kent harcèlent le camp du roi. Abats-en huit.",
                    "Encore %d loup%s.", "Prends mon ceinturon : on y pend la clé du cellier du roi.", "La lande de Kent", -300, -4700, 52),
                new QueteD("Le messager du roi", "Sacoche du messager", -1, 0, 366, 1, 8730, 377, 62, "Le messager du roi n'est jamais arrivé. Les loups de la lande ont déchiré sa sacoche : retrouve-la.",
                    "Les loups ont toujours la sacoche.", "Le sceau n'est pas brisé… Prends son anneau. Il avait seize ans.", "La lande de Kent", -300, -4700, 52),
                new QueteD("Les vivres du camp", "Quartiers de sanglier", -1, 0, 365, 5, 8730, 395, 62, "L'ost a faim. Les sangliers de Kent sont gras : rapporte-moi cinq quartiers.",
                    "Encore %d quartier%s.", "L'ost mangera ce soir. Prends mes gants : ils tiennent une coupe sans trembler.", "La lande de Kent", -280, -4730, 44),
                new QueteD("Les fausses lettres", "Fausses lettres", -1, 0, 367, 3, 8970, 396, 63, "Les pillards saxons répandent des lettres qui disent le roi mort. Rapporte-m'en trois.",
                    "Encore %d lettre%s.", "Le dragon n'a que trois griffes : des faux. Prends ces jambières, reprises à Mordred.", "Le camp des pillards", -650, -4880, 38),
                new QueteD("Le roi au camp", "Aller voir le roi Arthur", -2, 0, 0, 1, 3690, 397, 64, "Le roi est arrivé au camp. Va le saluer : il veut voir l'archer dont on parle.",
                    "Le roi Arthur t'attend au camp du roi.", "Te voilà, archer. Prends ces solerets : ils ont fait le siège de Benoïc.", "Le roi Arthur, au camp du roi", -32, -4724, 4, 52)
            }, RVB(0.6f, 0.6f, 0.62f), RVB(0.62f, 0.5f, 0.18f), RVB(0.62f, 0.6f, 0.58f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.3f, 0.45f, 0.7f), 2, 0.08f, 1),
            // 46
            new DefDonneur("Dubrice l'archevêque", "Dubrice", "Archevêque de Cantorbéry", "dubrice", "à l'abbaye de Cantorbéry",
                "Que Dieu te fortifie d'abord. Reviens au niveau %d.", "Le roi a été sacré par mes mains. Je prie pour lui.", 3, new[] {
                new QueteD("Les reliquaires", "Reliquaires", -1, 0, 368, 3, 8730, 379, 62, "Les pillards saxons ont volé les reliquaires de l'abbaye. Rapporte-m'en trois.",
                    "Encore %d reliquaire%s.", "On a arraché les pierres, pas les reliques. Prends cette ceinture de pèlerin.", "Le camp des pillards", -650, -4880, 38),
                new QueteD("Les pillards de Cantorbéry", "Pillards abattus", 3, 0, 0, 8, 8970, 380, 63, "Ces pillards reviendront. Abats-en huit.",
                    "Encore %d pillard%s.", "Prends cette croix : elle a traversé la mer avec les premiers moines.", "Le camp des pillards", -650, -4880, 38),
                new QueteD("La reine assiégée", "Aller voir la reine Guenièvre", -2, 0, 0, 1, 3880, 381, 66, "La reine est assiégée dans la Tour Blanche. Va lui dire que l'archevêque prie pour elle.",
                    "La reine t'attend à la Tour Blanche.", "L'archevêque prie pour moi ? Il vous fait porter ses gants.", "La reine Guenièvre, à la Tour Blanche", 40, -4994, 4, 50)
            }, RVB(0.85f, 0.82f, 0.74f), RVB(0.62f, 0.07f, 0.05f), RVB(0.88f, 0.88f, 0.86f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.45f, 0.5f, 0.52f), 3, 0.1f, 6),
            // 47
            new DefDonneur("Wulfstan", "Wulfstan", "Fils de fermier saxon", "wulfstan", "à la ferme brûlée",
                "Les guerriers de Cynric te tueraient. Reviens au niveau %d.", "Je rebâtirai la ferme. Un jour.", 3, new[] {
                new QueteD("Les chiens de guerre", "Chiens abattus", 2, 0, 0, 8, 8970, 383, 63, "Les chiens de guerre de Cynric ont égorgé nos bêtes. Abats-en huit.",
                    "Encore %d chien%s.", "Mon père a fait ces brassards. Il est mort dans la grange.", "Le camp de Cynric", -550, -5070, 38),
                new QueteD("Les guerriers saxons", "Guerriers abattus", 3, 0, 0, 8, 9210, 384, 64, "Les guerriers de Cynric ont brûlé la ferme. Je suis saxon, mais pas comme eux. Abats-en huit.",
                    "Encore %d guerrier%s.", "Prends ces épaulières, trouvées dans les cendres.", "Le camp de Cynric", -520, -5110, 52),
                new QueteD("Cynric", "Cynric abattu", 3, 35, 0, 1, 13240, 385, 65, "Cynric, le roi des Saxons, a donné l'ordre. Abats-le.",
                    "Cynric tient toujours son camp.", "Les Saxons donnent ce torque à ceux qui se sont bien battus. Il est à toi.", "Le camp de Cynric", -518, -5106, 30)
            }, RVB(0.48f, 0.4f, 0.3f), RVB(0.38f, 0.3f, 0.22f), RVB(0.78f, 0.66f, 0.4f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.3f, 0.45f, 0.7f), 1, 0.14f, 5),
            // 48
            new DefDonneur("Sire Constantin", "Constantin", "Fils du duc Cador", "constantin", "à Douvres",
                "Les falaises sont hautes. Reviens au niveau %d.", "Cornouailles se souviendra de toi.", 3, new[] {
                new QueteD("Les loups des falaises", "Loups abattus", 2, 0, 0, 8, 8730, 376, 62, "Les loups des falaises rôdent autour du phare. Abats-en huit.",
                    "Encore %d loup%s.", "Prends ces bottes de Cornouailles : elles ont marché sur trois rivages.", "Les falaises blanches", 420, -5080, 48),
                new QueteD("Gueule-Blanche", "Gueule-Blanche abattu", 2, 34, 0, 1, 12900, 387, 64, "Gueule-Blanche mène les loups des falaises. Abats-le.",
                    "Gueule-Blanche rôde encore sur les falaises.", "Prends cette ceinture, trouvée sur la grève sous un écu sans nom.", "Les falaises blanches", 440, -5090, 30),
                new QueteD("L'ost de Mordred", "Chevaliers abattus", 10, 0, 0, 8, 10740, -1, 70, "L'ost de Mordred campe au champ de Barham. Abats huit de ses chevaliers.",
                    "Encore %d chevalier%s.", "Prends ceci, taillé au bout du monde, face à la mer.", "Le champ de Barham", -120, -5130, 58)
            }, RVB(0.6f, 0.6f, 0.62f), RVB(0.15f, 0.2f, 0.4f), RVB(0.4f, 0.28f, 0.18f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.3f, 0.45f, 0.7f), 1, 0.1f, 1),
            // 49
            new DefDonneur("La reine Guenièvre", "la reine Guenièvre", "Reine de Logres", "guenievre", "à la Tour Blanche",
                "Vous êtes brave, mais le siège est dur. Revenez au niveau %d.", "Le siège est levé. Que quelqu'un se souvienne de nous.", 3, new[] {
                new QueteD("Les sergents du siège", "Sergents abattus", 3, 0, 0, 8, 9710, 390, 66, "Mordred assiège la Tour Blanche. Abattez huit de ses sergents.",
                    "Encore %d sergent%s.", "Un chevalier de ma garde portait ces bottes, le premier jour du siège.", "La Tour Blanche", 40, -5010, 58),
                new QueteD("Le blé de l'ost", "Sacs de blé", -1, 0, 372, 5, 9960, 392, 67, "Les sergents ont pris le blé de Kent pour leur ost. Rapportez-m'en cinq sacs : nous avons faim.",
                    "Encore %d sac%s.", "Nous tiendrons. Il ne reste plus beaucoup de gardes pour porter ces brassards.", "La Tour Blanche", 40, -5010, 58),
                new QueteD("Sire Arrant le Félon", "Sire Arrant le Félon abattu", 10, 38, 0, 1, 14310, 393, 68, "Sire Arrant commande le siège. Il vient chaque matin sous mes fenêtres. Abattez-le.",
                    "Sire Arrant commande toujours le siège.", "Il gardait ce haubert pour le jour où Mordred entrerait ici en roi. Portez-le.", "La Tour Blanche", 6, -5010, 30)
            }, RVB(0.8f, 0.72f, 0.4f), RVB(0.55f, 0.08f, 0.1f), RVB(0.78f, 0.66f, 0.4f),
                RVB(0.9f, 0.74f, 0.62f), RVB(0.3f, 0.45f, 0.7f), 0, 0.25f, 7),
            // 50
            new DefDonneur("Sire Bliobéris", "Bliobéris", "Cousin de Lancelot", "blioberis", "au champ de Barham",
                "Barham est un champ de morts. Reviens au niveau %d.", "Gauvain est vengé. Lancelot saura.", 3, new[] {
                new QueteD("Les chevaliers de Mordred", "Chevaliers abattus", 10, 0, 0, 8, 9460, 386, 65, "Les chevaliers de Mordred tiennent le guet au-dessus de Douvres. Abats-en huit.",
                    "Encore %d chevalier%s.", "Lancelot en porte de pareils, de l'autre côté de la mer. Prends ces gantelets.", "Le guet de Mordred", 220, -4960, 48),
                new QueteD("Le Chevalier aux armes noires", "Le Chevalier aux armes noires abattu", 10, 37, 0, 1, 13950, 389, 67, "Le Chevalier aux armes noires a frappé Gauvain sur sa vieille blessure. Abats-le.",
                    "Le Chevalier aux armes noires tient toujours le guet.", "Gauvain est mort à midi. Porte son anneau.", "Le guet de Mordred", 216, -4958, 30),
                new QueteD("La lettre de Gauvain", "Lettre de Gauvain", -1, 0, 371, 1, 10740, -1, 70, "Gauvain a écrit à Lancelot avant de mourir. Les loups des falaises ont emporté le messager. Retrouve la lettre.",
                    "La lettre est encore sur les falaises.", "L'écriture tremble à la fin, mais elle ne s'arrête pas. Gauvain m'a laissé ceci pour qui défendrait le roi.", "Les falaises blanches", 420, -5080, 48)
            }, RVB(0.6f, 0.6f, 0.62f), RVB(0.2f, 0.3f, 0.5f), RVB(0.4f, 0.28f, 0.18f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.35f, 0.24f, 0.14f), 2, 0.1f, 1),
            // 51
            new DefDonneur("Le roi Arthur", "le roi Arthur", "Roi de Logres", "arthur7", "au camp du roi",
                "Reste près de moi, mais reviens au niveau %d.", "C'est fini, archer. Que quelqu'un se souvienne de nous.", 3, new[] {
                new QueteD("L'ost de Barham", "Hommes d'armes abattus", 3, 0, 0, 8, 10220, 410, 68, "Mordred a levé son ost à Barham. Abats huit de ses hommes d'armes.",
                    "Encore %d homme%s d'armes.", "Prends ces brassards de la lande de Kent.", "Le champ de Barham", -120, -5130, 58),
                new QueteD("Le sceau de la régence", "Sceau de la régence", -1, 0, 374, 1, 10480, 398, 69, "Je lui avais confié mon sceau pour gouverner en mon nom. Rapporte-le-moi.",
                    "Le sceau est toujours au champ de Barham.", "Mon sceau… Prends mon heaume de Badon. Je n'en aurai plus besoin.", "Le champ de Barham", -120, -5130, 58),
                new QueteD("Melehan", "Melehan abattu", 10, 39, 0, 1, 15040, 399, 70, "Melehan, le fils de Mordred, commande l'ost. Abats-le.",
                    "Melehan commande toujours l'ost de Barham.", "C'est fini. Prends ce fermail, et souviens-toi de nous.", "Le champ de Barham", -130, -5150, 30)
            }, RVB(0.55f, 0.08f, 0.07f), RVB(0.5f, 0.06f, 0.06f), RVB(0.62f, 0.6f, 0.58f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.3f, 0.45f, 0.7f), 3, 0.12f, 4),
            // 52
            new DefDonneur("Blaise l'ermite", "Blaise", "Ermite, scribe de Merlin", "blaise2", "au carrefour de la Gaste",
                "Patience, comme Merlin. Reviens au niveau %d.", "Merlin m'attend ailleurs.", 3, new[] {
                new QueteD("Le livre déchiré", "Pages du livre", -1, 0, 421, 5, 1340, 424, 18, "Les éclaireurs de Morgane ont déchiré mon livre. Rapporte-m'en cinq pages.",
                    "Encore %d page%s.", "Mes pages ! L'encre a coulé, mais on lit encore. Prends ce mantelet.", "La tourbière aux corbeaux", -470, -1100, 45),
                new QueteD("Le deuxième feuillet", "Deuxième feuillet", -1, 0, 415, 1, 1540, 107, 20, "Le deuxième feuillet de Merlin est enterré avec le roi Rion, qui ne dort pas. Reprends-le-lui.",
                    "Le feuillet est toujours chez le roi Rion.", "« Cherche la pomme d'or. » Merlin parle d'Avalon. Prends ces brassards d'ermite.", "Le cimetière des rois oubliés", -564, -932, 40),
                new QueteD("Vers Avalon", "Aller voir Blaise", -2, 0, 0, 1, 700, 86, 22, "Je pars pour les marais d'Avalon. Rejoins-moi au pied du Tor.",
                    "Blaise t'attend au pied du Tor.", "Tu as passé le bac ! Les marais gardent le troisième feuillet.", "Blaise l'ermite, au pied du Tor", 36, -1650, 4, 54)
            }, RVB(0.36f, 0.3f, 0.22f), RVB(0.3f, 0.26f, 0.2f), RVB(0.88f, 0.88f, 0.86f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.45f, 0.5f, 0.52f), 2, 0.18f, 2),
            // 53
            new DefDonneur("Blaise l'ermite", "Blaise", "Ermite, scribe de Merlin", "blaise3", "au pied du Tor",
                "Patience, comme Merlin. Reviens au niveau %d.", "Merlin m'attend ailleurs.", 3, new[] {
                new QueteD("Les lanternes des noyés", "Lanternes de saule", -1, 0, 135, 5, 1870, 430, 23, "La lueur des lanternes des noyés montre les chemins cachés. Rapporte-m'en cinq.",
                    "Encore %d lanterne%s.", "Elles montrent le chemin du feuillet. Brun le pêcheur a tressé cette ceinture pour toi.", "Les ruines noyées", -70, -1540, 44),
                new QueteD("Le troisième feuillet", "Troisième feuillet", -1, 0, 416, 1, 2350, 425, 27, "Un chevalier de Morgane a cousu le troisième feuillet dans sa doublure. Ils gardent les jardins : trouve-le.",
                    "Le feuillet est chez les chevaliers de Morgane.", "« L'épée sur le pont, la reine dans la tour. » Gorre… Prends cet anneau : Merlin l'avait fait pour Viviane.", "Les jardins de Morgane", -470, -1790, 56),
                new QueteD("Vers Gorre", "Aller voir Blaise", -2, 0, 0, 1, 1150, 86, 31, "Le quatrième feuillet est au royaume de Gorre. Je pars pour le château du roi Bademagu : rejoins-moi.",
                    "Blaise t'attend au château de Gorre.", "Gorre est un pays triste, mais le feuillet est tout près.", "Blaise l'ermite, au château de Gorre", 54, -2636, 4, 55)
            }, RVB(0.36f, 0.3f, 0.22f), RVB(0.3f, 0.26f, 0.2f), RVB(0.88f, 0.88f, 0.86f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.45f, 0.5f, 0.52f), 2, 0.18f, 2),
            // 54
            new DefDonneur("Blaise l'ermite", "Blaise", "Ermite, scribe de Merlin", "blaise4", "au château de Gorre",
                "Patience, comme Merlin. Reviens au niveau %d.", "Merlin m'attend ailleurs.", 3, new[] {
                new QueteD("Les noms de plomb", "Lames de plomb", -1, 0, 185, 4, 3310, 431, 34, "Les morts de l'Avenir portent des lames de plomb gravées de noms de vivants. Rapporte-m'en quatre.",
                    "Encore %d lame%s.", "Aucun de ces noms ne mourra, maintenant. Prends ce capuchon.", "Le cimetière de l'Avenir", 90, -2385, 40),
                new QueteD("Le quatrième feuillet", "Quatrième feuillet", -1, 0, 417, 1, 3930, 426, 38, "Le Gardien de l'Épée garde le quatrième feuillet roulé dans sa poitrine de pierre. Brise-le.",
                    "Le Gardien de l'Épée a toujours le feuillet.", "« Les reines dorment sous le pommier. » Norgales, donc. Prends ces cuissards à l'étoile.", "Le Pont de l'Épée", -397, -2466, 40),
                new QueteD("Vers Caerleon", "Aller voir Blaise", -2, 0, 0, 1, 1770, 86, 41, "Je pars pour Caerleon, en Norgales. Retrouve-moi au château.",
                    "Blaise t'attend à Caerleon.", "Caerleon ! Le roi y tenait sa cour. Le cinquième feuillet n'est pas loin.", "Blaise l'ermite, à Caerleon", 308, -3067, 4, 56)
            }, RVB(0.36f, 0.3f, 0.22f), RVB(0.3f, 0.26f, 0.2f), RVB(0.88f, 0.88f, 0.86f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.45f, 0.5f, 0.52f), 2, 0.18f, 2),
            // 55
            new DefDonneur("Blaise l'ermite", "Blaise", "Ermite, scribe de Merlin", "blaise5", "à Caerleon",
                "Patience, comme Merlin. Reviens au niveau %d.", "Merlin m'attend ailleurs.", 3, new[] {
                new QueteD("Le bâton de coudrier", "Bâton de coudrier", -1, 0, 422, 1, 5710, 432, 48, "Carados le géant a volé mon bâton de coudrier, que Merlin a taillé à sept ans. Il est à la Douloureuse Garde.",
                    "Carados a toujours mon bâton.", "Mon bâton ! Tout tordu, comme au premier jour. Prends ces brassards du même bois.", "La Douloureuse Garde", 110, -3478, 40),
                new QueteD("Le cinquième feuillet", "Cinquième feuillet", -1, 0, 418, 1, 5900, 427, 49, "Quatre reines ont tenu le cinquième feuillet, puis l'ont laissé aux geôliers du château Chariot. Rapporte-le.",
                    "Le feuillet est chez les geôliers de Chariot.", "« Le Graal passera par la Terre Gaste. » Prends ce torque des quatre reines.", "Le château Chariot", -300, -3540, 55),
                new QueteD("Vers Corbenic", "Aller voir Blaise", -2, 0, 0, 1, 2520, 86, 51, "Je pars pour Corbenic, le château du Roi Pêcheur. Rejoins-moi là-bas.",
                    "Blaise t'attend à Corbenic.", "Corbenic… Merlin y est venu, il y a bien longtemps.", "Blaise l'ermite, à Corbenic", 193, -4249, 4, 57)
            }, RVB(0.36f, 0.3f, 0.22f), RVB(0.3f, 0.26f, 0.2f), RVB(0.88f, 0.88f, 0.86f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.45f, 0.5f, 0.52f), 2, 0.18f, 2),
            // 56
            new DefDonneur("Blaise l'ermite", "Blaise", "Ermite, scribe de Merlin", "blaise6", "à Corbenic",
                "Patience, comme Merlin. Reviens au niveau %d.", "Merlin m'attend ailleurs.", 2, new[] {
                new QueteD("Le sixième feuillet", "Sixième feuillet", -1, 0, 419, 1, 7580, 428, 57, "L'Abbé noir de la Chapelle Périlleuse lit le sixième feuillet chaque nuit, à genoux. Reprends-le-lui.",
                    "L'Abbé noir a toujours le feuillet.", "« Douvres. La fin. » Merlin savait tout, depuis le début. Prends ces bottes.", "La Chapelle Périlleuse", 36, -4090, 40),
                new QueteD("Vers Douvres", "Aller voir Blaise", -2, 0, 0, 1, 3400, 86, 61, "Le dernier feuillet est à Douvres, où tout finira. J'y vais : rejoins-moi.",
                    "Blaise t'attend à Douvres.", "Douvres. La mer est grise, et le roi est là. Il nous reste un feuillet.", "Blaise l'ermite, à Douvres", 396, -4842, 4, 58)
            }, RVB(0.36f, 0.3f, 0.22f), RVB(0.3f, 0.26f, 0.2f), RVB(0.88f, 0.88f, 0.86f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.45f, 0.5f, 0.52f), 2, 0.18f, 2),
            // 57
            new DefDonneur("Blaise l'ermite", "Blaise", "Ermite, scribe de Merlin", "blaise7", "à Douvres",
                "Patience, comme Merlin. Reviens au niveau %d.", "Le livre est écrit. Lis-le.", 3, new[] {
                new QueteD("Les écus brisés", "Écus brisés", -1, 0, 370, 4, 9210, 433, 64, "Sur la grève, les noyés portent les écus des chevaliers tombés. Rapporte-m'en quatre : j'écrirai leurs noms.",
                    "Encore %d écu%s.", "J'ai écrit leurs noms. On a forgé ce haubert avec leurs épées brisées.", "La grève du débarquement", 470, -4600, 48),
                new QueteD("Les chandelles", "Chandelles de cire", -1, 0, 423, 5, 9960, 86, 67, "Pour écrire la fin, il me faut de la lumière. Les sergents du siège ont pillé les églises : rapporte-moi cinq chandelles.",
                    "Encore %d chandelle%s.", "Elles sentent le miel. J'écrirai cette nuit.", "La Tour Blanche", 40, -5010, 58),
                new QueteD("Le septième feuillet", "Septième feuillet", -1, 0, 420, 1, 10740, 434, 70, "Melehan, le fils de Mordred, a pris le dernier feuillet. Reprends-le, et le livre sera fini.",
                    "Melehan a toujours le feuillet.", "Le dernier feuillet. J'ai tout écrit. Le livre est à toi.", "Le champ de Barham", -130, -5150, 40)
            }, RVB(0.36f, 0.3f, 0.22f), RVB(0.3f, 0.26f, 0.2f), RVB(0.88f, 0.88f, 0.86f),
                RVB(0.82f, 0.64f, 0.5f), RVB(0.45f, 0.5f, 0.52f), 2, 0.18f, 2)
        };
    }
}
