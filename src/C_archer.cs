public static partial class C_archer {
public partial class Corps {
/// <summary>
/// Each int in Corps is a node index into the body's model: test_bras and test_pied pass these
/// indices to J.N and first check them against C.mo.n.n, so an index is usable only when it is
/// below the model's node count.
/// </summary>
public int modele; /* noeud racine */
public int bassin, buste, tete;
public int cuisse_g, cuisse_d, genou_g, genou_d;
public int epaule_g, epaule_d, coude_g, coude_d;
public int baton, baton_bout, poignet_g;
public int arc, corde_haut, corde_bas, fleche_encochee;
public int cape, carquois_n;
public int epee, ecu, cheveux;
public Materiau mt_cheveux, mt_cape;
/// <summary>
/// pos_avant is set to the current position whenever the body is teleported, placed at the start
/// point or rebuilt, together with cap_ok being set to false.
/// </summary>
public v3 bal_cheveux, bal_cape, pos_avant;
/// <summary>
/// corps_creer starts every new body with clignement at 2.0 and cligne_t at -1.0.
/// </summary>
public float clignement, cligne_t;
public int pied_g, pied_d;
public float amp, crs, air, v_prec, acc, cap_prec, roulis;
public bool sol_prec;
public float h_max, y_prec, vy_est, air_t, atter_t, atter_f, cap_vis, cap_vis_v, atter_reste, charge_pen, accroupi;
public bool cap_ok;
public int pv_casque, pv_collier, pv_ceinture;
public Materiau mt_cape_galon;
public int pv_casque_ouvert, pv_heaume, pv_camail, pv_cheveux_tasses, pv_capuche_archer, pv_druide;
public int pv_robe_av, pv_robe_ar, pv_capuchon;
public Materiau mt_capuchon, mt_tunique, mt_tunique_fonce, mt_chausses, mt_gant, mt_peau_archer, mt_cuir_fonce;
public int nb_cp;
}
/// <summary>
/// Holds a fixed block of 64 node slots plus a separate count nb of slots in use.
/// </summary>
public class Noeuds {
public int nb;
/// <summary>
/// Converting to bool is just a null test, so "if (x)" reads as "x exists".
/// </summary>
public static implicit operator bool(Noeuds x) { return x != null; }
public int[] n = new int[64];
public Noeuds() {}
/// <summary>
/// At most 64 entries are copied, and a longer p_n is cut off. nb is stored exactly as passed, with
/// no link to how many entries were copied.
/// </summary>
public Noeuds(int[] p_n = null, int p_nb = 0) {
if (p_n != null) System.Array.Copy(p_n, n, System.Math.Min(p_n.Length, n.Length));
nb = p_nb; }
/// <summary>
/// MemberwiseClone is a shallow copy, so the clone and the original share the same n array, and
/// writing a slot through one shows in the other.
/// </summary>
public Noeuds Clone() { return (Noeuds)MemberwiseClone(); }
}
/// <summary>
/// Reads one frame of input in strict priority order. An open dialogue takes everything. Each panel
/// key closes the other panels, toggles its own and returns, so at most one panel is open. While a
/// panel is open only zoom and the interact and shoot flags get through. After that come
/// Escape-style key 1, the welcome screen, window focus and finally mouse picking.
/// </summary>
private static void entrees() {
Archer a = J.archer;
if (C_hud.dialogue_ouvert) {
if (J.touche_appuyee(1)) C_hud.hud_fermer_dialogue();
// Mouse state is dropped every frame a dialogue is open, so a click made inside it does not reach
// the world once it closes.
souris_oublier(); return; }
// The map key works even while dead, unlike the other panel keys, which also test a.mort.
if (J.touche_appuyee(J.TJ(20)) && !C_hud.accueil_visible) {
if (C_fiche.fiche_ouverte) C_fiche.fiche_basculer();
if (C_journal.journal_ouvert) C_journal.journal_basculer();
if (C_metiers.metiers_ouvert) C_metiers.metiers_basculer();
if (C_grimoire.grimoire_ouvert) C_grimoire.grimoire_basculer();
C_carte.grande_carte_basculer(); return; }
if (J.touche_appuyee(J.TJ(19)) && !C_hud.accueil_visible && !a.mort) {
if (C_carte.grande_carte_ouverte) C_carte.grande_carte_basculer();
if (C_fiche.fiche_ouverte) C_fiche.fiche_basculer();
if (C_journal.journal_ouvert) C_journal.journal_basculer();
if (C_metiers.metiers_ouvert) C_metiers.metiers_basculer();
C_grimoire.grimoire_basculer(); return; }
// Two keys open the same sheet. The return sits inside the inner test, so while dead or on the
// welcome screen these keys fall through to the checks below.
if (J.touche_appuyee(J.TJ(9)) || J.touche_appuyee(J.TJ(10))) {
if (!C_hud.accueil_visible && !a.mort) {
if (C_journal.journal_ouvert) C_journal.journal_basculer();
if (C_grimoire.grimoire_ouvert) C_grimoire.grimoire_basculer();
C_fiche.fiche_basculer(); return; } }
if (J.touche_appuyee(J.TJ(11)) && !C_hud.accueil_visible && !a.mort) {
if (C_fiche.fiche_ouverte) C_fiche.fiche_basculer();
if (C_metiers.metiers_ouvert) C_metiers.metiers_basculer();
if (C_grimoire.grimoire_ouvert) C_grimoire.grimoire_basculer();
C_journal.journal_basculer(); return; }
if (J.touche_appuyee(J.TJ(17)) && !C_hud.accueil_visible && !a.mort) {
if (C_fiche.fiche_ouverte) C_fiche.fiche_basculer();
if (C_journal.journal_ouvert) C_journal.journal_basculer();
if (C_grimoire.grimoire_ouvert) C_grimoire.grimoire_basculer();
C_metiers.metiers_basculer(); return; }
// The ten hotbar keys map in order to slots 0 to 9. A dialogue was already handled above, so its
// test here only repeats that.
if (!C_hud.accueil_visible && !C_hud.dialogue_ouvert) for (int k = 0; k < 10; k++) if (J.touche_appuyee(entrees_touches[k])) C_barre.barre_utiliser(k);
// Target cycling does not return, so mouse and movement handling still run in the same frame.
if (J.touche_appuyee(J.TJ(18)) && !C_hud.accueil_visible) {
Ennemi c = cible_suivante(true);
if (c is not null) { choisir_cible(c); C_son.son_interface(8, 0.4f); }
else C_hud.hud_annoncer("Aucune créature devant vous.", 1.0f); }
// Key 1 closes the journal before the generic key 1 handling below can run, so it never clears the
// target or opens the menu in that case.
if (C_journal.journal_ouvert && J.touche_appuyee(1)) {
C_journal.journal_basculer(); return; }
// With any panel open, clicks never pick targets. Zoom still works except over the big map, and
// the interact and shoot requests are still recorded so archer_maj can use them this frame.
if (C_fiche.fiche_ouverte || C_butin.butin_ouvert() || C_marchand.marchand_ouvert() || C_journal.journal_ouvert || C_metiers.metiers_ouvert || C_grimoire.grimoire_ouvert || C_carte.grande_carte_ouverte) {
souris_oublier();
if (!C_carte.grande_carte_ouverte) {
// Wheel up brings the camera closer and wheel down moves it away, limited to 3–14. For example,
// dist 5 with a notch of 1 becomes 4.2.
if (J.plat.molette > 0.0f) a.cam_dist = J.maxf(3.0f, a.cam_dist - 0.8f * J.plat.molette);
if (J.plat.molette < 0.0f) a.cam_dist = J.minf(14.0f, a.cam_dist - 0.8f * J.plat.molette); }
if (J.touche_appuyee(J.TJ(6))) { interagir = true; }
if (J.touche_appuyee(J.TJ(7))) { veut_tirer = true; }
return;
}
// The first press of key 1 only drops a valid target. The pause menu opens only when there is no
// target to drop.
if (J.touche_appuyee(1)) { if (cible_valide(ennemi_cible)) { choisir_cible(null); } else { C_hud.hud_menu(); } return; }
if (C_hud.accueil_visible) {
// Any mouse click dismisses the welcome screen, and this frame's input stops there.
if (J.plat.bouton_clic[0] || J.plat.bouton_clic[1]) { C_hud.accueil_visible = false; C_hud.hud_annoncer("Bienvenue à Brocéliande", 2.0f); }
souris_oublier(); return; }
// If the window is not active, the mouse is released and the menu is shown.
if (!J.plat.actif) { souris_oublier(); C_hud.hud_menu(); return; }
souris_jeu();
// Right-click tries the targets in a fixed order: character, lady, quest givers, waystones,
// inhabitants, merchant, creature, loot. The first hit wins and returns.
if (clic_simple[1]) {
v3 o = default; v3 d = J.rayon_ecran(J.plat.souris_x, J.plat.souris_y, out o);
if (C_pnj.pnj_a_portee() && C_pnj.pnj_vise_par(o, d)) { C_pnj.pnj_parler(); return; }
if (C_dame.dame_vise_par(o, d) && C_dame.dame_a_portee()) { C_dame.dame_parler(); return; }
int vis = C_donneurs.donneur_vise(o, d);
if (vis >= 0) { C_donneurs.donneur_parler(vis); return; }
int lie = C_liens.lien_vise(o, d);
if (lie >= 0) { C_liens.lien_parler(lie); return; }
int hv = C_habitants.habitant_vise(o, d);
if (hv >= 0) { C_habitants.habitant_parler(hv); return; }
// The 30-unit check measures from the ray origin o to the archer, not to the merchant. Actual
// trading still needs marchand_a_portee.
if (C_marchand.marchand_vise_par(o, d) && J.len3(J.sub3(o, J.archer.pos)) < 30.0f) {
if (C_marchand.marchand_a_portee()) C_marchand.marchand_ouvrir();
else C_hud.hud_annoncer("Approchez-vous du marchand.", 1.2f);
return; }
Ennemi cv = ennemi_sous_pointeur();
if (cv is not null) { choisir_cible(cv); return; }
Ennemi b = C_butin.butin_sous_pointeur();
// Loot that is under the pointer but out of reach gives a message. With nothing under the pointer,
// the nearest loot is opened instead.
if (b is not null && !C_butin.butin_a_portee(b)) { C_hud.hud_annoncer("Trop loin pour fouiller.", 1.2f); return; }
Ennemi bp = b ?? C_butin.butin_proche();
if (bp is not null) { C_butin.butin_ouvrir(bp); return; }
}
// A left click on the world always sets the target, and a null result from ennemi_sous_pointeur
// clears it.
if (clic_simple[0] && !sur_interface()) choisir_cible(ennemi_sous_pointeur());
if (J.plat.molette > 0.0f) a.cam_dist = J.maxf(3.0f, a.cam_dist - 0.8f * J.plat.molette);
if (J.plat.molette < 0.0f) a.cam_dist = J.minf(14.0f, a.cam_dist - 0.8f * J.plat.molette);
if (J.touche_appuyee(J.TJ(6))) { interagir = true; }
if (J.touche_appuyee(J.TJ(7))) { veut_tirer = true; }
}
/// <summary>
/// Runs each frame while dead. It tips the root node toward -π/2 and settles the body 0.15 above
/// the ground, both at blend rate 5. After 3.5 s it revives at full health and teleports to a spawn
/// chosen by region.
/// </summary>
private static void attendre_releve(float dt) {
Archer a = J.archer;
a.temps_mort += dt;
// J.taux(5, dt) gives the per-frame blend fraction, so the fall looks the same at any frame rate.
Noeud r = J.N(C.mo, C.modele); r.rot.x = J.lerpf(r.rot.x, -J.HALF_PI, J.taux(5, dt));
a.pos.y = J.lerpf(a.pos.y, C_monde.hauteur(a.pos.x, a.pos.z) + 0.15f, J.taux(5, dt));
maj_camera(dt);
if (a.temps_mort > 3.5f) {
a.mort = false; a.pv = a.pv_max; r.rot.x = 0.0f; a.vy = 0.0f;
/* en expédition : retour au point de réapparition de l'instance */
if (C_instance.en_instance) { float ct = 0; archer_teleporter(C_instance.instance_reapparition(ref ct), ct); }
else { float cap = 0.0f;
/* en région libre (Douvres, Terre gaste…) on revient à son campement, pas à Camelot */
if (C_monde.monde_dans_douvres(a.pos.x, a.pos.z)) {
// Douvres has two spawn points, and the one whose reference point is nearer is chosen. The spawn
// itself sits a few units off that reference point.
bool vers_douvres = J.dist2d(a.pos.x, a.pos.z, 380f, -4840f) < J.dist2d(a.pos.x, a.pos.z, -40f, -4720f);
float cx = vers_douvres ? 376f : -38f, cz = vers_douvres ? -4834f : -4718f;
v3 cp = J.V3(cx, C_monde.hauteur(cx, cz), cz); cap = J.PI;
archer_teleporter(cp, cap);
C_hud.hud_annoncer(vers_douvres ? "Vous revenez à vous à Douvres." : "Vous revenez à vous au camp du roi.", 2.5f);
}
else if (C_monde.monde_dans_norgales(a.pos.x, a.pos.z) || C_monde.monde_dans_terre_gaste(a.pos.x, a.pos.z)) {
// Norgales and Terre gaste each offer two candidate spawns, and the region test picks which pair
// of coordinates to use.
float[] xs = C_monde.monde_dans_norgales(a.pos.x, a.pos.z) ? new[]{296f, -194f} : new[]{252f, 186f};
float[] zs = C_monde.monde_dans_norgales(a.pos.x, a.pos.z) ? new[]{-3056f, -3082f} : new[]{-3893f, -4240f};
// Index 0 is chosen only when strictly nearer, so a tie goes to the second point.
int proche = J.dist2d(a.pos.x, a.pos.z, xs[0], zs[0]) < J.dist2d(a.pos.x, a.pos.z, xs[1], zs[1]) ? 0 : 1;
v3 cp = J.V3(xs[proche], C_monde.hauteur(xs[proche], zs[proche]), zs[proche]); cap = J.PI;
archer_teleporter(cp, cap);
C_hud.hud_annoncer(C_monde.monde_dans_norgales(a.pos.x, a.pos.z)
? (proche == 0 ? "Vous revenez à vous à Caerleon." : "Vous revenez à vous sous le pommier des reines.")
: (proche == 0 ? "Vous revenez à vous au camp de la Quête." : "Vous revenez à vous à Corbenic."), 2.5f);
}
else if (C_monde.monde_dans_gorre(a.pos.x, a.pos.z)) {
/* selon la rive de la rivière : le château ou le relais */
bool cha = a.pos.z < C_monde.riviere_z(a.pos.x);
// The riverbank decides the spawn: z below the river line at this x gives the castle at (46,
// -2636), otherwise the relay.
float cx = cha ? 46f : 328f, cz = cha ? -2636f : -2266f;
v3 cp = J.V3(cx, C_monde.hauteur(cx, cz), cz); cap = J.PI;
archer_teleporter(cp, cap);
C_hud.hud_annoncer(cha ? "Vous revenez à vous au château de Gorre." : "Vous revenez à vous au relais de la Charrette.", 2.5f);
}
else if (C_monde.monde_dans_avalon(a.pos.x, a.pos.z)) {
/* Avalon est une île : on revient au bac de Barinthe */
float cx = -298f, cz = -1466f;
v3 cp = J.V3(cx, C_monde.hauteur(cx, cz), cz); cap = J.PI;
archer_teleporter(cp, cap);
C_hud.hud_annoncer("Vous revenez à vous au bac de Barinthe.", 2.5f);
}
else {
// archer_point_depart returns the Camelot start position and writes the facing into cap through
// ref.
v3 cs = archer_point_depart(ref cap);
archer_teleporter(cs, cap);
C_hud.hud_annoncer("Vous revenez à vous à Camelot.", 2.5f);
}
}
// Every living enemy is calmed after any respawn, so no pursuit carries over the death.
for (int i = 0; i < J.MAX_ENNEMIS; i++) if (J.ennemi_vivant(J.ennemis[i])) C_ennemis.ennemi_calmer(J.ennemis[i]);
}
}
/* un coup reçu : l'écu levé du guerrier arrête 70 % des coups de face, l'armure le reste ; le joueur n'est pas repoussé */
public static void archer_blesser(float degats, v3 source) {
// A hit on a warrior raising the shield from the front loses 70% first, then armor reduces the
// rest. For example, 20 damage becomes 6, then 4.5 with 25% armor.
Archer a = J.archer;
// Hits on a dead player and non-positive damage are ignored, so heals cannot come through here.
if (a.mort || degats <= 0.0f) return;
v3 d = J.sub3(source, a.pos); d.y = 0.0f;
// Only the horizontal direction counts. A source closer than 0.01 counts as frontal, otherwise the
// facing dot product must exceed 0.3, which is within about 72.5° of face_a().
bool de_face = J.len3(d) < 0.01f || J.dot3(J.norm3(d), face_a()) > 0.3f;
if (a.classe == CLASSE_GUERRIER && a.visee > 0.5f && de_face) {
degats *= 0.3f; a.parade = 0.55f; C_son.son_jouer(24, a.pos, 0.7f);
C_hud.hud_chiffre(J.add3(a.pos, J.V3(0.0f, 2.1f, 0.0f)), "Paré", J.C4(0.7f, 0.75f, 0.85f, 1.0f), 0.9f, 0.6f, 0.26f); }
degats *= 1.0f - archer_reduction_armure();
a.pv -= degats; a.depuis_blessure = 0.0f; a.hors_combat = 0.0f;
/* la rage du guerrier monte aussi sous les coups */
if (a.classe == CLASSE_GUERRIER) a.rage = J.minf(100f, a.rage + 2.0f + 25.0f * degats / J.maxf(a.pv_max, 1.0f));
C_hud.hud_blessure();
// The floating number is the damage rounded to nearest, so 4.5 shows as -5.
C_hud.hud_chiffre(J.add3(a.pos, J.V3(0.0f, 1.8f, 0.0f)), J.fmt("-%d", (int)(degats + 0.5f)), J.C4(1.0f, 0.3f, 0.25f, 1.0f), 0.9f, 0.7f, 0.3f);
if (a.pv <= 0.0f) {
// Death clears every attack state and all motion so nothing keeps playing. attendre_releve then
// takes over through a.mort.
a.pv = 0.0f; a.mort = true; a.temps_mort = 0.0f; a.charge_t = a.attaque = a.tourbillon = 0.0f; a.vel = J.V3(0.0f, 0.0f, 0.0f); a.vitesse = 0.0f;
C_hud.hud_annoncer("Vous êtes tombé au combat.", 3.0f); }
}
/// <summary>
/// Per-frame player update. It runs in order: input, timers, camera look, horizontal movement,
/// collision, gravity, attacks by class, proximity prompts and interaction, then animation, camera
/// and footsteps.
/// </summary>
public static void archer_maj(float dt) {
Archer a = J.archer;
// Creation and character-list screens bring speed and aim down to zero at rate 10 but keep
// animating.
if (C_creation.creation_ouverte || C_personnages.liste_ouverte) {
/* écrans pleins : pas d'entrées, seule la caméra de création tourne, mais le modèle joué reste animé */
a.vitesse = J.lerpf(a.vitesse, 0.0f, J.taux(10, dt)); a.visee = 0.0f; a.vel = J.mul3(a.vel, 1.0f - J.taux(10, dt));
a.allure = J.lerpf(a.allure, 0.0f, J.taux(10, dt)); animer(dt); maj_fleches(dt);
C_creation.creation_camera(dt);
return;
}
// Input runs first so veut_tirer and interagir set this frame are used below and cleared before
// the frame ends.
entrees();
if (a.eclat > 0.0f) a.eclat = J.maxf(0.0f, a.eclat - dt / 1.6f);
// Once the target becomes invalid, the remaining timer is cut to at most 1.2 s, so the target is
// dropped shortly after.
if (ennemi_cible is not null && !cible_valide(ennemi_cible) && cible_t > 1.2f) cible_t = 1.2f;
cible_t -= dt; if (cible_t <= 0.0f) ennemi_cible = null;
pose_combat = J.maxf(0.0f, pose_combat - dt);
bool courir_cam = camera_glissee() && !C_hud.dialogue_ouvert && !C_hud.menu_pause;
// Mouse capture is toggled only when the wanted state changes, not every frame.
if (courir_cam != J.plat.souris_capturee) J.plat_capturer_souris(courir_cam);
// While dead only the revive wait, arrows and traps update. There is no movement, regeneration or
// input use.
if (a.mort) { attendre_releve(dt); maj_fleches(dt); maj_pieges(dt); return; }
a.depuis_blessure += dt;
// After 6 s without a hit, health regenerates at 5 per second up to pv_max.
if (a.depuis_blessure > 6.0f && a.pv < a.pv_max) a.pv = J.minf(a.pv_max, a.pv + 5.0f * dt);
// Aiming cuts look sensitivity to 60%.
float sens = SENSIBILITE * C_options.reglages.sensibilite * (a.visee > 0.5f ? 0.6f : 1.0f);
if (J.plat.souris_capturee && !C_hud.dialogue_ouvert) {
a.cam_lacet -= J.plat.souris_dx * sens;
// Pitch is limited to -0.45..1.2, and the invert option flips the sign of the mouse delta.
a.cam_tangage = clampf(a.cam_tangage + J.plat.souris_dy * sens * (C_options.reglages.inverser_y ? -1 : 1), -0.45f, 1.2f);
}
float mg = 0.0f, mv = 0.0f;
// Each direction accepts its mapped key or a fixed alternate key code.
if (J.touche(J.TJ(0)) || J.touche(200)) mv += 1.0f;
if (J.touche(J.TJ(1)) || J.touche(208)) mv -= 1.0f;
if (J.touche(J.TJ(2)) || J.touche(203)) mg -= 1.0f;
if (J.touche(J.TJ(3)) || J.touche(205)) mg += 1.0f;
if (C_hud.dialogue_ouvert) { mg = mv = 0.0f; veut_tirer = false; }
// fa is the camera's forward direction on the ground plane and dr its side vector, both built from
// the camera yaw.
v3 fa = J.V3(J.sinf_(a.cam_lacet), 0.0f, J.cosf_(a.cam_lacet)), dr = J.V3(-J.cosf_(a.cam_lacet), 0.0f, J.sinf_(a.cam_lacet));
v3 vu = J.add3(J.mul3(fa, mv), J.mul3(dr, mg));
// The input length is capped at 1, so diagonals are not faster: two keys give length √2, which
// becomes 1.
float amp = J.minf(1.0f, J.len3(vu));
// Only the warrior holding TJ(8) is in hold mode, which slows movement, cancels walking and turns
// the body toward the target or camera.
bool tenir = a.classe == CLASSE_GUERRIER && J.touche(J.TJ(8)) && !C_hud.dialogue_ouvert;
bool tir_distance = tenir || (a.classe != CLASSE_GUERRIER && pose_combat > 0.0f);
a.visee = J.lerpf(a.visee, tir_distance ? 1.0f : 0.0f, J.taux(10, dt));
v3 avant = a.pos;
v3 voulu = a.pos;
bool marche = J.touche(J.TJ(5)) && !tenir;
float vseuil = tenir ? VITESSE_VISEE : (marche ? VITESSE_MARCHE : VITESSE_COURSE);
float consigne = amp * vseuil;
if (amp > 0.01f) {
// Velocity is split along the wanted direction and across it. The along part accelerates at rate
// 6.5 when speeding up forward, and brakes or reverses at 9. The sideways part decays fast at 16,
// so turns feel sharp.
v3 du = J.norm3(vu); float v = J.dot3(a.vel, du); v3 perp = J.sub3(a.vel, J.mul3(du, v));
v = J.lerpf(v, consigne, J.taux(consigne > v && v >= 0 ? 6.5f : 9.0f, dt));
perp = J.mul3(perp, 1.0f - J.taux(16, dt));
a.vel = J.add3(J.mul3(du, v), perp);
} else a.vel = J.mul3(a.vel, 1.0f - J.taux(9, dt));
a.vel.y = 0.0f; a.vitesse = J.len3(a.vel);
// Speeds under 0.05 with no input snap to zero so the body stops fully.
if (consigne < 0.01f && a.vitesse < 0.05f) { a.vitesse = 0.0f; a.vel = J.V3(0.0f, 0.0f, 0.0f); }
if (amp > 0.01f) { vu = J.norm3(vu); voulu = J.add3(voulu, J.mul3(a.vel, dt));
// The body turns toward the movement direction only outside combat pose and hold mode, which set
// the facing themselves below.
if (pose_combat <= 0.0f && !tenir) a.cap = J.lerp_angle(a.cap, J.atan2f_(vu.x, vu.z), J.taux(12, dt)); }
if (pose_combat > 0.0f && cible_valide(ennemi_cible)) {
v3 d = J.sub3(ennemi_cible.pos, a.pos); a.cap = J.lerp_angle(a.cap, J.atan2f_(d.x, d.z), J.taux(18, dt));
} else if (tenir) a.cap = J.lerp_angle(a.cap, cible_valide(ennemi_cible) ? J.atan2f_(ennemi_cible.pos.x - a.pos.x, ennemi_cible.pos.z - a.pos.z) : a.cam_lacet, J.taux(18, dt));
// During a swing or whirlwind, movement is cut to 40% of what was asked.
if (a.attaque > 0.0f || a.tourbillon > 0.0f) voulu = J.add3(a.pos, J.mul3(J.sub3(voulu, a.pos), 0.4f));
/* charge : le déplacement suit maj_charge */
if (a.charge_t > 0.0f) { voulu = a.pos; maj_charge(dt); voulu.x = a.pos.x; voulu.z = a.pos.z; }
// The whole move goes through archer_deplacer so it is split into collision-checked steps.
voulu = archer_deplacer(a.pos, J.sub3(voulu, a.pos));
/* en instance : ni passage interdit, ni traversée d'un solide */
if (J.dans_instance(a.pos)) {
// The solid test samples at height 1, and a refused move undoes only the horizontal part.
if (C_instance.instance_passage_interdit(a.pos, voulu) || C_instance.instance_solide(J.V3(voulu.x, 1.0f, voulu.z))) {
voulu.x = a.pos.x; voulu.z = a.pos.z; } }
float sol = C_monde.hauteur(voulu.x, voulu.z);
// A jump needs ground contact, so holding the key cannot jump again in mid-air.
if (J.touche(J.TJ(4)) && a.au_sol && !C_hud.dialogue_ouvert) { a.vy = SAUT; a.au_sol = false; }
a.vy -= GRAVITE * dt; voulu.y += a.vy * dt;
// Landing is detected by reaching terrain height, which sets au_sol and clears vertical speed.
if (voulu.y <= sol) { voulu.y = sol; a.vy = 0.0f; a.au_sol = true; }
a.pos = voulu;
// vh is the real horizontal speed, measured from the position change rather than from a.vel.
float vh = dt > 0 ? J.dist2d(voulu.x, voulu.z, avant.x, avant.z) / dt : 0.0f;
// Above 25 the jump is treated as abnormal and replaced by the intended speed.
if (vh > 25.0f) vh = a.vitesse;
// During a charge or above 9, the animation speed stays within a.vitesse..9. For example, measured
// 12 with vitesse 8 gives 9.
if (a.charge_t > 0.0f || vh > 9.0f) vh = J.minf(J.maxf(vh, a.vitesse), 9.0f);
a.allure = J.lerpf(a.allure, vh, J.taux(16, dt));
if (a.allure < 0.02f && vh == 0.0f) a.allure = 0.0f;
// The cooldown counts down every frame whatever the class.
a.recharge -= dt;
if (a.classe == CLASSE_GUERRIER) {
// The combo step is the next one while the window is open and combo is below 2, otherwise 0. After
// the third swing (combo 2) it restarts at 0.
if (veut_tirer && a.recharge <= 0.0f && a.attaque <= 0.0f && a.charge_t <= 0.0f && a.tourbillon <= 0.0f && preparer_attaque(1e9f)) {
lancer_coup(a.combo_fenetre > 0 && a.combo < 2 ? a.combo + 1 : 0, 1.0f); }
// The third swing of the combo gets a 1.6 multiplier unless a larger one (≥2) is already set.
if (a.combo == 2 && a.attaque > 0.0f && mult_coup < 2.0f) mult_coup = 1.6f;
maj_coups(dt);
} else if (a.classe == CLASSE_DRUIDE) {
// Druid casts have a 0.7 s cooldown.
if (veut_tirer && a.recharge <= 0.0f && preparer_attaque(PORTEE_TAB)) { C_druide.druide_lancer(1.0f, 0); a.recharge = 0.7f; }
C_druide.druide_maj(dt);
}
else if (veut_tirer && a.recharge <= 0.0f && preparer_attaque(PORTEE_TAB)) { tirer(); a.recharge = 0.55f; a.tension = 0.0f; a.lacher = 0.32f; }
// A shoot request pressed during cooldown is dropped, not queued.
veut_tirer = false;
a.tension = J.minf(1.0f, a.tension + dt * 2.5f);
// The sword stone is a fixed point (64, 52) with a 3.4 radius.
bool pres_epee = J.dist2d(voulu.x, voulu.z, 64.0f, 52.0f) < 3.4f;
// Each nearby-character test is skipped when one earlier in the chain applies, so at most one of
// these gets a prompt and an action. Loot is checked on its own.
bool pres_pnj = C_pnj.pnj_a_portee() && !C_hud.dialogue_ouvert;
Ennemi butin = C_butin.butin_ouvert() ? null : C_butin.butin_proche();
bool pres_marchand = !pres_pnj && !C_marchand.marchand_ouvert() && C_marchand.marchand_a_portee();
bool pres_dame = !pres_pnj && !pres_marchand && C_dame.dame_a_portee() && !C_hud.dialogue_ouvert;
int pres_donneur = !pres_pnj && !pres_marchand && !pres_dame && !C_hud.dialogue_ouvert ? C_donneurs.donneur_a_portee() : -1;
int pres_hab = !pres_pnj && !pres_marchand && !pres_dame && pres_donneur < 0 && !C_hud.dialogue_ouvert ? C_habitants.habitant_a_portee() : -1;
int pres_lien = !pres_pnj && !pres_marchand && !pres_dame && pres_donneur < 0 && pres_hab < 0 && !C_hud.dialogue_ouvert ? C_liens.lien_a_portee() : -1;
string touche_action = J.plat_nom_touche(J.TJ(6));
if (pres_pnj) C_hud.hud_invite(true, J.fmt("%s ou clic droit  ·  Parler à %s", touche_action, C_pnj.pnj_nom()));
else if (pres_marchand) C_hud.hud_invite(true, J.fmt("%s ou clic droit  ·  Commercer avec %s", touche_action, C_marchand.marchand_nom()));
else if (pres_dame) C_hud.hud_invite(true, J.fmt("%s ou clic droit  ·  Parler à la Dame du Lac", touche_action));
else if (pres_donneur >= 0) C_hud.hud_invite(true, J.fmt("%s ou clic droit  ·  Parler à %s", touche_action, C_donneurs.donneur_nom(pres_donneur)));
else if (pres_hab >= 0) C_hud.hud_invite(true, J.fmt("%s ou clic droit  ·  %s %s", touche_action, C_habitants.habitant_commerce(pres_hab) ? "Commercer avec" : "Parler à", C_habitants.habitant_nom(pres_hab)));
else if (butin is not null) C_hud.hud_invite(true, J.fmt("%s ou clic droit  ·  Fouiller : %s", touche_action, C_ennemis.ennemi_nom(butin)));
else if (pres_lien >= 0) C_hud.hud_invite(true, J.fmt("%s ou clic droit  ·  Pierre de lien : %s", touche_action, C_liens.lien_nom(pres_lien)));
else if (!C_hud.dialogue_ouvert && C_instance.instance_invite(interagir)) { interagir = false; }
else if (!C_hud.dialogue_ouvert && C_metiers.metiers_invite(interagir)) { interagir = false; }
else C_hud.hud_invite(pres_epee, J.fmt("%s  ·  Tenter de retirer l'épée", touche_action));
// Actions run in the same order as the prompts, and each clears interagir, so at most one
// interaction fires per press.
if (pres_pnj && interagir) { C_pnj.pnj_parler(); interagir = false; }
if (pres_marchand && interagir) { C_marchand.marchand_ouvrir(); interagir = false; }
if (pres_dame && interagir) { C_dame.dame_parler(); interagir = false; }
if (pres_donneur >= 0 && interagir) { C_donneurs.donneur_parler(pres_donneur); interagir = false; }
if (pres_hab >= 0 && interagir) { C_habitants.habitant_parler(pres_hab); interagir = false; }
if (butin is not null && interagir) { C_butin.butin_ouvrir(butin); interagir = false; }
if (pres_lien >= 0 && interagir) { C_liens.lien_parler(pres_lien); interagir = false; }
if (pres_epee && interagir) C_hud.hud_annoncer("L'épée ne bouge pas d'un pouce.\nSeul le roi légitime pourra la retirer.", 3.2f);
// Cleared again so an unused press does not carry into the next frame.
interagir = false;
animer(dt); maj_fleches(dt); maj_pieges(dt); maj_camera(dt);
C_hud.hud_mode_visee(false);
/* un pas au sol : son 28 en instance, son 3 ailleurs */
float ach = J.sinf_(a.phase);
// A footstep plays when sin(phase) changes sign, twice per stride cycle, on the ground above
// allure 0.8. Volume rises with speed, for example 0.75 at allure 5.
if (a.au_sol && a.allure > 0.8f && archer_maj_pas_prec < 0.0f != ach < 0.0f)
C_son.son_jouer(C_instance.en_instance ? 28 : 3, a.pos, 0.35f + 0.08f * a.allure);
archer_maj_pas_prec = ach;
}
/* le déplacement avance par pas de 30 cm au plus : aucun mur ne se traverse d'un coup */
public static v3 archer_deplacer(v3 depart, v3 deplacement) {
// Vertical movement does not count in the step count. For example, 1 m gives 1 + 3 = 4 steps of
// 0.25 m, and a zero move still makes one step.
int n = 1 + (int)(J.sqrtf_(deplacement.x * deplacement.x + deplacement.z * deplacement.z) / 0.3f);
v3 p = depart, pas = J.mul3(deplacement, 1.0f / n);
for (int k = 0; k < n; k++) {
v3 q = archer_collisions(J.add3(p, pas));
// Inside an instance, the step that would cross a forbidden passage is refused and the last
// accepted position is kept.
if (J.dans_instance(p) && C_instance.instance_passage_interdit(p, q)) break;
p = q; }
return p;
}
/* le corps (35 cm de rayon) repoussé hors des obstacles, des murs des maisons et du donjon, et gardé dans le monde */
public static v3 archer_collisions(v3 p) {
const float r = 0.35f;
if (J.dans_instance(p)) return C_instance.instance_collision(p, r);
// Two passes, so a push out of one obstacle into a neighbour is corrected again.
for (int passe = 0; passe < 2; passe++) {
Liste l; int n = C_monde.obstacles_proches(p.x, p.z, out l);
for (int q = 0; q < n; q++) {
ref Obstacle o = ref J.obstacles.d[l[q]];
// The body passes over an obstacle once it is above the obstacle's top.
if (p.y > o.y + o.h) continue;
float dx = p.x - o.x, dz = p.z - o.z, rr = o.r + r, d2 = dx * dx + dz * dz;
// Exact overlap of the two centres is skipped because it gives no direction to push along.
if (d2 >= rr * rr || d2 < 1e-8f) continue;
// The body is pushed to exactly the sum of the radii. For example, obstacle radius 0.5 gives 0.85,
// so a body 0.6 from its centre moves out to 0.85.
float d = J.sqrtf_(d2); p.x = o.x + dx / d * rr; p.z = o.z + dz / d * rr; } }
p = C_ville.ville_collision(p, r);
return C_monde.monde_limiter(p, 2.0f);
}
/// <summary>
/// Draws only the body, without arrows, traps or effects.
/// </summary>
public static void archer_dessiner_modele() {
J.mo_calculer(C.mo, J.m4_translation(J.archer.pos)); J.mo_dessiner(C.mo, null, null); }
public static void archer_dessiner() {
J.mo_calculer(C.mo, J.m4_translation(J.archer.pos)); J.mo_dessiner(C.mo, null, null);
for (int i = 0; i < MAX_FLECHES; i++) if (fleches[i].actif) {
// Arrows with a multiplier above 1.5 are drawn tinted gold.
J.dessiner(m_fleche, mt_fleche, fleches[i].monde, fleches[i].mult > 1.5f ? J.RVB(1.6f, 1.2f, 0.5f) : J.RVB(1, 1, 1));
// Only flying, not planted, empowered arrows add a light, and never past the scene's 12-light
// limit.
if (fleches[i].mult > 1.5f && !fleches[i].plantee && J.scene.nb_feux < 12) { ref Lumiere f = ref J.scene.feux[J.scene.nb_feux++]; f.pos = fleches[i].pos; f.col = J.RVB(1.2f, 0.8f, 0.25f); f.portee = 4.0f; }
}
dessiner_pieges();
dessiner_anneau_cible();
C_druide.druide_dessiner();
// The level-up glow grows as eclat fades. At eclat 0.5, e is 0.5, x and z scale is 1.3 and alpha
// is 0.175. archer_maj drains eclat over 1.6 s.
if (J.archer.eclat > 0.0f) {
float e = 1.0f - J.archer.eclat;
mt_colonne.alpha = 0.35f * J.archer.eclat;
J.dessiner(m_colonne, mt_colonne, J.m4_trs(J.add3(J.archer.pos, J.V3(0, 1.5f, 0)), J.V3(0, 0, 0), J.V3(1.0f + 0.6f * e, 1.0f + 0.3f * e, 1.0f + 0.6f * e)), J.RVB(1, 1, 1));
if (J.scene.nb_feux < 12) { ref Lumiere f = ref J.scene.feux[J.scene.nb_feux++]; f.pos = J.add3(J.archer.pos, J.V3(0, 1.5f, 0)); f.col = J.mul3(J.RVB(1.0f, 0.6f, 0.15f), 3.0f * J.archer.eclat); f.portee = 6.0f; }
}
// Shadows are centred on the player every frame the player is drawn.
J.scene.centre_ombre = J.archer.pos;
}
/// <summary>
/// Teleporting also clears motion, in-flight arrows, the 3 traps, afflictions and rain, so nothing
/// from the old place follows.
/// </summary>
public static void archer_teleporter(v3 pos, float cap) {
Archer a = J.archer; a.pos = pos; a.vy = 0.0f; a.vitesse = 0.0f; a.au_sol = true; a.vel = J.V3(0.0f, 0.0f, 0.0f); a.allure = 0.0f; a.cam_saut = true; C.cap_ok = false;
a.cap = cap; a.cam_lacet = cap; a.cam_tangage = 0.2f;
// The camera starts 3 units behind the facing and 2.2 up. For example, cap 0 puts it at pos + (0,
// 2.2, -3).
a.cam_pos = J.add3(pos, J.V3(-J.sinf_(cap) * 3.0f, 2.2f, -J.cosf_(cap) * 3.0f));
C.pos_avant = pos;
for (int i = 0; i < MAX_FLECHES; i++) fleches[i].actif = false;
for (int i = 0; i < 3; i++) pieges[i].actif = false;
J.raz(afflictions); pluie.actif = false;
}
public static void archer_replacer() {
J.archer.mort = false; J.archer.vy = 0.0f; J.archer.vitesse = 0.0f; J.archer.pos = archer_point_depart(ref J.archer.cap); J.archer.cam_lacet = J.archer.cap; C.pos_avant = J.archer.pos;
J.archer.vel = J.V3(0.0f, 0.0f, 0.0f); J.archer.allure = 0.0f; J.archer.cam_saut = true; C.cap_ok = false;
// The root node is set upright at once, undoing the tilt of the fall.
J.N(C.mo, C.modele).rot.x = 0.0f;
for (int i = 0; i < J.MAX_ENNEMIS; i++) if (J.ennemi_vivant(J.ennemis[i])) C_ennemis.ennemi_calmer(J.ennemis[i]);
}
public static void archer_fixer_niveau(int niveau, int xp) {
// The level is clamped to 1..NIVEAU_MAX and set before xp_requis is read, because the XP cap
// depends on it. Health is refilled to the new maximum.
J.archer.niveau = J.MIN(J.MAX(niveau, 1), NIVEAU_MAX); J.archer.pv_max = pv_de_base(); J.archer.pv = J.archer.pv_max;
// XP stays below the next threshold, and is 0 at the maximum level.
J.archer.xp = J.archer.niveau >= NIVEAU_MAX ? 0 : J.MIN(J.MAX(xp, 0), xp_requis() - 1); }
/* l'expérience qu'il faut pour passer au niveau suivant */
public static int xp_requis() { return 30 + 35 * J.MAX(J.archer.niveau, 1); }
/* points de vie : base, niveau, endurance des objets (+10 le point) ; le guerrier en a 30 % de plus */
static float pv_de_base() {
// Each point of endurance from equipment adds 10 health, so endurance 3 adds 30 before the
// warrior's bonus.
float pv = PV_BASE + PV_PAR_NIVEAU * (J.MAX(J.archer.niveau, 1) - 1) + 10.0f * endurance_eq;
return J.archer.classe == CLASSE_GUERRIER ? pv * 1.3f : pv; }
/* les montants des créatures et des quêtes sont convertis par J.xp_gagne, comme le promettent les textes des quêtes */
public static void archer_gagner_xp(int xp) {
// avant records the level so a level-up can be detected after the loop.
Archer a = J.archer; int avant = a.niveau;
// At maximum level, gained XP is thrown away.
if (a.niveau >= NIVEAU_MAX) { a.xp = 0; return; }
a.xp += J.xp_gagne(xp);
// One gain can raise several levels. For example, level 1 with 170 XP pays 65, then 100 at level
// 2, and ends at level 3 with 5 XP.
while (a.niveau < NIVEAU_MAX && a.xp >= xp_requis()) { a.xp -= xp_requis(); a.niveau++; }
if (a.niveau >= NIVEAU_MAX) a.xp = 0;
// A level-up fully heals and starts the eclat glow.
if (a.niveau > avant) {
a.pv_max = pv_de_base(); a.pv = a.pv_max; a.eclat = 1.0f;
C_hud.hud_annoncer(J.fmt("Niveau %d !", a.niveau), 2.5f); C_son.son_interface(14, 1.0f); }
}
/// <summary>
/// Builds a body by pointing the shared C and AP at the new body and appearance, so
/// construire_modele and habiller work on it, then restores the previous pair.
/// </summary>
public static Corps corps_creer(Apparence ap, int[] equipement_porte) {
Corps c=new Corps(); if(!c) return null;
c.clignement=2.0f; c.cligne_t=-1.0f;
Corps k=C; Apparence a=AP;
// Meshes made between collecte_debut and collecte_fin are gathered into maillages_modele, which
// corps_liberer later frees.
C=c; AP=ap; J.collecte_debut(C.maillages_modele); construire_modele(); J.collecte_fin(); habiller(equipement_porte);
C=k; AP=a; return c;
}
/// <summary>
/// Same temporary swap of C, so habiller dresses c and not the player's body.
/// </summary>
public static void corps_habiller(Corps c, int[] equipement_porte) { Corps k=C; C=c; habiller(equipement_porte); C=k; }
/* l'équipement porté : ses bonus, les points de vie, et le corps rhabillé (les appelants remettent pv = pv_max s'il le faut) */
public static void archer_maj_equipement() {
// Stats are read before pv_de_base, which uses endurance_eq. Health is only clamped down to the
// new maximum and never raised.
C_objets.inventaire_stats(ref armure_eq, ref endurance_eq, ref agilite_eq);
J.archer.pv_max = pv_de_base(); J.archer.pv = J.minf(J.archer.pv, J.archer.pv_max);
corps_habiller(corps_joueur, C_objets.equipement); }
/* l'apparence choisie (création, sauvegarde, scénario) : le corps est refait, comme C_reseau.maj_corps */
public static void archer_appliquer_apparence() {
// The old body's meshes and model are freed before the new one replaces it.
corps_liberer(corps_joueur);
corps_joueur = C = corps_creer(apparence, C_objets.equipement); AP = apparence;
C.cap_ok = false; C.pos_avant = J.archer.pos; }
/// <summary>
/// A null body is ignored.
/// </summary>
public static void corps_liberer(Corps c) { if(c==null) return; J.collecte_liberer(c.maillages_modele); J.mo_liberer(c.mo); }
/// <summary>
/// Animates any body with the given state by swapping the shared C and A. A dead state tilts the
/// body down at rate 5 like the player's own fall, and a living one is set upright.
/// </summary>
public static void corps_animer(Corps c, Archer etat, float dt) {
Corps k=C; Archer a=A; C=c; A=etat; animer(dt); Noeud r=J.N(C.mo,C.modele);
r.rot.x=etat.mort?J.lerpf(r.rot.x,-J.HALF_PI,J.taux(5,dt)):0.0f; C=k; A=a;
}
/// <summary>
/// Draws a body at a given position without touching the shared C.
/// </summary>
public static void corps_dessiner(Corps c, v3 pos) { J.mo_calculer(c.mo, J.m4_translation(pos)); J.mo_dessiner(c.mo, null, null); }
/// <summary>
/// Returns the world position of the tete node.
/// </summary>
public static v3 corps_point(Corps c, int quoi) { return J.mo_position(c.mo, c.tete); }
/// <summary>
/// Returns 0 when the model does not have enough nodes for the shoulders. k nonzero reads the right
/// shoulder.
/// </summary>
public static float test_bras(int k) { return C.mo.n.n<=C.epaule_d ? 0.0f : J.N(C.mo, k!=0 ? C.epaule_d : C.epaule_g).rot.x; }
/// <summary>
/// Returns zeros when the model does not have enough nodes for the feet.
/// </summary>
public static void test_pied(int k, ref v3 axe, ref float hanche, ref float genou, ref float pied) {
if(C.mo.n.n<=C.pied_d){axe=J.V3(0,0,0);hanche=genou=pied=0.0f;return;}
int p=k!=0?C.pied_d:C.pied_g; ref UnityEngine.Matrix4x4 m=ref J.N(C.mo,p).monde;
// Unity's Matrix4x4 indexer is column-major, so elements 4–6 are the foot node's local Y axis in
// world space, normalised here.
axe=J.norm3(J.V3(m[4],m[5],m[6])); hanche=J.N(C.mo, k!=0?C.cuisse_d:C.cuisse_g).rot.x;
genou=J.N(C.mo, k!=0?C.genou_d:C.genou_g).rot.x; pied=J.N(C.mo,p).rot.x;
}
}
