public static partial class C_archer {
/// <summary>
/// Draws a pulsing ring on the ground under the current target. The ring mesh and its material are
/// built once, on the first call that finds a valid target, and are reused on every later frame.
/// </summary>
static void dessiner_anneau_cible() {
    if (!cible_valide(ennemi_cible)) {
        return;
    }
    if (m_anneau == null) {
        bool precedent = J.collecte_suspendre(true);
        Construction cn = new Construction();
        // The loop runs i from 0 to N inclusive, so it makes 49 inner/outer vertex pairs at radii
        // 0.8 and 1.0. The last pair repeats the angle of the first, which closes the band without
        // sharing indices.
        int N = 48;
        for (int i=0; i <= N; i++) {
            float t = J.TAU * i / N;
            J.c_sommet(cn, J.V3(J.sinf_(t) * 0.8f, 0.0f, J.cosf_(t) * 0.8f), J.V3(0.0f, 1.0f, 0.0f), J.RVB(1.0f, 1.0f, 1.0f));
            J.c_sommet(cn, J.V3(J.sinf_(t), 0.0f, J.cosf_(t)), J.V3(0.0f, 1.0f, 0.0f), J.RVB(1.0f, 1.0f, 1.0f));
        }
        for (int i=0; i < N; i++) {
            // Vertex pair i sits at indices 2i and 2i+1. Each segment joins it to pair i+1 with
            // two triangles, giving 96 triangles for N = 48.
            uint k = (uint)(i * 2);
            J.c_tri(cn, k, k + 1, k + 2);
            J.c_tri(cn, k + 2, k + 1, k + 3);
        }
        m_anneau = J.envoyer(cn);
        J.collecte_suspendre(precedent);
        Materiau mat = J.mat_simple(J.RVB(1.0f, 0.15f, 0.08f));
        mat.sans_eclairage = true;
        mat.sans_ombre_portee = true;
        mat.double_face = true;
        mat.alpha = 0.8f;
        mat.emission = J.RVB(0.6f, 0.05f, 0.02f);
        mt_anneau = J.nouveau_mat(mat);
    }
    Ennemi e = ennemi_cible;
    // A scale of zero or less is treated as 1, so the ring never collapses.
    float s = e.echelle > 0.0f ? e.echelle : 1.0f;
    v3 centre = C_ennemis.ennemi_centre(e);
    // The base radius is the larger of 0.55 and 0.75 × the horizontal offset of the body centre
    // from the feet, plus 0.55 × scale. It is then multiplied by 1 ± 0.04 at 5 rad/s of game time.
    // Example: scale 1 with the centre straight above the feet gives 0.55, pulsing between 0.528
    // and 0.572, since the mesh's outer edge is at 1.
    float rayon = J.maxf(0.55f, 0.75f * J.len3(J.V3(centre.x - e.pos.x, 0.0f, centre.z - e.pos.z)) + 0.55f * s) * (1.0f + 0.04f * J.sinf_((float)J.temps_jeu * 5.0f));
    // Inside an instance the enemy's own height is used. Outside, the ring is raised to at least
    // the terrain height, then lifted 0.06 so it does not sink into the ground.
    float sol = C_instance.en_instance ? e.pos.y : J.maxf(e.pos.y, C_monde.hauteur(e.pos.x, e.pos.z));
    J.dessiner(m_anneau, mt_anneau, J.m4_trs(J.V3(e.pos.x, sol + 0.06f, e.pos.z), J.V3(0.0f, 0.0f, 0.0f), J.V3(rayon, 1.0f, rayon)), J.RVB(1.0f, 1.0f, 1.0f));
}
static void tirer_fleche(float ecart, float mult) {
    tirer_fleche_effet(ecart, mult, FL_SIMPLE);
}
/// <summary>
/// Fires one arrow from the bow toward point_vise and returns it so callers can adjust it. Slots
/// are reused round-robin, so when all MAX_FLECHES are live the oldest arrow is overwritten.
/// </summary>
static Fleche tirer_fleche_effet(float ecart, float mult, int effet) {
    v3 origine = J.mo_position(C.mo, C.arc);
    v3 but = point_vise();
    v3 dir = J.sub3(but, origine);
    float d = J.len3(dir);
    dir = J.norm3(dir);
    // A non-zero spread turns the direction about the vertical axis by ecart radians. Height is
    // left unchanged, which is how the fan and rain skills spread their arrows.
    if (ecart != 0.0f) {
        float ca = J.cosf_(ecart);
        float sa = J.sinf_(ecart);
        dir = J.V3(ca * dir.x + sa * dir.z, dir.y, (-sa) * dir.x + ca * dir.z);
    }
    dir.y += 2.95f * d / (VITESSE_FLECHE * VITESSE_FLECHE);
    Fleche f = fleches[prochaine_fleche];
    prochaine_fleche = (prochaine_fleche + 1) % MAX_FLECHES;
    J.raz<Fleche>(f);
    f.actif = true;
    f.pos = origine;
    f.vel = J.mul3(J.norm3(dir), VITESSE_FLECHE);
    f.sur = -1;
    f.mult = mult;
    f.guide = -1;
    f.effet = effet;
    // Piercing arrows throw away the spread and the lift and fly straight at the aim point at 1.4
    // × speed. Only unspread shots at a valid target are guided.
    if (effet == FL_PERCE) {
        f.vel = J.mul3(J.norm3(J.sub3(but, origine)), VITESSE_FLECHE * 1.4f);
    } else if (ecart == 0.0f && cible_valide(ennemi_cible)) {
        // The slot index and its generation are stored together, so a slot later reused by another
        // enemy can be told apart by comparing generations, as maj_afflictions does.
        f.guide = J.indice(ennemi_cible);
        f.guide_gen = ennemi_cible.generation;
    }
    f.monde = J.m4_mul(J.m4_translation(origine), J.m4_aligner_y(dir));
    // Every arrow counts as a shot. Multi-arrow skills subtract the extras afterwards so that each
    // volley counts once.
    J.archer.tirs++;
    return f;
}
static void tirer() {
    tirer_fleche(0.0f, 1.0f);
    C_son.son_jouer(0, J.archer.pos, 1.0f);
}
public static v3 archer_bout_baton() {
    return J.mo_position(C.mo, C.baton_bout);
}
/// <summary>
/// The one path for every hit on an enemy: arrows, melee, traps, rain and damage-over-time ticks.
/// It applies block and crit, retargets, shows numbers and sounds, and handles the kill rewards.
/// </summary>
static void toucher_ennemi(Ennemi e, float degats, v3 pos, int zone, v3 dir) {
    bool bloque = false;
    // The enemy's modifier scales the damage and may set bloque through the ref argument. A
    // blocked hit can never crit.
    degats *= C_ennemis.ennemi_mod_infliges(e, dir, ref bloque);
    // The crit chance is 8 % plus 0.5 % per agility point, capped at 35 %. Example: agility 20
    // gives 0.18; the cap is reached at agility 54.
    bool critique = !bloque && hasard() < J.minf(0.35f, 0.08f + 0.005f * agilite_eq);
    // When this environment flag is set, every unblocked hit is a crit.
    if (J.getenv("CRITIQUE")) {
        critique = !bloque;
    }
    if (critique) {
        degats *= 1.8f;
    }
    // A hit on anything while there is no valid target makes the struck enemy the target, even
    // from a trap or a tick.
    if (!cible_valide(ennemi_cible)) {
        choisir_cible(e);
    }
    // The shake is 1.5 for a crit, 1.2 for zone 2 (the head, going by the messages below) and 1.0
    // otherwise.
    C_ennemis.ennemi_secouer(e, dir, critique ? 1.5f : zone == 2 ? 1.2f : 1.0f);
    if (bloque) {
        C_hud.hud_chiffre(J.add3(pos, J.V3(0.0f, 0.6f, 0.0f)), "Bloqué", J.C4(0.7f, 0.75f, 0.85f, 1.0f), 0.9f, 0.6f, 0.26f);
        C_son.son_jouer(24, pos, 1.0f);
    }
    if (critique) {
        // The damage shown is truncated to an int and already includes the crit multiplier.
        C_hud.hud_chiffre(J.add3(pos, J.V3(0.0f, 0.45f, 0.0f)), J.fmt("-%d", (int)(degats)), J.C4(1.0f, 0.72f, 0.12f, 1.0f), 1.3f, 1.1f, 0.46f);
        C_hud.hud_chiffre(J.add3(pos, J.V3(0.0f, 0.95f, 0.0f)), zone == 2 ? "Critique à la tête !" : "Critique !", J.C4(1.0f, 0.86f, 0.4f, 1.0f), 1.3f, 0.9f, 0.26f);
        e.eclat = 0.22f;
        C_son.son_jouer(29, pos, 1.0f);
    } else {
        C_hud.hud_chiffre(J.add3(pos, J.V3(0.0f, 0.35f, 0.0f)), zone == 2 ? J.fmt("-%d  tête !", (int)(degats)) : J.fmt("-%d", (int)(degats)), zone == 2 ? J.C4(1.0f, 0.8f, 0.25f, 1.0f) : J.C4(1.0f, 0.95f, 0.85f, 1.0f), 0.9f, 0.9f, 0.32f);
    }
    C_son.son_jouer(1, pos, critique ? 0.7f : 1.0f);
    // The kill branch runs only when ennemi_blesser reports a kill. It raises the kill count and
    // notifies the other systems, then grants XP and loot.
    if (C_ennemis.ennemi_blesser(e, degats)) {
        J.archer.abattus++;
        C_hud.hud_annoncer(J.fmt("%s abattu !", C_ennemis.ennemi_nom(e)), 1.8f);
        C_son.son_jouer(C_ennemis.ennemi_son(e, true), e.pos, 1.0f);
        C_pnj.pnj_ennemi_abattu(e.espece);
        C_dame.dame_ennemi_abattu(e);
        C_donneurs.donneurs_ennemi_abattu(e);
        archer_gagner_xp(C_ennemis.ennemi_xp(e));
        C_objets.butin_generer(e);
    } else {
        if (zone == 2) {
            C_hud.hud_annoncer("Coup à la tête !", 1.2f);
        }
        C_son.son_jouer(C_ennemis.ennemi_son(e, false), e.pos, 0.7f);
    }
}
public static void archer_toucher(Ennemi e, float degats, v3 pos, int zone, v3 dir) {
    toucher_ennemi(e, degats, pos, zone, dir);
}
// Le point visé : le centre de la cible, sinon le premier sol ou roc sur l'axe de la caméra (80 m au plus).
static v3 point_vise() {
    Archer a = J.archer;
    if (cible_valide(ennemi_cible)) {
        return C_ennemis.ennemi_centre(ennemi_cible);
    }
    // A camera direction shorter than 0.5 is treated as unusable. The fallback is a point 30 m
    // ahead along the heading and 1.4 m up.
    if (J.len3(a.cam_dir) < 0.5f) {
        return J.add3(a.pos, J.V3(J.sinf_(a.cap) * 30.0f, 1.4f, J.cosf_(a.cap) * 30.0f));
    }
    // The march starts just beyond the camera zoom distance, so it begins near the character
    // rather than at the lens. Then it takes 160 steps of 0.5 m.
    v3 p = J.add3(a.cam_pos, J.mul3(a.cam_dir, a.cam_zoom + 0.5f));
    for (int k=0; k < 160; k++) {
        // In an instance a point counts as inside below y = 0 or in solid geometry. Outside, it
        // counts as inside below the terrain height. If nothing is hit, the point after the last
        // step is returned.
        bool dedans = J.dans_instance(p) ? p.y < 0.0f || C_instance.instance_solide(p) : p.y < C_monde.hauteur(p.x, p.z);
        if (dedans) {
            break;
        }
        p = J.add3(p, J.mul3(a.cam_dir, 0.5f));
    }
    return p;
}
public static v3 archer_point_vise() {
    return point_vise();
}
static v3 face_a() {
    // Heading convention used throughout: cap 0 faces +z, and x grows with sin(cap). That is why
    // headings are set with atan2(x, z).
    return J.V3(J.sinf_(J.archer.cap), 0.0f, J.cosf_(J.archer.cap));
}
static bool meme_monde(Ennemi e) {
    return e.instance == C_instance.en_instance;
}
/// <summary>
/// Returns the hostile enemy in the same world whose edge is nearest, within portee and in front of
/// the camera yaw. It returns null if there is none.
/// </summary>
static Ennemi adversaire_proche(float portee) {
    Ennemi meilleur = null;
    float m = portee;
    v3 face = J.V3(J.sinf_(J.archer.cam_lacet), 0.0f, J.cosf_(J.archer.cam_lacet));
    for (int i=0; i < J.MAX_ENNEMIS; i++) {
        Ennemi e = J.ennemis[i];
        if (!J.ennemi_hostile(e) || !meme_monde(e)) {
            continue;
        }
        v3 dd = J.sub3(e.pos, J.archer.pos);
        dd.y = 0.0f;
        // Distance is measured to the enemy's edge, 0.4 × scale in from its position, so large
        // creatures count as closer.
        float d = J.len3(dd) - 0.4f * e.echelle;
        // Candidates must beat the best so far, which starts at portee. Because the test is
        // strict, a tie replaces the best, so on equal distance the highest index wins.
        if (d > m || d < -1.0f) {
            continue;
        }
        // A cosine of at least 0.2 keeps roughly a 156° front cone. An enemy within 0.01 m has no
        // usable direction and skips this test.
        if (J.len3(dd) > 0.01f && J.dot3(J.norm3(dd), face) < 0.2f) {
            continue;
        }
        meilleur = e;
        m = d;
    }
    return meilleur;
}
// Une cible utilisable : vivante, hostile, du même monde, à moins de 100 m.
static bool cible_valide(Ennemi e) {
    return J.ennemi_hostile(e) && meme_monde(e) && J.dist2d(e.pos.x, e.pos.z, J.archer.pos.x, J.archer.pos.z) < 100.0f;
}
// La cible est gardée tant qu'elle reste valide (archer_maj la lâche 1,2 s après).
static void choisir_cible(Ennemi e) {
    ennemi_cible = e;
    // cible_t is set very large when a target is chosen and reset to 0 when it is cleared.
    cible_t = e != null ? 1e6f : 0.0f;
}
// Vue dégagée vers la créature : seuls les murs du donjon la cachent.
static bool a_vue(Ennemi e) {
    // Outside instances nothing blocks sight. Inside, the ray runs from 1.2 m above the archer to
    // 1 m above the enemy.
    return !C_instance.en_instance || C_instance.instance_vue_libre(J.add3(J.archer.pos, J.V3(0.0f, 1.2f, 0.0f)), J.add3(e.pos, J.V3(0.0f, 1.0f, 0.0f)));
}
// Sans « suivante » : la plus proche devant soi. Avec : Tab passe à la suivante,
// de la plus proche à la plus lointaine (de gauche à droite à distance égale).
static Ennemi cible_suivante(bool suivante) {
    if (!suivante) {
        Ennemi p = adversaire_proche(PORTEE_TAB);
        return p != null && a_vue(p) ? p : null;
    }
    v3 face = J.V3(J.sinf_(J.archer.cam_lacet), 0.0f, J.cosf_(J.archer.cam_lacet)), droite = J.V3(-face.z, 0.0f, face.x);
    int n = 0, courant = -1;
    for (int i=0; i < J.MAX_ENNEMIS; i++) {
        Ennemi e = J.ennemis[i];
        if (!cible_valide(e) || !a_vue(e)) {
            continue;
        }
        v3 dd = J.sub3(e.pos, J.archer.pos);
        dd.y = 0.0f;
        float d = J.len3(dd);
        if (d > PORTEE_TAB || (d > 0.01f && J.dot3(J.mul3(dd, 1.0f / d), face) < 0.2f)) {
            continue;
        }
        // The angle is measured from straight ahead and is used only to break ties between enemies
        // at about the same distance.
        float ang = J.atan2f_(J.dot3(dd, droite), J.dot3(dd, face));
        int j = n++;
        // An insertion sort keeps the three parallel arrays ordered by distance. Within 0.5 m the
        // smaller angle goes first. Example: at 10.0 m, angle 0.3, and 10.3 m, angle −0.2, the
        // second one ends up first.
        while (j > 0 && (d < cible_suivante_dist[j - 1] - 0.5f || (d < cible_suivante_dist[j - 1] + 0.5f && ang < cible_suivante_ang[j - 1]))) {
            cible_suivante_liste[j] = cible_suivante_liste[j - 1];
            cible_suivante_dist[j] = cible_suivante_dist[j - 1];
            cible_suivante_ang[j] = cible_suivante_ang[j - 1];
            j--;
        }
        cible_suivante_liste[j] = e;
        cible_suivante_dist[j] = d;
        cible_suivante_ang[j] = ang;
    }
    if (n == 0) {
        return null;
    }
    // If the current target is not in the list, courant stays −1, and (−1 + 1) % n picks the first
    // entry. The last entry wraps back to the first. Example: list A, B, C with B current returns
    // C; with C current it returns A.
    for (int k=0; k < n; k++) {
        if (cible_suivante_liste[k] == ennemi_cible) {
            courant = k;
        }
    }
    return cible_suivante_liste[(courant + 1) % n];
}
// Avant un tir ou un coup : la cible (prise devant soi s'il n'y en a pas) doit être à portée
// et en vue ; la pose de combat tourne le corps vers elle et lève l'arc. Sans créature, le tir
// part vers le point visé (les cibles d'entraînement).
static bool preparer_attaque(float portee) {
    // This may change ennemi_cible as a side effect. With no valid target the checks are skipped
    // and the attack still goes ahead.
    Ennemi e = cible_ou_proche();
    if (cible_valide(e)) {
        if (J.dist2d(e.pos.x, e.pos.z, J.archer.pos.x, J.archer.pos.z) > portee) {
            C_hud.hud_annoncer("Votre cible est trop loin.", 1.0f);
            return false;
        }
        // A range of 1000 or more also skips the line-of-sight test. The warrior skills rely on
        // this by passing 1e9.
        if (portee < 1000.0f && !a_vue(e)) {
            C_hud.hud_annoncer("Votre cible n'est pas en vue.", 1.0f);
            return false;
        }
    }
    pose_combat = 1.5f;
    return true;
}
// La cible courante si elle est à portée (prise devant soi s'il n'y en a pas), sinon rien.
public static Ennemi archer_cible(float portee) {
    // This can also pick a new target as a side effect, through cible_ou_proche.
    Ennemi e = cible_ou_proche();
    return cible_valide(e) && J.dist2d(e.pos.x, e.pos.z, J.archer.pos.x, J.archer.pos.z) <= portee ? e : null;
}
/// <summary>
/// Strikes every hostile enemy in the same world that lies within portee of its edge, inside the
/// cone set by cos_max around the heading, and in view. It returns the number hit. A cos_max below
/// −1, as the whirlwind passes, makes the cone test never reject anyone.
/// </summary>
static int porter_coup(float mult, float portee, float cos_max) {
    v3 face = face_a();
    int touches = 0;
    for (int i=0; i < J.MAX_ENNEMIS; i++) {
        Ennemi e = J.ennemis[i];
        if (!J.ennemi_hostile(e) || !meme_monde(e)) {
            continue;
        }
        v3 dd = J.sub3(e.pos, J.archer.pos);
        dd.y = 0.0f;
        float d = J.len3(dd);
        // The range is extended by 0.45 × scale, so large creatures can be hit from further away.
        if (d - 0.45f * e.echelle > portee) {
            continue;
        }
        if (d > 0.3f && J.dot3(J.mul3(dd, 1.0f / d), face) < cos_max) {
            continue;
        }
        if (!a_vue(e)) {
            continue;
        }
        float m = mult;
        // The execute effect replaces mult: ×4 below 25 % of max health, ×1.5 otherwise.
        if (effet_coup == 3) {
            m = e.pv < e.pv_max * 0.25f ? 4.0f : 1.5f;
        }
        toucher_ennemi(e, archer_degats_coup() * m, J.add3(e.pos, J.V3(0.0f, 1.1f * e.echelle, 0.0f)), 1, d > 0.01f ? dd : face);
        // Hostility is checked again because the hit just dealt may have killed the enemy.
        if (effet_coup == 1 && J.ennemi_hostile(e)) {
            e.entrave = J.maxf(e.entrave, 2.0f);
            C_hud.hud_chiffre(J.add3(e.pos, J.V3(0.0f, 1.9f * e.echelle, 0.0f)), "Étourdi !", J.C4(1.0f, 0.85f, 0.3f, 1.0f), 1.0f, 0.5f, 0.28f);
        }
        if (effet_coup == 2 && J.ennemi_hostile(e)) {
            archer_affliger(e, 6.0f, archer_degats_coup() * 0.3f, 1);
        }
        touches++;
    }
    if (touches != 0) {
        // Rage gains 5 plus 2 per enemy hit, capped at 100. Example: three hits give +11.
        J.archer.rage = J.minf(100f, J.archer.rage + 5.0f + 2 * touches);
        J.archer.hors_combat = 0.0f;
    }
    return touches;
}
static void lancer_coup(int combo, float mult) {
    Archer a = J.archer;
    // The current target is kept only if it is within 4.5 m. Otherwise the nearest enemy in front
    // within 4.5 m is used, and with neither the character faces the camera yaw.
    Ennemi proche = cible_valide(ennemi_cible) && J.dist2d(ennemi_cible.pos.x, ennemi_cible.pos.z, a.pos.x, a.pos.z) < 4.5f ? ennemi_cible : adversaire_proche(4.5f);
    if (proche != null) {
        v3 vv = J.sub3(proche.pos, a.pos);
        a.cap = J.atan2f_(vv.x, vv.z);
    } else {
        a.cap = a.cam_lacet;
    }
    a.combo = combo;
    // A small non-zero value starts the swing. maj_coups advances only while attaque is above 0.
    a.attaque = 0.001f;
    a.coup_porte = 0;
    mult_coup = mult;
    // effet_coup is cleared here, so callers that want an effect must set it after calling
    // lancer_coup, as the warrior skills do.
    effet_coup = 0;
    a.recharge = combo == 2 ? 0.72f : 0.48f;
    a.tirs++;
    C_son.son_jouer(23, a.pos, 0.9f);
}
/// <summary>
/// Advances melee state each frame. Rage starts draining at 6 per second after 5 s without combat.
/// </summary>
static void maj_coups(float dt) {
    Archer a = J.archer;
    a.combo_fenetre = J.maxf(0.0f, a.combo_fenetre - dt);
    a.hors_combat += dt;
    if (a.hors_combat > 5.0f) {
        a.rage = J.maxf(0.0f, a.rage - 6.0f * dt);
    }
    if (a.attaque > 0.0f) {
        // A swing runs from 0 to 1 over 0.55 s for combo 2 and over 0.42 s otherwise. The hit
        // lands once, when it passes 0.45: about 0.19 s into a normal swing. The end opens a 0.7 s
        // combo window.
        a.attaque += dt / (a.combo == 2 ? 0.55f : 0.42f);
        if (a.coup_porte == 0 && a.attaque >= 0.45f) {
            a.coup_porte = 1;
            porter_coup(mult_coup, 2.5f, 0.42f);
        }
        if (a.attaque >= 1.0f) {
            a.attaque = 0.0f;
            a.combo_fenetre = 0.7f;
        }
    }
    if (a.tourbillon > 0.0f) {
        // The whirlwind takes 0.6 s and hits once at its midpoint: range 3.3, all directions,
        // ×1.4. It uses the same coup_porte flag as the swing.
        a.tourbillon += dt / 0.6f;
        if (a.coup_porte == 0 && a.tourbillon >= 0.5f) {
            a.coup_porte = 1;
            int t = porter_coup(1.4f, 3.3f, -2.0f);
            if (t != 0) {
                C_hud.hud_annoncer(J.fmt("Tourbillon : %d créature%s touchée%s", t, t > 1 ? "s" : "", t > 1 ? "s" : ""), 1.2f);
            }
        }
        if (a.tourbillon >= 1.0f) {
            a.tourbillon = 0.0f;
        }
    }
}
// La cible courante ; sans cible valide, la plus proche devant soi.
static Ennemi cible_ou_proche() {
    if (!cible_valide(ennemi_cible)) {
        Ennemi c = cible_suivante(false);
        if (c != null) {
            choisir_cible(c);
        }
    }
    return ennemi_cible;
}
static Ennemi cible_de_charge() {
    Ennemi e = cible_ou_proche();
    if (!cible_valide(e)) {
        return null;
    }
    float d = J.dist2d(e.pos.x, e.pos.z, J.archer.pos.x, J.archer.pos.z);
    // The charge needs a target from 4.5 to 25 m on the horizontal and in view.
    if (d < 4.5f || d > 25.0f || !a_vue(e)) {
        return null;
    }
    return e;
}
/// <summary>
/// Runs an active charge, marked by charge_t &gt; 0. It ends after 1.4 s, when the target stops
/// being hostile, when blocked inside an instance, or on arrival.
/// </summary>
static void maj_charge(float dt) {
    Archer a = J.archer;
    if (a.charge_t <= 0.0f) {
        return;
    }
    Ennemi e = J.ennemis[a.charge_cible];
    a.charge_t += dt;
    if (!J.ennemi_hostile(e) || a.charge_t > 1.4f) {
        a.charge_t = 0.0f;
        return;
    }
    v3 dir = J.sub3(e.pos, a.pos);
    dir.y = 0.0f;
    float dist = J.len3(dir);
    // The stop distance grows with the target's scale. On arrival the target is stunned 1.5 s,
    // takes half sword damage, and the archer gains 20 rage.
    float arret = 1.3f + 0.45f * e.echelle;
    a.cap = J.atan2f_(dir.x, dir.z);
    if (dist <= arret) {
        a.charge_t = 0.0f;
        e.entrave = J.maxf(e.entrave, 1.5f);
        C_hud.hud_chiffre(J.add3(e.pos, J.V3(0.0f, 1.9f * e.echelle, 0.0f)), "Étourdi !", J.C4(1.0f, 0.85f, 0.3f, 1.0f), 1.0f, 0.5f, 0.28f);
        toucher_ennemi(e, archer_degats_coup() * 0.5f, J.add3(e.pos, J.V3(0.0f, 1.0f, 0.0f)), 1, dir);
        a.rage = J.minf(100f, a.rage + 20.0f);
        a.hors_combat = 0.0f;
        C_son.son_jouer(24, e.pos, 0.8f);
        return;
    }
    // Each step is at most 22 m/s × dt and never passes the stop distance. Example: dt 0.016 gives
    // 0.352 m per frame.
    v3 pas = J.mul3(dir, J.minf(22f * dt, dist - arret) / dist);
    v3 dest = archer_deplacer(a.pos, pas);
    if (J.dans_instance(a.pos)) {
        // Inside an instance, a forbidden passage or solid ground at height 1 at the destination
        // cancels the charge instead of moving.
        if (C_instance.instance_passage_interdit(a.pos, dest) || C_instance.instance_solide(J.V3(dest.x, 1.0f, dest.z))) {
            a.charge_t = 0.0f;
            return;
        }
    }
    dest.y = C_monde.hauteur(dest.x, dest.z);
    a.pos = dest;
    a.vitesse = 9.0f;
    a.vy = 0.0f;
    a.au_sol = true;
    // The reported velocity is 9 m/s along the charge direction. max guards against dividing by
    // zero.
    a.vel = J.mul3(dir, 9.0f / J.maxf(dist, 0.001f));
}
public static Competence competence(int i) {
    if (i < 0 || i >= 8) {
        return null;
    }
    // The class index is clamped into the table, so an out-of-range class reads the nearest valid
    // row.
    return COMPETENCES[J.MIN(J.MAX(J.archer.classe, 0), NB_CLASSES - 1), i];
}
public static float competence_recharge(int i) {
    // i is not range-checked here and must be a valid cooldown index.
    return recharges[i];
}
/// <summary>
/// An affliction of the same kind on the same enemy slot is overwritten, which refreshes it rather
/// than stacking it. Otherwise the first free slot is used, and when all are busy slot 0 is
/// overwritten.
/// </summary>
public static void archer_affliger(Ennemi e, float duree, float degats, int sorte) {
    int slot = -1;
    for (int i=0; i < MAX_AFFL; i++) {
        if (afflictions[i].actif && afflictions[i].e == J.indice(e) && afflictions[i].sorte == sorte) {
            slot = i;
        }
    }
    for (int i=0; slot < 0 && i < MAX_AFFL; i++) {
        if (!afflictions[i].actif) {
            slot = i;
        }
    }
    if (slot < 0) {
        slot = 0;
    }
    afflictions[slot] = new Affliction(true, J.indice(e), e.generation, sorte, duree, 1.0f, degats);
}
static void maj_afflictions(float dt) {
    for (int i=0; i < MAX_AFFL; i++) {
        Affliction aff = afflictions[i];
        if (!aff.actif) {
            continue;
        }
        Ennemi e = J.ennemis[aff.e];
        // A generation mismatch means the slot now holds a different enemy, so the affliction is
        // dropped.
        if (!J.ennemi_hostile(e) || e.generation != aff.gen) {
            aff.actif = false;
            continue;
        }
        aff.t -= dt;
        aff.tic -= dt;
        float cor = J.maxf(e.echelle, 1.0f);
        // A chance of dt × 14 per frame gives about 14 sparks a second. Kind 1 sparks drift down;
        // the others rise.
        if (hasard() < dt * 14.0f) {
            C_druide.effet_etincelle(J.add3(e.pos, J.V3(hasard_entre(-0.4f, 0.4f) * cor, hasard_entre(0.2f, 1.4f) * cor, hasard_entre(-0.4f, 0.4f) * cor)), aff.sorte == 1 ? J.V3(0.0f, -0.6f, 0.0f) : J.V3(hasard_entre(-0.3f, 0.3f), hasard_entre(0.3f, 1.1f), hasard_entre(-0.3f, 0.3f)), 0.6f, aff.sorte == 1 ? 0.022f : 0.03f, aff.sorte == 0 ? 3 : aff.sorte == 1 ? 5 : 6);
        }
        if (aff.tic <= 0.0f) {
            aff.tic += 1.0f;
            toucher_ennemi(e, aff.degats, J.add3(e.pos, J.V3(0.0f, 0.9f * cor, 0.0f)), 1, J.V3(0.0f, 0.0f, 0.0f));
        }
        if (aff.t <= 0.0f) {
            aff.actif = false;
        }
    }
}
public static bool archer_competence(int i) {
    Competence c = competence(i);
    if (c == null || J.archer.mort) {
        return false;
    }
    if (J.archer.niveau < c.niveau) {
        C_hud.hud_annoncer(J.fmt("%s : niveau %d requis.", c.nom, c.niveau), 1.4f);
        return false;
    }
    if (recharges[i] > 0.0f) {
        // The remaining cooldown is rounded up for display. Example: 2.3 s shows as 3 s.
        C_hud.hud_annoncer(J.fmt("%s : encore %d s.", c.nom, (int)(recharges[i] + 0.99f)), 1.0f);
        return false;
    }
    if (J.archer.classe == CLASSE_DRUIDE) {
        if (!C_druide.druide_competence(i)) {
            return false;
        }
        // For druids the cooldown starts only if the druid skill reports success.
        recharges[i] = c.recharge;
        return true;
    }
    if (J.archer.classe == CLASSE_GUERRIER) {
        if (J.archer.rage < c.rage) {
            C_hud.hud_annoncer(J.fmt("%s : il faut %d de rage.", c.nom, c.rage), 1.2f);
            return false;
        }
        // No new warrior skill starts while a swing, charge or whirlwind is in progress, so they
        // never overlap.
        if (J.archer.attaque > 0.0f || J.archer.charge_t > 0.0f || J.archer.tourbillon > 0.0f) {
            return false;
        }
        switch (i) {
        case 0:
            lancer_coup(2, 2.5f);
            C_son.son_jouer(23, J.archer.pos, 1.3f);
            break;
        case 1: {
            Ennemi cible = cible_de_charge();
            if (cible == null) {
                C_hud.hud_annoncer("Charge : choisissez une cible entre 5 et 25 m.", 1.4f);
                // This return comes before the rage cost and cooldown, so a failed charge costs
                // nothing.
                return false;
            }
            J.archer.charge_cible = J.indice(cible);
            J.archer.charge_t = 0.001f;
            C_son.son_jouer(3, J.archer.pos, 1.2f);
            C_hud.hud_annoncer("Charge !", 0.8f);
            break;
        }
        case 2:
            J.archer.tourbillon = 0.001f;
            J.archer.coup_porte = 0;
            J.archer.cap = J.archer.cam_lacet;
            C_son.son_jouer(16, J.archer.pos, 1.0f);
            break;
        case 3:
            preparer_attaque(1e9f);
            lancer_coup(1, 1.2f);
            effet_coup = 1;
            C_son.son_jouer(24, J.archer.pos, 1.0f);
            break;
        case 4:
            cri_t = 10.0f;
            J.archer.rage = J.minf(100f, J.archer.rage + 25.0f);
            J.archer.eclat = 0.8f;
            J.archer.hors_combat = 0.0f;
            C_hud.hud_annoncer("Cri de guerre ! Vos coups redoublent.", 1.4f);
            C_son.son_jouer(6, J.archer.pos, 0.8f);
            break;
        case 5:
            preparer_attaque(1e9f);
            lancer_coup(0, 0.8f);
            effet_coup = 2;
            C_son.son_jouer(23, J.archer.pos, 1.2f);
            break;
        case 6: {
            // The amount healed is 30 % of max health, capped at what is missing, and is worked
            // out before health changes. Example: 170 of 200 heals 30, not 60.
            float gagne = J.minf(J.archer.pv_max * 0.3f, J.archer.pv_max - J.archer.pv);
            J.archer.pv = J.minf(J.archer.pv_max, J.archer.pv + J.archer.pv_max * 0.3f);
            C_hud.hud_chiffre(J.add3(J.archer.pos, J.V3(0.3f, 2.1f, 0.0f)), J.fmt("+%d", (int)(gagne + 0.5f)), J.C4(0.45f, 1.0f, 0.5f, 1.0f), 1.3f, 0.9f, 0.34f);
            for (int i2=0; i2 < 18; i2++) {
                C_druide.effet_etincelle(J.add3(J.archer.pos, J.V3(hasard_entre(-0.5f, 0.5f), hasard_entre(0.2f, 1.7f), hasard_entre(-0.5f, 0.5f))), J.V3(0.0f, 0.9f, 0.0f), 1.0f, 0.03f, 9);
            }
            C_son.son_jouer(7, J.archer.pos, 1.0f);
            break;
        }
        case 7:
            preparer_attaque(1e9f);
            lancer_coup(2, 1.5f);
            effet_coup = 3;
            C_son.son_jouer(23, J.archer.pos, 1.4f);
            break;
        }
        // Rage is spent and the cooldown set only after a skill in the switch ran.
        J.archer.rage -= c.rage;
        recharges[i] = c.recharge;
        return true;
    }
    // Every archer skill except the trap needs a target in range and in view when one exists.
    if (i != 2 && !preparer_attaque(PORTEE_TAB)) {
        return false;
    }
    switch (i) {
    case 0:
        tirer_fleche(0.0f, 3.0f);
        C_son.son_jouer(0, J.archer.pos, 1.3f);
        break;
    case 1:
        // Five arrows spread 0.09 rad apart, from −0.18 to +0.18.
        for (int k=-2; k <= 2; k++) {
            tirer_fleche(k * 0.09f, 0.8f);
        }
        J.archer.tirs -= 4;
        C_son.son_jouer(16, J.archer.pos, 1.0f);
        break;
    case 2: {
        int slot = 0;
        // With up to three traps, this picks the first free slot, or else the one with the largest
        // vie. Example: all active with vie 10, 40, 20 replaces slot 1. A trap's vie restarts when
        // it triggers.
        for (int j=1; j < 3; j++) {
            if (pieges[slot].actif && (!pieges[j].actif || pieges[j].vie > pieges[slot].vie)) {
                slot = j;
            }
        }
        if (!pieges[0].actif) {
            slot = 0;
        }
        pieges[slot] = new Piege(true, false, J.archer.pos, 0.0f);
        C_son.son_jouer(13, J.archer.pos, 0.6f);
        C_hud.hud_annoncer("Piège posé.", 1.0f);
        break;
    }
    case 3:
        tirer_fleche_effet(0.0f, 1.6f, FL_FEU);
        C_son.son_jouer(0, J.archer.pos, 1.1f);
        break;
    case 4:
        tirer_fleche_effet(0.0f, 1.2f, FL_GIVRE);
        C_son.son_jouer(0, J.archer.pos, 1.1f);
        break;
    case 5: {
        Fleche a = tirer_fleche_effet(0.0f, 1.0f, FL_SIMPLE);
        Fleche b = tirer_fleche_effet(0.0f, 1.0f, FL_SIMPLE);
        // The two arrows are offset sideways, perpendicular to the heading, and 0.05 m apart in
        // height. Both are still guided if there is a target.
        v3 d = J.V3(J.cosf_(J.archer.cap) * 0.12f, 0.05f, (-J.sinf_(J.archer.cap)) * 0.12f);
        a.pos = J.add3(a.pos, d);
        b.pos = J.sub3(b.pos, d);
        J.archer.tirs--;
        C_son.son_jouer(16, J.archer.pos, 0.8f);
        break;
    }
    case 6:
        tirer_fleche_effet(0.0f, 2.2f, FL_PERCE);
        C_son.son_jouer(0, J.archer.pos, 1.5f);
        break;
    case 7: {
        v3 dest = cible_valide(ennemi_cible) ? ennemi_cible.pos : J.add3(J.archer.pos, J.V3(J.sinf_(J.archer.cap) * 15.0f, 0.0f, J.cosf_(J.archer.cap) * 15.0f));
        pluie.actif = true;
        pluie.pos = dest;
        pluie.volees = 4;
        pluie.minuterie = 0.35f;
        for (int n=-1; n <= 1; n++) {
            // These three arrows do no damage and only fly upward as the visual launch. The damage
            // comes from maj_pluie.
            Fleche a = tirer_fleche_effet(n * 0.15f, 0.0f, FL_DECOR);
            a.vel = J.add3(J.mul3(a.vel, 0.6f), J.V3(0.0f, 22.0f, 0.0f));
        }
        J.archer.tirs -= 2;
        C_son.son_jouer(16, J.archer.pos, 1.2f);
        break;
    }
    }
    recharges[i] = c.recharge;
    // A shared 0.55 s delay after any archer skill, separate from the skill's own cooldown.
    J.archer.recharge = 0.55f;
    J.archer.tension = 0.0f;
    return true;
}
static float cri_bonus() {
    if (!(cri_t > 0.0f)) {
        return 1.0f;
    }
    return 1.2f;
}
// Dégâts d'une flèche, base aussi des sorts du druide : niveau, agilité (+2 % le point), arme portée.
public static float archer_degats_fleche() {
    return DEGATS_FLECHE * (1.0f + DEGATS_PAR_NIVEAU * (J.MAX(J.archer.niveau, 1) - 1)) * (1.0f + 0.02f * agilite_eq) * C_objets.bonus_arme();
}
// Dégâts d'un coup d'épée : un peu plus qu'une flèche, +20 % sous le cri de guerre.
public static float archer_degats_coup() {
    return archer_degats_fleche() * 1.1f * cri_bonus();
}
// Armure de la classe : celle du guerrier est renforcée.
public static int archer_armure_classe() {
    return J.archer.classe == CLASSE_GUERRIER ? 10 + 5 * J.MAX(J.archer.niveau, 1) : 0;
}
// Part des dégâts arrêtée par l'armure (objets et classe), 75 % au plus.
public static float archer_reduction_armure() {
    float arm = armure_eq + archer_armure_classe();
    // Example: armour 60 at level 5 gives 60 / (60 + 200) ≈ 0.23. The result approaches 0.75 only
    // with very high armour.
    return J.minf(0.75f, arm / (arm + 100.0f + 20.0f * J.MAX(J.archer.niveau, 1)));
}
/// <summary>
/// The first volley falls 0.35 s after the cast and the rest 0.5 s apart. Four volleys take 1.85 s.
/// Each volley directly deals 60 % of arrow damage to every hostile in the same world within 5.5 m
/// of the centre.
/// </summary>
static void maj_pluie(float dt) {
    if (!pluie.actif) {
        return;
    }
    pluie.minuterie -= dt;
    if (pluie.minuterie > 0.0f) {
        return;
    }
    pluie.minuterie = 0.5f;
    for (int k=0; k < 12; k++) {
        float angle = hasard() * J.TAU;
        // The square root of a uniform number spreads the falling arrows evenly over the 5 m disc
        // instead of crowding them at the centre.
        float rayon = J.sqrtf_(hasard()) * 5.0f;
        v3 dep = J.add3(pluie.pos, J.V3(J.cosf_(angle) * rayon, 16.0f + hasard() * 3.0f, J.sinf_(angle) * rayon));
        Fleche f = fleches[prochaine_fleche];
        prochaine_fleche = (prochaine_fleche + 1) % MAX_FLECHES;
        J.raz<Fleche>(f);
        v3 vit = J.V3(hasard_entre(-1.0f, 1.0f), -38.0f, hasard_entre(-1.0f, 1.0f));
        f.actif = true;
        f.pos = dep;
        f.vel = vit;
        f.sur = -1;
        f.guide = -1;
        f.effet = FL_DECOR;
        f.monde = J.m4_mul(J.m4_translation(dep), J.m4_aligner_y(J.norm3(vit)));
    }
    for (int i=0; i < J.MAX_ENNEMIS; i++) {
        Ennemi e = J.ennemis[i];
        if (!J.ennemi_hostile(e) || e.instance != C_instance.en_instance) {
            continue;
        }
        if (J.dist2d(e.pos.x, e.pos.z, pluie.pos.x, pluie.pos.z) > 5.5f) {
            continue;
        }
        toucher_ennemi(e, archer_degats_fleche() * 0.6f, J.add3(e.pos, J.V3(0.0f, 1.0f * J.maxf(e.echelle, 1.0f), 0.0f)), 1, J.V3(0.0f, -1.0f, 0.0f));
    }
    C_son.son_jouer(1, pluie.pos, 0.8f);
    if (--pluie.volees <= 0) {
        pluie.actif = false;
    }
}
/// <summary>
/// Also the per-frame timer for afflictions, the rain, druid effects, the war cry, the eight
/// cooldowns, potions and meals.
/// </summary>
static void maj_pieges(float dt) {
    maj_afflictions(dt);
    maj_pluie(dt);
    C_druide.effets_maj(dt);
    cri_t = J.maxf(0.0f, cri_t - dt);
    for (int k=0; k < 8; k++) {
        recharges[k] = J.maxf(0.0f, recharges[k] - dt);
    }
    C_objets.recharge_potion = J.maxf(0.0f, C_objets.recharge_potion - dt);
    C_objets.repas_maj(dt);
    for (int i=0; i < 3; i++) {
        Piege p = pieges[i];
        if (!p.actif) {
            continue;
        }
        p.vie += dt;
        if (p.declenche) {
            // A triggered trap stays visible 2.5 s after firing. An untriggered one expires after
            // 90 s.
            if (p.vie > 2.5f) {
                p.actif = false;
            }
            continue;
        }
        if (p.vie > 90.0f) {
            p.actif = false;
            continue;
        }
        for (int j=0; j < J.MAX_ENNEMIS; j++) {
            Ennemi e = J.ennemis[j];
            if (!J.ennemi_hostile(e)) {
                continue;
            }
            // The trigger radius is 1 m × scale, with a scale under 1 counted as 1. Only the first
            // enemy found is caught: stunned 5 s and dealt 1.6 × arrow damage.
            if (J.dist2d(e.pos.x, e.pos.z, p.pos.x, p.pos.z) > 1.0f * J.maxf(e.echelle, 1.0f)) {
                continue;
            }
            p.declenche = true;
            p.vie = 0.0f;
            e.entrave = 5.0f;
            C_son.son_jouer(13, p.pos, 1.2f);
            C_hud.hud_annoncer(J.fmt("%s est pris au piège !", C_ennemis.ennemi_nom(e)), 1.4f);
            toucher_ennemi(e, archer_degats_fleche() * 1.6f, J.add3(e.pos, J.V3(0.0f, 0.4f, 0.0f)), 1, J.V3(0.0f, 0.0f, 0.0f));
            break;
        }
    }
}
static void dessiner_pieges() {
    for (int i=0; i < 3; i++) {
        Piege p = pieges[i];
        if (!p.actif) {
            continue;
        }
        v3 o = J.V3(p.pos.x, C_monde.hauteur(p.pos.x, p.pos.z) + 0.02f, p.pos.z);
        J.dessiner(m_piege_base, mt_piege, J.m4_translation(o), J.RVB(1.0f, 1.0f, 1.0f));
        for (int k=0; k < 10; k++) {
            float a = J.TAU * k / 10.0f;
            // After triggering, c rises from 0 to 1 over 0.125 s and tilts the ten teeth from −0.3
            // to −1.3, closing the jaws.
            float c = p.declenche ? J.minf(1.0f, p.vie * 8.0f) : 0.0f;
            UnityEngine.Matrix4x4 mo = J.m4_mul(J.m4_translation(J.add3(o, J.V3(J.sinf_(a) * 0.24f, 0.05f, J.cosf_(a) * 0.24f))), J.m4_mul(J.m4_rot_y(a), J.m4_trs(J.V3(0.0f, 0.0f, 0.0f), J.V3(-0.3f - 1.0f * c, 0.0f, 0.0f), J.V3(1.0f, 1.0f, 1.0f))));
            J.dessiner(m_piege_dent, mt_piege, mo, J.RVB(1.0f, 1.0f, 1.0f));
        }
    }
}
static void effet_fleche(Fleche f, Ennemi e) {
    // Enemies that are no longer hostile are skipped. Fire adds a 4 s burn of 35 % arrow damage
    // per tick; frost stuns for at least 3 s.
    if (!J.ennemi_hostile(e)) {
        return;
    }
    if (f.effet == FL_FEU) {
        archer_affliger(e, 4.0f, archer_degats_fleche() * 0.35f, 0);
        C_hud.hud_chiffre(J.add3(e.pos, J.V3(0.0f, 1.9f * J.maxf(e.echelle, 1.0f), 0.0f)), "En flammes !", J.C4(1.0f, 0.55f, 0.15f, 1.0f), 1.0f, 0.5f, 0.24f);
    }
    if (f.effet == FL_GIVRE) {
        e.entrave = J.maxf(e.entrave, 3.0f);
        C_hud.hud_chiffre(J.add3(e.pos, J.V3(0.0f, 1.9f * J.maxf(e.echelle, 1.0f), 0.0f)), "Gelé !", J.C4(0.6f, 0.85f, 1.0f, 1.0f), 1.0f, 0.5f, 0.26f);
        for (int k=0; k < 14; k++) {
            C_druide.effet_etincelle(J.add3(e.pos, J.V3(hasard_entre(-0.5f, 0.5f), hasard_entre(0.0f, 1.2f), hasard_entre(-0.5f, 0.5f))), J.V3(0.0f, hasard_entre(0.0f, 0.5f), 0.0f), 1.2f, 0.020f * 1.75f, 4);
        }
    }
}
}
