/*
 * Draws and runs a two-page character sheet every frame: a left page with twelve equipment slots,
 * a portrait area that can be turned, and stats, and a right page with a 24-slot bag. mise_en_page
 * rebuilds every rectangle from the screen size before any drawing, hit test or slot lookup, so
 * the layout fields are only valid after it runs. fiche_dessiner turns clicks into pending actions
 * (remove, equip, throw, sell, drag). It applies them only after every slot has been drawn, then
 * draws either the dragged picto or the item tooltip through ui_bulle_objet. Static fields carry
 * state from one frame to the next: the open flags, the drag source and start point, the portrait
 * angle, and which item the tooltip describes. fiche_basculer is the one toggle used by the keys,
 * the close button and fiche_ouvrir_sac.
 */
using System;

// Feuille de personnage (touches C ou I), fusionnée avec l'inventaire.
//
// Une double page : à gauche les pièces, avec une figurine de l'archer que l'on peut faire
// tourner en maintenant le clic et glisser ; à droite l'inventaire, que le marchand ouvre
// aussi seul.
public static class C_fiche
{
    /// <summary>
    /// Slot size and row step in units of a 1080-pixel-high screen, scaled by E through CASE and
    /// PAS. The 12-unit difference is the gap between equipment rows.
    /// </summary>
    private const float CASE_BASE = 64f;
    private const float PAS_BASE = 76f;
    /// <summary>
    /// The bag grid puts 6 slots on each row, so 24 slots make the 4 rows assumed by sh, by the
    /// hint position y2 and by test_case_fiche.
    /// </summary>
    private const int NB_CASES_SAC = 24;

    private const int TOUCHE_ECHAP = 1;
    private const int TOUCHE_MAJ = 42;
    private const int BOUTON_GAUCHE = 0;
    private const int SON_CLIC = 8;
    private const int SON_EQUIPER = 15;

    /// <summary>
    /// Type codes compared with def.type in bulle_tracer. The divers, material, herb and ore types
    /// get help text that offers only Maj+click, and potions get the drink text.
    /// </summary>
    private const int TYPE_DIVERS = 10;
    private const int TYPE_MATERIAU = 11;
    private const int TYPE_POTION = 13;
    private const int TYPE_HERBE = 24;
    private const int TYPE_MINERAI = 25;

    /// <summary>
    /// Public so other code can read it. fiche_sous_souris and fiche_dessiner do nothing while it
    /// is false.
    /// </summary>
    public static bool fiche_ouverte;
    /// <summary>
    /// True when the sheet was opened through fiche_ouvrir_sac: only the right page is drawn and
    /// hit-tested. Every fiche_basculer clears it.
    /// </summary>
    private static bool sac_seul;
    /// <summary>
    /// Added to the archer's heading in fiche_portrait. fiche_basculer resets it to 0, and the
    /// portrait drag changes it.
    /// </summary>
    private static float angle_portrait;
    /// <summary>
    /// gx0/gy0 hold the pointer position where a bag slot was pressed. glisse_actif turns true once
    /// the pointer has moved far enough from it.
    /// </summary>
    private static int gx0;
    private static int gy0;
    private static bool glisse_actif;
    /// <summary>
    /// Scale factor equal to screen height / 1080. For example, a 1440-pixel-high screen gives E =
    /// 1.333, so every size measured in 1080 units grows by a third.
    /// </summary>
    private static float E;
    /// <summary>
    /// tourne and souris_prec hold the portrait-rotation drag: whether it is active and the pointer
    /// x of the previous frame.
    /// </summary>
    private static bool tourne;
    private static int souris_prec;
    /// <summary>
    /// fx, fy, fl, fh are the left page rectangle and sx, sy, sl, sh the right page rectangle, all
    /// written by mise_en_page.
    /// </summary>
    private static float fx;
    private static float fy;
    private static float fl;
    private static float fh;
    private static float sx;
    private static float sy;
    private static float sl;
    private static float sh;
    /// <summary>
    /// True when the hovered item sits in an equipment slot. This selects the "retirer" help and
    /// stops the merchant sale text from replacing the help.
    /// </summary>
    private static bool bulle_porte;

    /// <summary>
    /// Seed for hasard. J.hasard_u32 takes it by ref, so every call moves it forward.
    /// </summary>
    private static uint graine_globale = 12345u;
    /// <summary>
    /// -1 means no bag slot is pressed. Otherwise it holds the bag index pressed with the left
    /// button, kept until release.
    /// </summary>
    private static int glisse_src = -1;
    /// <summary>
    /// Portrait rectangle between the two columns of equipment slots. mise_en_page replaces it on
    /// every call.
    /// </summary>
    private static Zone vitrine = new Zone();
    /// <summary>
    /// The three keys that toggle the sheet. fiche_basculer clears their press state through these
    /// indices.
    /// </summary>
    private static readonly int[] fiche_basculer_t = new int[] { J.TJ(9), J.TJ(10), TOUCHE_ECHAP };
    private static Coul4 FOND_CASE = J.C4(0.05f, 0.06f, 0.05f, 0.92f);
    /// <summary>
    /// bulle_id 0 means no tooltip this frame. fiche_dessiner resets it at the start of each frame
    /// and case_objet sets it again on hover.
    /// </summary>
    private static int bulle_id = 0;
    private static int bulle_emp = -1;
    private static int bulle_qte = 1;
    /// <summary>
    /// Reused buffers for truncated text: up to 8 stat lines, and 5 comparison lines (a title plus
    /// at most three differences or one "Aucun changement").
    /// </summary>
    private static string[] bulle_tracer_tamp = J.chaines(8);
    private static string[] bulle_tracer_cmp_t = J.chaines(5);

    /// <summary>
    /// Keeps the low 24 bits and divides by 2^24, which gives a value in [0, 1). The largest value,
    /// 0xFFFFFF, gives 16777215/16777216, just under 1.
    /// </summary>
    private static float hasard()
    {
        return (J.hasard_u32(ref graine_globale) & 0xffffffu) / 16777216f;
    }

    /// <summary>
    /// Linear map of hasard onto [a, b). With a = 2 and b = 5, a draw of 0.5 gives 3.5, and b
    /// itself is never reached.
    /// </summary>
    private static float hasard_entre(float a, float b)
    {
        return a + (b - a) * hasard();
    }

    /// <summary>
    /// The slot size in pixels for the current E. At E = 1 it is 64.
    /// </summary>
    private static float CASE
    {
        get { return CASE_BASE * E; }
    }

    /// <summary>
    /// The distance from one equipment row to the next. At E = 1 it is 76, which leaves a 12-pixel
    /// gap under a 64-pixel slot.
    /// </summary>
    private static float PAS
    {
        get { return PAS_BASE * E; }
    }

    // --- Mise en page (recalculée à chaque image, comme l'inventaire) ------------

    private static void mise_en_page()
    {
        // Everything below depends on E, so it is computed first. The left page is 700 × 730 units
        // and sits 120 units from the left edge.
        E = J.plat.hauteur / 1080f;
        fl = 700f * E;
        fh = 730f * E;
        fx = 20f * E + 100f * E;
        // Centres the left page vertically. At 1080 pixels high, fh is 730, so fy is 175.
        fy = (J.plat.hauteur - fh) / 2f;
        // La colonne des pièces commence sous l'en-tête de la page
        vitrine = new Zone(fx + 22f * E + CASE + 18f * E, fy + 92f * E, fl - 2f * (22f * E + CASE + 18f * E), 6f * PAS - (PAS - CASE));
        // The bag page width is 6 columns of CASE + 8 minus the last gap, plus 22 units of margin
        // on each side: 6·72 − 8 + 44 = 468 at E = 1. The height is an 80-unit header, 4 rows of
        // 72 and an 80-unit footer for the hints, which is 448.
        sl = 6f * (CASE + 8f * E) - 8f * E + 44f * E;
        sh = 80f * E + 4f * (CASE + 8f * E) + 80f * E;
        // The right page is anchored 262 units from the right edge of the screen. On a
        // 1920-pixel-wide screen at E = 1, sx = 1920 − 262 − 468 = 1190.
        sx = J.plat.largeur - 262f * E - sl;
        // Sharing fy keeps the tops of both pages level.
        sy = fy;
    }

    // Vrai quand le pointeur se trouve sur l'une des deux pages : la fiche et l'inventaire ne
    // forment plus qu'une seule feuille.
    public static bool fiche_sous_souris()
    {
        if (!fiche_ouverte) return false;
        // It calls mise_en_page itself, so it gives correct answers even when it runs before
        // fiche_dessiner in the same frame.
        mise_en_page();
        float x = J.plat.souris_x;
        float y = J.plat.souris_y;
        // Le sac seul ne couvre que la page de droite : la scène reste cliquable autour.
        return (!sac_seul && x >= fx && x < fx + fl && y >= fy && y < fy + fh) || (x >= sx && x < sx + sl && y >= sy && y < sy + sh);
    }

    /// <summary>
    /// Opening acts only on a closed sheet. fiche_basculer has to run first because it clears
    /// sac_seul. Closing acts only while the sheet is in bag-only mode, so a full sheet the player
    /// opened stays open.
    /// </summary>
    public static void fiche_ouvrir_sac(bool ouvrir)
    {
        if (ouvrir)
        {
            if (!fiche_ouverte)
            {
                fiche_basculer();
                sac_seul = true;
            }
        }
        else if (fiche_ouverte && sac_seul)
        {
            fiche_basculer();
        }
    }

    public static void fiche_basculer()
    {
        // Every opening or closing clears sac_seul. fiche_ouvrir_sac sets it again afterwards.
        fiche_ouverte = !fiche_ouverte;
        sac_seul = false;
        // On consomme la bascule pour ne pas rouvrir la feuille à l'image suivante.
        for (int i = 0; i < 3; i++)
        {
            // For each toggle key, this clears frappe and copies touche into touche_avant. The
            // same key state then cannot toggle the sheet again in the next frame.
            J.plat.frappe[fiche_basculer_t[i]] = false;
            J.plat.touche_avant[fiche_basculer_t[i]] = J.plat.touche[fiche_basculer_t[i]];
        }
        // The argument is true only when the sheet is closing and neither the loot window nor the
        // merchant is open.
        J.plat_capturer_souris(!fiche_ouverte && !C_butin.butin_ouvert() && !C_marchand.marchand_ouvert());
        C_hud.hud_invite(false, "");
        // Chaque ouverture de la feuille repart de face
        tourne = false;
        angle_portrait = 0f;
    }

    // --- Figurine --------------------------------------------------------------

    public static void fiche_portrait()
    {
        // In bag-only mode there is no left page, so no portrait is rendered.
        if (sac_seul) return;
        mise_en_page();
        float fov = 30f;
        // fov · J.PI / 360 is half of the 30-degree field of view. Dividing the framed height by
        // twice its tangent gives the camera distance: 2.08 / (2 · 0.268) ≈ 3.88.
        float moit = (float)Math.Tan(fov * J.PI / 360f);
        // A female appearance shrinks the framed height: 2.08 × 0.96 = 1.9968, which brings the
        // camera slightly closer.
        float echelle_femme = C_archer.apparence.femme != 0 ? 0.96f : 1f;
        float elvg = 2.08f * echelle_femme;
        float dist = elvg / (2f * moit);
        // La caméra tourne autour de l'archer selon l'angle choisi à la souris.
        float cap = J.archer.cap + angle_portrait;
        // The aim point is just under mid-height of the framed figure, elvg/2 − 0.04 above the
        // archer's position.
        v3 hc = J.add3(J.archer.pos, J.V3(0f, elvg / 2f - 0.04f, 0f));
        // The eye sits at distance dist from the aim point along (sin cap, 0, cos cap), raised by
        // 0.12, so it looks slightly down at the figure.
        v3 pos_yeux = J.add3(J.add3(hc, J.mul3(J.V3(J.sinf_(cap), 0f, J.cosf_(cap)), dist)), J.V3(0f, 0.12f, 0f));
        C_archer.archer_dessiner_modele();
        // The render size is vitrine's width and height truncated to integers. fiche_dessiner
        // shows the result with J.ui_portrait in the same rectangle.
        J.rendu_portrait(pos_yeux, hc, fov, (int)vitrine.l, (int)vitrine.h);
    }

    // --- Page 2 (inventaire) ------------------------------------------------------

    private static bool survol(Zone z)
    {
        // The ranges are half-open, so two zones that touch never both report the pointer.
        return J.plat.souris_x >= z.x && J.plat.souris_x < z.x + z.l && J.plat.souris_y >= z.y && J.plat.souris_y < z.y + z.h;
    }

    // Une case d'objet (page 1 ou page 2)
    private static void case_objet(Zone z, int id, int type_vide, bool porte)
    {
        DefObjet def = C_objets.objet(id);
        bool survole = survol(z);
        // An empty slot gets a faint gold border. An item gets the colour of its rarity.
        Coul4 bord = def != null ? C_objets.couleur_rarete(def.rarete) : J.C4(0.83f, 0.68f, 0.24f, 0.45f);
        if (def != null)
        {
            // Rarity colours are dimmed by 15% so the bright hover border that replaces them
            // stands out.
            bord.r = bord.r * 0.85f;
            bord.g = bord.g * 0.85f;
            bord.b = bord.b * 0.85f;
        }
        if (survole) bord = J.C4(1f, 0.92f, 0.6f, 1f);
        // The border is 2·E thick but never thinner than 1 pixel on small screens.
        J.ui_cadre(z.x, z.y, z.l, z.h, FOND_CASE, bord, J.maxf(1f, 2f * E));
        float marge = 6f * E;
        // Un picto vectoriel par objet
        if (def != null)
        {
            C_objets.dessiner_picto(C_objets.picto_objet(def), z.x + marge, z.y + marge, z.l - 2f * marge, def.coul, def.accent, 1f);
        }
        else if (type_vide >= 0)
        {
            // Trace muette de l'emplacement libre : on voit où ranger ce qu'on vient d'acheter
            C_objets.dessiner_picto(type_vide, z.x + marge, z.y + marge, z.l - 2f * marge, J.RVB(0.55f, 0.55f, 0.5f), J.RVB(0.5f, 0.5f, 0.5f), 0.18f);
        }
        // La bulle n'apparaît pas sous la case : `ui_bulle_objet` la place à côté du curseur.
        if (survole && def != null)
        {
            // The last hovered item wins. bulle_qte is reset to 1 here, and the bag loop then
            // replaces it with the stack size.
            bulle_id = id;
            bulle_porte = porte;
            bulle_qte = 1;
        }
    }

    // --- Bulle (nom, état, caractéristiques) ---------------------------------------
    // La même description sert aux pièces portées et au sac. Si l'objet n'est pas porté et
    // qu'il peut l'être, un panneau affiche les changements de caractéristiques que
    // produirait l'échange.

    private static float bulle_tracer(int id, int qte, bool porte, string aide_imposee, bool equipe, float x, float y, bool tracer)
    {
        // With tracer false this only returns the height. ui_bulle_objet needs that height before
        // it can place tooltips, then calls again with tracer true to draw at the same height.
        DefObjet def = C_objets.objet(id);
        if (def == null) return 0f;
        // Le texte se replie sur plusieurs lignes : rien n'est coupé à l'affichage.
        float largeur = 300f * E;
        float pad = 14f * E;
        float interieur = largeur - 2f * pad;
        // These arrays hold 8 entries, but at most five lines are added: armour, endurance,
        // damage, agility and class.
        string[] nl = new string[8];
        Coul4[] col = new Coul4[8];
        int n = 0;
        Coul4 coul_bonus = J.C4(0.12f, 1f, 0.1f, 1f);
        Coul4 coul_base = J.C4(0.95f, 0.95f, 0.95f, 1f);
        if (def.armure != 0)
        {
            nl[n] = J.fmt("%d Armure", new object[] { def.armure });
            col[n] = coul_base;
            n = n + 1;
        }
        if (def.endurance != 0)
        {
            nl[n] = J.fmt("+%d Endurance", new object[] { def.endurance });
            col[n] = coul_bonus;
            n = n + 1;
        }
        if (def.degats != 0)
        {
            nl[n] = J.fmt("+%d %% de dégâts", new object[] { def.degats });
            col[n] = coul_base;
            n = n + 1;
        }
        if (def.agilite != 0)
        {
            nl[n] = J.fmt("+%d Agilité", new object[] { def.agilite });
            col[n] = coul_bonus;
            n = n + 1;
        }
        // Une classe exigée autre que celle de l'archer s'affiche en rouge.
        if (def.classe != 0)
        {
            // def.classe is 1-based, with 0 meaning no class. That is why nom_classe receives
            // classe − 1 and the match compares it with J.archer.classe + 1.
            nl[n] = J.fmt("Classe : %s", new object[] { C_archer.nom_classe(def.classe - 1) });
            col[n] = def.classe == J.archer.classe + 1 ? J.PARCHEMIN_PALE : J.C4(1f, 0.3f, 0.25f, 1f);
            n = n + 1;
        }
        // L'aide dit ce que le clic va faire.
        string aide;
        // The first match wins: text imposed by the caller (merchant sale), then worn, potion,
        // meal, non-equippable goods, and finally equippable items.
        if (aide_imposee != null)
        {
            aide = aide_imposee;
        }
        else if (porte)
        {
            aide = "Clic : retirer";
        }
        else if (def.type == TYPE_POTION)
        {
            aide = "Clic : boire  ·  Maj + clic : jeter";
        }
        else if (C_objets.repas_de(id) != null)
        {
            // A meal with a non-zero mana value is described as a drink, like a potion.
            if (C_objets.repas_de(id).mana != 0)
            {
                aide = "Clic : boire  ·  Maj + clic : jeter";
            }
            else
            {
                aide = "Clic : manger  ·  Maj + clic : jeter";
            }
        }
        else if (def.type == TYPE_DIVERS || def.type == TYPE_MATERIAU || def.type == TYPE_HERBE || def.type == TYPE_MINERAI)
        {
            aide = "Maj + clic : jeter";
        }
        else
        {
            aide = "Clic : équiper  ·  Maj + clic : jeter";
        }
        // On dimensionne d'abord la bulle : la hauteur dépend du nombre de lignes
        for (int ii = 0; ii < n; ii++)
        {
            // Each stat line is cut to 64 characters before the height is counted.
            bulle_tracer_tamp[ii] = J.tronquer(nl[ii], 64);
            nl[ii] = bulle_tracer_tamp[ii];
        }
        // The base height is the top pad, the name line (20 × 1.3), the type line (15 × 1.4) and n
        // stat lines of 16 × 1.4. At E = 1 with two stats: 14 + 26 + 21 + 44.8 = 105.8.
        float hauteur = pad + 20f * E * 1.3f + 15f * E * 1.4f + n * 16 * E * 1.4f;
        if (def.desc != null)
        {
            hauteur = hauteur + J.ui_mesure_paragraphe(interieur, J.fmt("« %s »", new object[] { def.desc }), 15f * E, 0, 1.3f) + 6f * E;
        }
        int prix = C_objets.prix_vente(id);
        // The price line is counted only when prix_vente returns a non-zero value. The draw pass
        // tests the same value.
        if (prix != 0) hauteur = hauteur + 15f * E * 1.4f;
        // Panneau de comparaison, face à l'objet le plus faible de l'emplacement
        string[] cmp = new string[5];
        Coul4[] cmp_col = new Coul4[5];
        int nb_cmp = 0;
        // The comparison appears only for an equippable item that is neither worn nor the equipped
        // copy being shown next to it.
        if (!porte && !equipe && C_objets.objet_equipable(id))
        {
            int emp_min = -1;
            // score_min starts at 2^30. An empty slot scores −1, so an empty slot of the right
            // type always wins over an occupied one. An occupied slot scores armure + 3·(endurance
            // + agilite): 10 armour, 2 endurance and 1 agility give 19. Because the test is
            // strict, a tie keeps the first slot.
            int score_min = 1073741824;
            for (int em2 = 0; em2 < 12; em2++)
            {
                if (C_objets.emplacement_type(em2) == def.type)
                {
                    DefObjet objr = C_objets.objet(C_objets.equipement[em2]);
                    int score = objr != null ? objr.armure + 3 * (objr.endurance + objr.agilite) : -1;
                    if (score < score_min)
                    {
                        score_min = score;
                        emp_min = em2;
                    }
                }
            }
            // emp_min stays −1 when no slot accepts this type. obj_equipe is then null and the
            // item is compared with nothing, as with a free slot.
            DefObjet obj_equipe = emp_min >= 0 ? C_objets.objet(C_objets.equipement[emp_min]) : null;
            // Differences are new minus current, per stat. Damage is not part of the comparison.
            int a2 = def.armure - (obj_equipe != null ? obj_equipe.armure : 0);
            int e2 = def.endurance - (obj_equipe != null ? obj_equipe.endurance : 0);
            int g2 = def.agilite - (obj_equipe != null ? obj_equipe.agilite : 0);
            string titre_cmp = obj_equipe != null ? J.fmt("Comparé à : %s", new object[] { obj_equipe.nom }) : "Emplacement libre : tout est gain";
            bulle_tracer_cmp_t[0] = J.tronquer(titre_cmp, 96);
            cmp[nb_cmp] = bulle_tracer_cmp_t[0];
            cmp_col[nb_cmp] = J.PARCHEMIN_PALE;
            nb_cmp = nb_cmp + 1;
            int[] vals = new int[] { a2, e2, g2 };
            string[] noms = new string[] { "Armure", "Endurance", "Agilité" };
            for (int j = 0; j < 3; j++)
            {
                if (vals[j] != 0)
                {
                    // The sign and the absolute value are formatted separately. A difference of −4
                    // armour prints "−4 Armure" in red, and +2 agility prints "+2 Agilité" in
                    // green.
                    bulle_tracer_cmp_t[nb_cmp] = J.tronquer(J.fmt("%s%d %s", new object[] { vals[j] > 0 ? "+" : "−", vals[j] > 0 ? vals[j] : -vals[j], noms[j] }), 96);
                    cmp[nb_cmp] = bulle_tracer_cmp_t[nb_cmp];
                    cmp_col[nb_cmp] = vals[j] > 0 ? J.C4(0.2f, 1f, 0.2f, 1f) : J.C4(1f, 0.3f, 0.25f, 1f);
                    nb_cmp = nb_cmp + 1;
                }
            }
            // nb_cmp == 1 means only the title was added. Against an occupied slot, "Aucun
            // changement" is appended. Against a free slot with all-zero stats, the title stays
            // alone.
            if (nb_cmp == 1 && obj_equipe != null)
            {
                bulle_tracer_cmp_t[1] = J.tronquer("Aucun changement", 96);
                cmp[1] = bulle_tracer_cmp_t[1];
                cmp_col[nb_cmp] = J.PARCHEMIN_PALE;
                nb_cmp = nb_cmp + 1;
            }
            // 8 units are reserved for the separator rule and its spacing, plus 15 × 1.4 for each
            // comparison line.
            hauteur = hauteur + 8f * E + nb_cmp * 15 * E * 1.4f;
        }
        // Variante déjà équipée : un simple repère remplace la ligne d'aide.
        if (equipe)
        {
            // The equipped variant reserves a header line instead of the help line. The two
            // branches differ in line factor and spacing.
            hauteur = hauteur + 14f * E * 1.5f + 4f * E;
        }
        else
        {
            hauteur = hauteur + 14f * E * 1.6f + 6f * E;
        }
        // Marge basse identique à la haute : la dernière ligne respire comme les autres.
        hauteur = hauteur + pad;
        // Seul un second passage dessine la bulle ; le premier ne sert qu'à mesurer.
        if (!tracer) return hauteur;
        J.ui_cadre(x, y, largeur, hauteur, J.C4(0.04f, 0.05f, 0.08f, 0.96f), equipe ? J.C4(0.75f, 0.68f, 0.45f, 0.8f) : J.C4(0.6f, 0.6f, 0.65f, 0.8f), J.maxf(1f, E));
        float y_ligne = y + pad;
        if (equipe)
        {
            J.ui_texte(x + pad, y_ligne, "Actuellement équipé", 14f * E, J.C4(0.6f, 0.6f, 0.6f, 1f), 0);
            y_ligne = y_ligne + 14f * E * 1.5f;
        }
        // The name takes its rarity colour and may wrap within the inner width. The next line
        // starts below its measured height.
        J.ui_paragraphe(x + pad, y_ligne, interieur, def.nom, 20f * E, C_objets.couleur_rarete(def.rarete), 1, 1.3f);
        y_ligne = y_ligne + J.ui_mesure_paragraphe(interieur, def.nom, 20f * E, 1, 1.3f);
        J.ui_texte(x + pad, y_ligne, C_objets.nom_type(def.type), 15f * E, J.PARCHEMIN_PALE, 0);
        // "Porté" is right-aligned on the type line, only for a worn item shown as the main
        // tooltip.
        if (porte && !equipe)
        {
            string et = "Porté";
            J.ui_texte(x + largeur - pad - J.ui_mesure(et, 15f * E, 0), y_ligne, et, 15f * E, J.PARCHEMIN_PALE, 0);
        }
        y_ligne = y_ligne + 15f * E * 1.4f;
        for (int i = 0; i < n; i++)
        {
            J.ui_texte(x + pad, y_ligne, nl[i], 16f * E, col[i], 0);
            y_ligne = y_ligne + 16f * E * 1.4f;
        }
        if (def.desc != null)
        {
            // The quoted description gets 3 units of space above and below. The wrapped height
            // returned by ui_paragraphe moves y_ligne down.
            y_ligne = y_ligne + 3f * E;
            y_ligne = y_ligne + J.ui_paragraphe(x + pad, y_ligne, interieur, J.fmt("« %s »", new object[] { def.desc }), 15f * E, J.C4(1f, 0.82f, 0.35f, 1f), 0, 1.3f) + 3f * E;
        }
        if (nb_cmp != 0)
        {
            y_ligne = y_ligne + 4f * E;
            J.ui_rect(x + pad, y_ligne, interieur, J.maxf(1f, E), J.C4(0.6f, 0.6f, 0.65f, 0.4f));
            y_ligne = y_ligne + 4f * E;
            for (int i = 0; i < nb_cmp; i++)
            {
                J.ui_texte(x + pad, y_ligne, cmp[i], 15f * E, cmp_col[i], 0);
                y_ligne = y_ligne + 15f * E * 1.4f;
            }
        }
        if (prix != 0)
        {
            // With a stack, the unit price, count and total are shown: prix 3 and qte 5 give "3
            // deniers (×5 : 15)". A single item uses the singular "denier" when the price is 1.
            J.ui_texte(x + pad, y_ligne, qte > 1 ? J.fmt("Prix de vente : %d deniers (×%d : %d)", new object[] { prix, qte, prix * qte }) : J.fmt("Prix de vente : %d denier%s", new object[] { prix, prix > 1 ? "s" : "" }), 15f * E, J.C4(0.95f, 0.95f, 0.95f, 1f), 0);
            y_ligne = y_ligne + 15f * E * 1.4f;
        }
        // The equipped variant shows no help line, matching the height reserved above.
        if (!equipe)
        {
            J.ui_texte(x + pad, y_ligne + 4f * E, aide, 14f * E, J.C4(0.6f, 0.6f, 0.6f, 1f), 0);
        }
        return hauteur;
    }

    public static void ui_bulle_objet(int id, int qte, bool porte, string aide_imposee)
    {
        // E is set here rather than through mise_en_page, so this can be called without the sheet
        // layout. Its own pad is the gap between tooltips, not the inner padding of bulle_tracer.
        E = J.plat.hauteur / 1080f;
        DefObjet def = C_objets.objet(id);
        if (def == null) return;
        float largeur = 300f * E;
        float pad = 6f * E;
        int[] empsl = new int[2];
        int ne = 0;
        // Les bulles se mesurent d'abord : il faut la hauteur maximale des bulles avant de
        // pouvoir les placer côte à côte sans déborder.
        if (!porte && C_objets.objet_equipable(id))
        {
            // Collects the items worn in slots of the same type, stopping at two even if more
            // slots match. Only non-empty slots count.
            for (int zem = 0; zem < 12 && ne < 2; zem++)
            {
                if (C_objets.emplacement_type(zem) == def.type && C_objets.objet(C_objets.equipement[zem]) != null)
                {
                    empsl[ne] = C_objets.equipement[zem];
                    ne = ne + 1;
                }
            }
        }
        float h = bulle_tracer(id, qte, porte, aide_imposee, false, 0f, 0f, false);
        float[] hauteurs = new float[2];
        for (int i = 0; i < ne; i++)
        {
            hauteurs[i] = bulle_tracer(empsl[i], 1, true, null, true, 0f, 0f, false);
        }
        // Placement : la bulle de l'objet va à droite du curseur quand il y a la place, les
        // bulles des objets équipés s'alignent en colonne à côté — sans sortir de l'écran.
        float largeur_tot = largeur + ne * (largeur + pad);
        // The row goes right of the pointer only if all of it fits before the 8-unit margin.
        // Otherwise the main tooltip goes left of the pointer, at mouse x − 316 at E = 1.
        bool droite = J.plat.souris_x + 22f * E + largeur_tot <= J.plat.largeur - 8f * E;
        float x_bulle = droite ? J.plat.souris_x + 22f * E : J.plat.souris_x - largeur - 16f * E;
        // The main tooltip is never placed past the left margin.
        if (x_bulle < 8f * E) x_bulle = 8f * E;
        float y = J.plat.souris_y + 10f * E;
        float hmax = h;
        for (int i = 0; i < ne; i++)
        {
            hmax = J.maxf(hmax, hauteurs[i]);
        }
        // Every tooltip shares the same y. The tallest one decides how far the row is lifted to
        // stay on screen, but it never goes above the top margin.
        if (y + hmax > J.plat.hauteur - 8f * E)
        {
            y = J.maxf(8f * E, J.plat.hauteur - 8f * E - hmax);
        }
        bulle_tracer(id, qte, porte, aide_imposee, false, x_bulle, y, true);
        for (int i = 0; i < ne; i++)
        {
            // When the row is placed to the left, the equipped tooltips line up further left. One
            // that would cross the margin moves to the right of the main tooltip instead.
            float xl = droite ? x_bulle + (i + 1) * (largeur + pad) : x_bulle - (i + 1) * (largeur + pad);
            if (xl < 8f * E) xl = x_bulle + (i + 1) * (largeur + pad);
            bulle_tracer(empsl[i], 1, true, null, true, xl, y, true);
        }
    }

    private static void ligne_stat(float x, float y, float l, string nom, string val, Coul4 c)
    {
        // The label is left-aligned and the value right-aligned within width l, so colw keeps the
        // two columns apart.
        J.ui_texte(x, y, nom, 16f * E, J.PARCHEMIN_PALE, 0);
        J.ui_texte(x + l - J.ui_mesure(val, 16f * E, 0), y, val, 16f * E, c, 0);
    }

    // La page gauche : pièces, portrait et caractéristiques ; la page droite : le sac
    public static void fiche_dessiner()
    {
        if (!fiche_ouverte) return;
        mise_en_page();
        // Hover state is cleared every frame. case_objet fills it in again for whatever is under
        // the pointer.
        bulle_id = 0;
        bulle_emp = -1;
        // Une conversation est ouverte : le clavier repart au dialogue, la feuille reste visible
        if (C_hud.dialogue_ouvert)
        {
            bulle_id = 0;
        }
        // Échap, I ou C referme.
        else if ((J.touche_appuyee(TOUCHE_ECHAP) && !C_butin.butin_ouvert() && !C_marchand.marchand_ouvert()) || J.touche_appuyee(J.TJ(9)) || J.touche_appuyee(J.TJ(10)))
        {
            // In bag-only mode the two sheet keys expand to the full sheet instead of closing it.
            // Escape still closes, but only when neither the loot window nor the merchant is open.
            if (sac_seul && !J.touche_appuyee(TOUCHE_ECHAP))
            {
                // Le sac seul s'ouvre en feuille complète ; la touche est consommée.
                int t1 = J.TJ(9);
                int t2 = J.TJ(10);
                sac_seul = false;
                // The keys are cleared the same way fiche_basculer does, so the same key state
                // does not also close the sheet in the next frame.
                J.plat.frappe[t1] = J.plat.frappe[t2] = false;
                J.plat.touche_avant[t1] = J.plat.touche[t1];
                J.plat.touche_avant[t2] = J.plat.touche[t2];
            }
            else
            {
                // After the toggle fiche_ouverte is false, so this frame draws nothing more and no
                // pending action runs.
                fiche_basculer();
                return;
            }
        }
        // Either button counts here, but only to remove equipment. Bag slots test each button
        // separately.
        bool clique = J.clic(0) || J.clic(1);
        bool maj = J.touche(TOUCHE_MAJ);
        // --- Page 1 ---
        Coul4 fond_page = J.C4(0.07f, 0.1f, 0.08f, 0.95f);
        int emp_a_retirer = -1;
        int emp_survole = -1;
        if (!sac_seul)
        {
            // Fond de la page autour du blason
            J.ui_rect(fx, fy, fl, vitrine.y - fy, fond_page);
            J.ui_rect(fx, vitrine.y + vitrine.h, fl, fy + fh - vitrine.y - vitrine.h, fond_page);
            J.ui_rect(fx, vitrine.y, vitrine.x - fx, vitrine.h, fond_page);
            J.ui_rect(vitrine.x + vitrine.l, vitrine.y, fx + fl - vitrine.x - vitrine.l, vitrine.h, fond_page);
            // Assombrissement vers le bas du blason
            for (int i = 0; i < 32; i++)
            {
                // 32 horizontal bands go from a lighter to a darker green as t runs from 0 to 1.
                // Adding 1 pixel to each height overlaps the bands so fractional positions leave
                // no gaps.
                float t = i / 31f;
                float zy = vitrine.y + vitrine.h * i / 32f;
                float zh = vitrine.h / 32f + 1f;
                J.ui_rect(vitrine.x, zy, vitrine.l, zh, J.C4(J.lerpf(0.2f, 0.06f, t), J.lerpf(0.25f, 0.08f, t), J.lerpf(0.21f, 0.07f, t), 1f));
            }
            // Halo chaud vers le milieu
            for (int i = 0; i < 12; i++)
            {
                // Twelve nested rectangles, each with alpha 0.018, shrink as t falls from 1 to
                // 1/12. Where they overlap the colour builds up, so the centre is the warmest
                // part.
                float t = 1f - i / 12f;
                float largeur_halo = vitrine.l * 0.8f * t;
                float zh = vitrine.h * 0.75f * t;
                J.ui_rect(vitrine.x + (vitrine.l - largeur_halo) / 2f, vitrine.y + vitrine.h * 0.45f - zh / 2f, largeur_halo, zh, J.C4(0.95f, 0.85f, 0.55f, 0.018f));
            }
            J.ui_rect(vitrine.x + vitrine.l * 0.3f, vitrine.y + vitrine.h * 0.955f, vitrine.l * 0.4f, vitrine.h * 0.018f, J.C4(0f, 0f, 0f, 0.35f));
            // Le portrait se dessine avant le cadre d'or : il reste sous l'ornement.
            J.ui_portrait(vitrine.x, vitrine.y, vitrine.l, vitrine.h);
            J.ui_cadre(vitrine.x, vitrine.y, vitrine.l, vitrine.h, J.C4(0f, 0f, 0f, 0f), J.C4(0.83f, 0.68f, 0.24f, 0.55f), J.maxf(1f, E));
            J.ui_cadre(fx, fy, fl, fh, J.C4(0f, 0f, 0f, 0f), J.OR_, 2f * E);
            J.ui_texte(fx + 24f * E, fy + 20f * E, "Feuille de personnage", 28f * E, J.OR_, 1);
            J.ui_texte(fx + 24f * E, fy + 20f * E + 28f * E * 1.35f, J.fmt("%s  ·  %s de la Table ronde  ·  niveau %d", new object[] { J.archer.nom, J.archer.classe == C_archer.CLASSE_GUERRIER ? "Guerrier" : J.archer.classe == C_archer.CLASSE_DRUIDE ? (C_archer.apparence.femme != 0 ? "Druidesse" : "Druide") : (C_archer.apparence.femme != 0 ? "Archère" : "Archer"), J.archer.niveau }), 15f * E, J.PARCHEMIN_PALE, 0);
            Zone fermer = new Zone(fx + fl - 44f * E, fy + 16f * E, 28f * E, 28f * E);
            J.ui_cadre(fermer.x, fermer.y, fermer.l, fermer.h, survol(fermer) ? J.C4(0.45f, 0.12f, 0.08f, 1f) : J.C4(0.25f, 0.08f, 0.06f, 1f), J.OR_, J.maxf(1f, E));
            J.ui_texte_centre(fermer.x + fermer.l / 2f, fermer.y + 2f * E, "×", 20f * E, J.PARCHEMIN, 0);
            // Returning here skips the slots, the bag and every pending action for this frame.
            if (J.clic(BOUTON_GAUCHE) && survol(fermer))
            {
                fiche_basculer();
                return;
            }
            // Cases d'équipement : six à gauche (l'emplacement 11 en bas), six à droite.
            for (int i = 0; i < 12; i++)
            {
                // Slots 0–4 fill left rows 0–4, slots 5–10 fill right rows 0–5, and slot 11 takes
                // left row 5. For example, i = 7 goes to the right column, row 2. test_case_fiche
                // repeats this mapping.
                bool a_droite = i >= 5 && !(i == 11);
                int rang = i == 11 ? 5 : a_droite ? i - 5 : i;
                Zone case_emp = new Zone(a_droite ? fx + fl - 22f * E - CASE : fx + 22f * E, vitrine.y + rang * PAS, CASE, CASE);
                case_objet(case_emp, C_objets.equipement[i], C_objets.emplacement_type(i), true);
                if (survol(case_emp))
                {
                    bulle_emp = i;
                    emp_survole = i;
                }
                // Emplacement vide survolé : son nom s'affiche à côté de la case.
                if (survol(case_emp) && C_objets.equipement[i] == 0)
                {
                    float zt = J.ui_mesure(C_objets.nom_emplacement(i), 14f * E, 0);
                    float lzx = a_droite ? case_emp.x - zt - 10f * E : case_emp.x + case_emp.l + 10f * E;
                    J.ui_cadre(lzx - 6f * E, case_emp.y + case_emp.h / 2f - 12f * E, zt + 12f * E, 24f * E, J.C4(0.04f, 0.05f, 0.08f, 0.95f), J.C4(0.6f, 0.6f, 0.65f, 0.6f), J.maxf(1f, E));
                    J.ui_texte(lzx, case_emp.y + case_emp.h / 2f - 9f * E, C_objets.nom_emplacement(i), 14f * E, J.PARCHEMIN, 0);
                }
                // Removal is only recorded here. It happens after the loop so the equipment array
                // does not change while slots are still being drawn.
                if (clique && survol(case_emp) && C_objets.equipement[i] != 0) emp_a_retirer = i;
            }
            // --- Caractéristiques (sous le blason) ---
            int arm = 0;
            int endurance = 0;
            int agilite = 0;
            // The three counters start at zero and are filled by ref. The class armour is added
            // afterwards, only to armour.
            C_objets.inventaire_stats(ref arm, ref endurance, ref agilite);
            arm = arm + C_archer.archer_armure_classe();
            float y_ligne = vitrine.y + vitrine.h + 22f * E;
            float larg = fl - 72f * E;
            float ligne_h = 16f * E * 1.55f;
            J.ui_texte(fx + 24f * E, y_ligne, "Caractéristiques", 19f * E, J.OR_, 1);
            y_ligne = y_ligne + 19f * E * 1.6f;
            Coul4 coul_normale = J.PARCHEMIN;
            Coul4 cd = J.C4(0.45f, 0.95f, 0.4f, 1f);
            // Deux colonnes qui ne se recouvrent jamais : le libellé ne déborde plus sur la valeur
            float colw = larg / 2f;
            float x_col2 = fx + 24f * E + colw + 24f * E;
            ligne_stat(fx + 24f * E, y_ligne, colw, "Niveau", J.fmt("%d", new object[] { J.archer.niveau }), coul_normale);
            // The reduction is rounded to the nearest whole percent: 0.237 shows as 24.
            ligne_stat(x_col2, y_ligne, colw, "Armure", J.fmt("%d  (−%d %% de dégâts)", new object[] { arm, (int)(C_archer.archer_reduction_armure() * 100f + 0.5f) }), coul_normale);
            y_ligne = y_ligne + ligne_h;
            // Adding 0.999 before truncating rounds up, so a fractional remnant such as 0.3 HP
            // shows as 1 rather than 0.
            ligne_stat(fx + 24f * E, y_ligne, colw, "Points de vie", J.fmt("%d / %d", new object[] { (int)(J.archer.pv + 0.999f), (int)J.archer.pv_max }), coul_normale);
            // The displayed bonuses are 10 HP per endurance point and 2% damage per agility point.
            // Green marks a non-zero bonus.
            ligne_stat(x_col2, y_ligne, colw, "Endurance", J.fmt("+%d  (+%d PV)", new object[] { endurance, endurance * 10 }), endurance != 0 ? cd : coul_normale);
            y_ligne = y_ligne + ligne_h;
            ligne_stat(fx + 24f * E, y_ligne, colw, "Expérience", J.fmt("%d / %d", new object[] { J.archer.xp, C_archer.xp_requis() }), coul_normale);
            ligne_stat(x_col2, y_ligne, colw, "Agilité", J.fmt("+%d  (+%d %% de dégâts)", new object[] { agilite, agilite * 2 }), agilite != 0 ? cd : coul_normale);
            y_ligne = y_ligne + ligne_h;
            ligne_stat(fx + 24f * E, y_ligne, colw, "Ennemis abattus", J.fmt("%d", new object[] { J.archer.abattus }), coul_normale);
            // The last right-column line depends on the class: hit damage for the warrior, 0.95 ×
            // arrow damage plus max mana for the druid, and arrow damage for everyone else.
            if (J.archer.classe == C_archer.CLASSE_GUERRIER)
            {
                ligne_stat(x_col2, y_ligne, colw, "Dégâts par coup", J.fmt("%d  (×1,6 au 3e coup)", new object[] { (int)(C_archer.archer_degats_coup() + 0.5f) }), coul_normale);
            }
            else if (J.archer.classe == C_archer.CLASSE_DRUIDE)
            {
                ligne_stat(x_col2, y_ligne, colw, "Trait de lune", J.fmt("%d  ·  mana %d", new object[] { (int)(C_archer.archer_degats_fleche() * 0.95f + 0.5f), (int)J.archer.mana_max }), coul_normale);
            }
            else
            {
                ligne_stat(x_col2, y_ligne, colw, "Dégâts par flèche", J.fmt("%d  (×2 à la tête)", new object[] { (int)(C_archer.archer_degats_fleche() + 0.5f) }), coul_normale);
            }
        }
        // --- Page 2 (inventaire) ---
        J.ui_cadre(sx, sy, sl, sh, fond_page, J.OR_, 2f * E);
        J.ui_texte(sx + 22f * E, sy + 20f * E, "Sac", 28f * E, J.OR_, 1);
        int nb = 0;
        // Counts occupied slots for the "n / 24" label.
        for (int i = 0; i < NB_CASES_SAC; i++)
        {
            if (C_objets.sac[i] != 0) nb = nb + 1;
        }
        string texte_compte = J.fmt("%d / %d", new object[] { nb, NB_CASES_SAC });
        J.ui_texte(sx + sl - 22f * E - J.ui_mesure(texte_compte, 15f * E, 0), sy + 30f * E, texte_compte, 15f * E, J.PARCHEMIN_PALE, 0);
        int case_a_equiper = -1;
        int case_a_jeter = -1;
        int case_a_vendre = -1;
        int case_survolee = -1;
        // Bouton « Trier » : réordonne le sac
        Zone bouton_trier = new Zone(sx + 110f * E, sy + 24f * E, 80f * E, 30f * E);
        bool survol_trier = survol(bouton_trier);
        J.ui_cadre(bouton_trier.x, bouton_trier.y, bouton_trier.l, bouton_trier.h, survol_trier ? J.C4(0.22f, 0.28f, 0.18f, 1f) : J.C4(0.12f, 0.17f, 0.13f, 1f), J.C4(0.83f, 0.68f, 0.24f, 0.7f), J.maxf(1f, E));
        J.ui_texte_centre(bouton_trier.x + bouton_trier.l / 2f, bouton_trier.y + 5f * E, "Trier", 16f * E, survol_trier ? J.PARCHEMIN : J.OR_, 0);
        // Sorting runs at once, before the slot loop, so the grid drawn below already shows the
        // new order.
        if (J.clic(BOUTON_GAUCHE) && survol_trier)
        {
            C_objets.inventaire_trier();
            C_son.son_interface(SON_CLIC, 0.6f);
        }
        for (int i = 0; i < NB_CASES_SAC; i++)
        {
            // Index i maps to column i % 6 and row i / 6. For example, i = 13 is column 1, row 2.
            Zone ze = new Zone(sx + 22f * E + i % 6 * (CASE + 8f * E), sy + 80f * E + i / 6 * (CASE + 8f * E), CASE, CASE);
            case_objet(ze, C_objets.sac[i], -1, false);
            // Overrides the 1 that case_objet just set, so the tooltip can price the whole stack.
            if (survol(ze) && C_objets.sac[i] != 0) bulle_qte = C_objets.quantite[i];
            if (C_objets.sac[i] != 0 && C_objets.quantite[i] > 1)
            {
                string texte_qte = J.fmt("%d", new object[] { C_objets.quantite[i] });
                J.ui_texte(ze.x + ze.l - 6f * E - J.ui_mesure(texte_qte, 15f * E, 0), ze.y + ze.h - 21f * E, texte_qte, 15f * E, J.C4(1f, 1f, 1f, 1f), 0);
            }
            if (survol(ze)) case_survolee = i;
            // A click with J.clic(1) sells when the merchant is open and equips otherwise. Empty
            // slots ignore it.
            if (J.clic(1) && survol(ze) && C_objets.sac[i] != 0)
            {
                if (C_marchand.marchand_ouvert())
                {
                    case_a_vendre = i;
                }
                else
                {
                    case_a_equiper = i;
                }
            }
            // Maj + left click throws the item. A plain left click only arms a possible drag, and
            // what it does is decided on release.
            if (J.clic(BOUTON_GAUCHE) && survol(ze) && C_objets.sac[i] != 0)
            {
                if (maj)
                {
                    case_a_jeter = i;
                }
                else
                {
                    // Glisser-déposer : l'objet suit le curseur au lieu d'attendre le relâchement.
                    glisse_src = i;
                    glisse_actif = false;
                    gx0 = J.plat.souris_x;
                    gy0 = J.plat.souris_y;
                }
            }
        }
        // The hint paragraph starts just below the fourth row of the grid.
        float y2 = sy + 80f * E + 4f * (CASE + 8f * E) + 6f * E;
        string texte_bourse = J.fmt("Bourse :  %d denier%s", new object[] { J.archer.deniers, J.archer.deniers > 1 ? "s" : "" });
        J.ui_texte(sx + sl - 22f * E - J.ui_mesure(texte_bourse, 15f * E, 0), sy + 54f * E, texte_bourse, 15f * E, J.C4(1f, 0.85f, 0.35f, 1f), 0);
        J.ui_paragraphe(sx + 22f * E, y2, sl - 44f * E, C_marchand.marchand_ouvert() ? "Clic : vendre au marchand  ·  Maj + clic : jeter\nÉchap : quitter l'échoppe  ·  C : feuille de personnage" : "Clic : équiper, boire ou retirer  ·  Maj + clic : jeter\nGlisser : ranger, équiper, ou une potion vers la barre  ·  C ou I : fermer", 14f * E, J.PARCHEMIN_PALE, 0, 1.4f);
        // Glissé en cours : on décide quelle action appliquer au relâchement (ou au clic sans tirer).
        if (glisse_src >= 0)
        {
            // The drag becomes active once |dx| + |dy| exceeds 6·E. Moving 4 right and 3 down at E
            // = 1 gives 7, which is enough.
            if (J.plat.bouton[BOUTON_GAUCHE] && J.absf(J.plat.souris_x - gx0) + J.absf(J.plat.souris_y - gy0) > 6f * E) glisse_actif = true;
            if (!J.plat.bouton[BOUTON_GAUCHE])
            {
                // A release without moving acts like a click with J.clic(1): sell at the merchant,
                // equip otherwise.
                if (!glisse_actif)
                {
                    if (C_objets.sac[glisse_src] != 0)
                    {
                        if (C_marchand.marchand_ouvert())
                        {
                            case_a_vendre = glisse_src;
                        }
                        else
                        {
                            case_a_equiper = glisse_src;
                        }
                    }
                }
                else if (case_survolee >= 0)
                {
                    C_objets.inventaire_deplacer(glisse_src, case_survolee);
                    C_son.son_interface(SON_CLIC, 0.5f);
                }
                else if (!C_barre.barre_deposer_objet(J.plat.souris_x, J.plat.souris_y, C_objets.sac[glisse_src]) && emp_survole >= 0 && !sac_seul && C_objets.objet(C_objets.sac[glisse_src]) != null && C_objets.objet(C_objets.sac[glisse_src]).type == C_objets.emplacement_type(emp_survole))
                {
                    int echangeobj = C_objets.equipement[emp_survole];
                    C_objets.equipement[emp_survole] = C_objets.sac[glisse_src];
                    C_objets.sac[glisse_src] = echangeobj;
                    // The item that was equipped returns to the source bag slot with quantity 1.
                    // An empty slot leaves quantity 0.
                    C_objets.quantite[glisse_src] = echangeobj != 0 ? 1 : 0;
                    C_archer.archer_maj_equipement();
                    C_son.son_interface(SON_EQUIPER, 0.8f);
                }
                // The drag ends on release whatever happened, including when nothing accepted the
                // drop.
                glisse_src = -1;
                glisse_actif = false;
            }
        }
        // Pending actions run after every slot has been drawn, in this order: remove, equip,
        // throw, sell.
        if (emp_a_retirer >= 0) C_objets.inventaire_retirer(emp_a_retirer);
        if (case_a_equiper >= 0) C_objets.inventaire_equiper(case_a_equiper);
        if (case_a_jeter >= 0) C_objets.inventaire_jeter(case_a_jeter);
        if (case_a_vendre >= 0) C_marchand.marchand_vendre(case_a_vendre);
        // Glisser sur la figurine pour la faire tourner.
        if (J.clic(BOUTON_GAUCHE) && survol(vitrine))
        {
            tourne = true;
            souris_prec = J.plat.souris_x;
        }
        if (!J.plat.bouton[BOUTON_GAUCHE]) tourne = false;
        if (tourne)
        {
            angle_portrait = angle_portrait - (J.plat.souris_x - souris_prec) * 0.012f;
            souris_prec = J.plat.souris_x;
        }
        // Bulle d'objet. Chez le marchand, le prix de la pile entière remplace l'aide
        string aide_vente = null;
        // At the merchant, a bag item's help becomes the sale price of the whole stack: price 4
        // and quantity 3 give "Clic : vendre (12 deniers)".
        if (C_marchand.marchand_ouvert() && !bulle_porte && bulle_id != 0)
        {
            int qte = J.MAX(bulle_qte, 1);
            aide_vente = J.fmt("Clic : vendre (%d denier%s)", new object[] { C_objets.prix_vente(bulle_id) * qte, C_objets.prix_vente(bulle_id) * qte > 1 ? "s" : "" });
        }
        // Traînée : l'objet glissé suit le curseur.
        if (glisse_actif && glisse_src >= 0 && C_objets.objet(C_objets.sac[glisse_src]) != null)
        {
            DefObjet gdef = C_objets.objet(C_objets.sac[glisse_src]);
            C_objets.dessiner_picto(C_objets.picto_objet(gdef), J.plat.souris_x - CASE / 2f + 6f * E, J.plat.souris_y - CASE / 2f + 6f * E, CASE - 12f * E, gdef.coul, gdef.accent, 0.85f);
            return;
        }
        // Worn items keep their normal help because aide_vente stays null for them.
        ui_bulle_objet(bulle_id, bulle_qte, bulle_porte, aide_vente);
    }

    /// <summary>
    /// Returns, by ref, the screen centre of a slot. e ≥ 100 means bag slot e − 100: e = 103 is
    /// column 3, row 0. A smaller e is an equipment slot with the same column and row rules as the
    /// drawing.
    /// </summary>
    public static void test_case_fiche(int e, ref int x, ref int y)
    {
        mise_en_page();
        if (e >= 100)
        {
            int i = e - 100;
            x = (int)(sx + 22f * E + i % 6 * (CASE + 8f * E) + CASE / 2f);
            y = (int)(sy + 80f * E + i / 6 * (CASE + 8f * E) + CASE / 2f);
            return;
        }
        // Même ordre que pour le dessin : six côté gauche (l'emplacement 11 en bas), six côté droit
        bool a_droite = e >= 5 && !(e == 11);
        int rang = e == 11 ? 5 : a_droite ? e - 5 : e;
        x = (int)((a_droite ? fx + fl - 22f * E - CASE : fx + 22f * E) + CASE / 2f);
        // Même barème que le dessin : la page de gauche est sous son en-tête.
        y = (int)(vitrine.y + rang * PAS + CASE / 2f);
    }

    /// <summary>
    /// Axis-aligned rectangle: x and y are the top-left corner, l the width and h the height.
    /// survol tests it with half-open ranges.
    /// </summary>
    public class Zone
    {
        public float x;
        public float y;
        public float l;
        public float h;

        /// <summary>
        /// Converting a Zone to bool is only a null test, not a test for a non-empty area.
        /// </summary>
        public static implicit operator bool(Zone zone)
        {
            return zone != null;
        }

        public Zone()
        {
        }

        /// <summary>
        /// new Zone() uses the parameterless constructor. This one runs when at least one argument
        /// is given, and missing arguments default to 0.
        /// </summary>
        public Zone(float p_x = 0f, float p_y = 0f, float p_l = 0f, float p_h = 0f)
        {
            x = p_x;
            y = p_y;
            l = p_l;
            h = p_h;
        }

        public Zone Clone()
        {
            // MemberwiseClone copies the four float fields, so the copy can be changed without
            // touching the original.
            return (Zone)MemberwiseClone();
        }
    }
}
