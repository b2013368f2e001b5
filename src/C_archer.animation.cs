public static partial class C_archer
{
  // ==== ANIMATION ====
  static void animer(float dt)
  {
    // A is the archer being posed; its allure v drives stride amplitude, the walk-to-run blend and
    // step cadence below.
    Archer a = A;
    float v = a.allure;

    // amorti : cap lissé, vitesse adoucie
    if (!C.cap_ok) { C.cap_vis = a.cap; C.cap_vis_v = 0; C.cap_ok = true; }
    else J.amortir_angle(ref C.cap_vis, ref C.cap_vis_v, a.cap, 26, dt);
    // Bounds the smoothed heading: once its magnitude passes 100 radians, whole turns are
    // subtracted to bring it into [0, TAU). The model keeps the same facing and float precision is
    // kept.
    if (J.absf(C.cap_vis) > 100f) C.cap_vis -= J.TAU * J.floorf_(C.cap_vis / J.TAU);
    // amp targets 1 from allure 1.1 upward; allure 0.55 targets 0.5. It scales every gait motion
    // below.
    C.amp = J.lerpf(C.amp, clampf(v / 1.1f, 0f, 1f), J.taux(8, dt));
    // crs is the walk-to-run blend. It targets 0 up to allure 2.3 and 1 from allure 4.5, so allure
    // 3.4 targets 0.5.
    C.crs = J.lerpf(C.crs, clampf((v - 2.3f) / 2.2f, 0f, 1f), J.taux(5, dt));
    // The air weight eases faster toward 0 on touchdown (rate 18) than toward 1 on takeoff (rate
    // 10).
    C.air = J.lerpf(C.air, a.au_sol ? 0f : 1f, J.taux(a.au_sol ? 18 : 10, dt));
    // Height of the body origin above terrain, never negative. It feeds the peak-height tracking
    // and the airborne leg tuck (lrat).
    float hauteurAuDessus = J.maxf(0f, a.pos.y - C_monde.hauteur(a.pos.x, a.pos.z));

    // vitesse verticale lissée
    if (dt > 0) C.vy_est = J.lerpf(C.vy_est, clampf((a.pos.y - C.y_prec) / dt, -30f, 30f), J.taux(15f, dt));
    // Stored only after vy_est has used it, so on the next call it holds the previous frame's
    // height.
    C.y_prec = a.pos.y;
    // atterrissage en proportion de la hauteur de chute, la flexion en cours est conservée
    if (!a.au_sol) { C.h_max = J.maxf(C.h_max, hauteurAuDessus); C.air_t += dt; }
    // A landing starts on the first grounded frame after more than 0.08 s in the air. Strength is
    // 0.3 + h_max/1.1, clamped to [0.3, 1.4], so a 0.55 drop gives 0.8. The crouch in progress is
    // kept in atter_reste.
    if (a.au_sol && !C.sol_prec && C.air_t > 0.08f) { C.atter_reste = C.accroupi; C.atter_f = clampf(0.3f + C.h_max / 1.1f, 0.3f, 1.4f); C.atter_t = 0f; }
    // The reset comes after the landing test, which needs the airborne values.
    if (a.au_sol) { C.h_max = 0f; C.air_t = 0f; }
    // atter_t keeps growing after the pulse, and the curve below fades on its own.
    C.sol_prec = a.au_sol; C.atter_t += dt;
    // The landing pulse ramps up through lisse over the first 0.09 s, then comes down through 1 -
    // lisse over the next 0.42 s, scaled by atter_f.
    float aimp = C.atter_f * (C.atter_t < 0.09f ? lisse(C.atter_t / 0.09f) : 1f - lisse((C.atter_t - 0.09f) / 0.42f));
    // The crouch held at touchdown decays by e^(-6t), about 0.55 after 0.1 s. Taking the larger
    // value keeps a second landing from snapping the legs straight.
    aimp = J.maxf(aimp, C.atter_reste * J.expf_(-6f * C.atter_t));
    C.accroupi = aimp;

    // cro is the crouch weight that bends legs, lowers arms and pitches the torso below.
    float cro = aimp;

    // couplage mouvement : accélération lissée, inclinaison dans les virages
    if (dt > 0)
    {
      // Acceleration counts as zero during an attack or whirl, so those moves do not tilt the
      // torso. Otherwise it is clamped to ±40.
      float acc = a.attaque > 0 || a.tourbillon > 0 ? 0f : clampf((v - C.v_prec) / dt, -40f, 40f);
      C.acc = J.lerpf(C.acc, acc, J.taux(6f, dt));
      // Turn rate comes from the heading damper's velocity, so it is already smooth.
      float dcap = C.cap_vis_v;
      // Roll leans into turns in proportion to turn rate times allure, capped at ±0.2 rad.
      C.roulis = J.lerpf(C.roulis, clampf(-dcap * v * 0.0085f, -0.2f, 0.2f), J.taux(5f, dt));
    }
    // v_prec is updated even when dt is zero, so the next acceleration compares against this
    // frame.
    C.v_prec = v; C.cap_prec = a.cap;

    // e is run blend times amplitude, so it is 0 when standing even while crs still lags.
    float c = C.amp, e = C.crs * C.amp;
    float au = C.air;
    // cadence du pas selon l'allure
    float fq = J.lerpf(1.05f + 0.2f * v, 1.6f + 0.215f * v, C.crs);
    // fq acts as distance per gait cycle, so j2t is cycles per second. Walking at allure 1 gives
    // 1/1.25 = 0.8; running at allure 5 with crs 1 gives 5/2.675 ≈ 1.87.
    float j2t = v / fq;
    // en l'air les jambes ralentissent
    a.phase += dt * J.TAU * j2t * (a.au_sol ? 1 : 0.35f) + dt * 0.5f * (1f - c);
    // 6283.1855 is 1000 full turns, so the wrap removes whole cycles without a visible jump. The
    // 0.5·(1−c) term above keeps the phase creeping while standing.
    if (a.phase > 6283.1855f) a.phase -= 6283.1855f;
    float k = a.phase;

    // The model turns by the smoothed heading and leans by the turn roll.
    J.N(C.mo, C.modele).rot.y = C.cap_vis;
    J.N(C.mo, C.modele).rot.z = C.roulis;

    // sl is the left leg's position in its cycle, in [0, 1). qj is the right leg half a cycle
    // away, wrapped: sl 0.7 gives qj 0.2.
    float pj = k / J.TAU; float sl = pj - J.floorf_(pj), qj = sl + 0.5f; if (qj >= 1f) qj -= 1f;
    // Leg swing scales with amplitude and vanishes when fully airborne.
    float jam = c * (1f - au);
    PoseJambe p1 = jambe_melee(sl, C.crs, jam), p2 = jambe_melee(qj, C.crs, jam);
    // lrat deepens the air tuck as height nears 1.15. landT starts near 1 when leaving the ground
    // and fades over 0.15 s of air time.
    float lrat = lisse(hauteurAuDessus / 1.15f), landT = 1f - lisse(C.air_t / 0.15f);
    PoseJambe pj1 = new PoseJambe(-0.22f - 0.6f * lrat, 0.22f + 1.1f * lrat, 0.3f + 0.3f * landT, 0);
    PoseJambe pj2 = new PoseJambe(0.12f - 0.42f * lrat, 0.3f + 0.95f * lrat, 0.4f + 0.3f * landT, 0);
    // Each leg blends from its gait pose toward its air pose by the air weight.
    p1.hanche = J.lerpf(p1.hanche, pj1.hanche, au); p1.genou = J.lerpf(p1.genou, pj1.genou, au); p1.pied = J.lerpf(p1.pied, pj1.pied, au);
    p2.hanche = J.lerpf(p2.hanche, pj2.hanche, au); p2.genou = J.lerpf(p2.genou, pj2.genou, au); p2.pied = J.lerpf(p2.pied, pj2.pied, au);
    // position basse à l'atterrissage
    p1.hanche -= 0.6f * cro; p1.genou += 1.15f * cro; p1.pied -= 0.1f * cro;
    // The crouch bends the left leg slightly more than the right.
    p2.hanche -= 0.52f * cro; p2.genou += 1f * cro; p2.pied -= 0.08f * cro;
    J.N(C.mo, C.cuisse_g).rot.x = p1.hanche; J.N(C.mo, C.genou_g).rot.x = p1.genou; J.N(C.mo, C.cuisse_d).rot.x = p2.hanche; J.N(C.mo, C.genou_d).rot.x = p2.genou;
    float abd = 0.035f * c * (1f - au);
    // Each thigh splays outward while swinging and turns slightly inward (factor −0.6) when its
    // appui is 1. In the air both spread a little with lrat.
    J.N(C.mo, C.cuisse_g).rot.z = abd * J.lerpf(1f, -0.6f, p1.appui) + 0.06f * au * lrat;
    J.N(C.mo, C.cuisse_d).rot.z = -abd * J.lerpf(1f, -0.6f, p2.appui) - 0.06f * au * lrat;
    // The foot angle subtracts hip plus knee from HALF_PI, then adds the pose's own foot offset.
    J.N(C.mo, C.pied_g).rot.x = J.HALF_PI - (p1.hanche + p1.genou) + p1.pied;
    J.N(C.mo, C.pied_d).rot.x = J.HALF_PI - (p2.hanche + p2.genou) + p2.pied;

    // Pelvis height follows the taller of the two legs as computed by hauteur_jambe.
    float w = J.maxf(hauteur_jambe(p1), hauteur_jambe(p2));
    // flexion de course entre deux appuis
    float fl = C.crs * jam * 0.07f * (1f - J.maxf(p1.appui, p2.appui));
    Noeud ba = J.N(C.mo, C.bassin);
    // In the air the pelvis height blends toward a fixed 0.98. On the ground it adds the small
    // between-steps run bounce.
    ba.pos.y = J.lerpf(w + fl, 0.98f, au);
    // balancement du bassin (latéral, lacet, roulis, tangage)
    float u = J.TAU * sl;
    // All pelvis sway below is scaled by balancement, which is 0 when standing or fully airborne.
    float balancement = c * (1f - au);
    // Side shift peaks at 0.021 while walking and is cut to 40% of that when running.
    ba.pos.x = 0.021f * J.sinf_(u - 0.31f) * balancement * (1f - 0.6f * C.crs);
    float yaw = -J.RAD(J.lerpf(4.5f, 5.5f, C.crs)) * J.cosf_(u) * balancement;
    ba.rot.y = yaw;
    ba.rot.z = J.RAD(J.lerpf(4.5f, 3f, C.crs)) * J.sinf_(u + 0.3f) * balancement;
    ba.rot.x = J.RAD(1.5f) * J.cosf_(2f * u) * balancement;
    // torse adds an extra counter-rotation, 6° walking to 12° running, on top of the opposite of
    // the pelvis yaw.
    float torse = -yaw - J.RAD(J.lerpf(6, 12f, C.crs)) * J.cosf_(u) * -balancement * 1f;
    float rig = J.lerpf(260, 340, C.crs), zet = 0.8f;
    // These treat the arm spring as a driven oscillator. wnl is the step frequency over the
    // shoulder's natural frequency √rig. The elbow spring has 0.8·rig stiffness and 0.9 damping,
    // which gives its ratio azet = 0.9·zet/√0.8.
    float wn = J.TAU * j2t, wnl = wn / J.sqrtf_(rig), wnt = wn / J.sqrtf_(rig * 0.8f), azet = 0.9f * zet / J.sqrtf_(0.8f);
    // trl and trt are the oscillator's phase lag in cycles. Adding them to the target phase lets
    // the lagging spring swing on time. Walking at 0.8 cycles/s gives wnl ≈ 0.31 and trl ≈ 0.08.
    float trl = J.atan2f_(2f * zet * wnl, 1f - wnl * wnl) / J.TAU, trt = J.atan2f_(2f * azet * wnt, 1f - wnt * wnt) / J.TAU;
    // ampl is the reciprocal of the oscillator's gain. Multiplying the swing by it offsets damping
    // losses; the walking case above gives about 1.03.
    float ampl = J.sqrtf_((1f - wnl * wnl) * (1f - wnl * wnl) + 4f * zet * zet * wnl * wnl);
    float ampt = J.sqrtf_((1f - wnt * wnt) * (1f - wnt * wnt) + 4f * azet * azet * wnt * wnt);
    // ptdl offsets the arm phase from the leg cycle: 0.9 cycle walking, 0.8 running.
    float ptdl = J.lerpf(0.9f, 0.8f, C.crs);
    float prb = -J.cosf_(J.TAU * (sl - ptdl + trl)), prb2 = -J.cosf_(J.TAU * (qj - ptdl + trl));
    float pcp = -J.cosf_(J.TAU * (sl - ptdl + trt)), pcp2 = -J.cosf_(J.TAU * (qj - ptdl + trt));
    // Arm amplitudes here are in degrees and converted by RAD below.
    float ampBras = J.lerpf(2.0f, 5f, C.crs);
    float ampCoude = J.lerpf(16f, 40f, C.crs) * ampl;
    float ampCoudeT = J.lerpf(29f, 88f, C.crs), ampCoudeTAv = J.lerpf(9f, 12f, C.crs) * ampt;
    // Each arm's swing follows its own leg's cycle, scaled by balancement.
    float brg = -J.RAD(ampBras + ampCoude * prb) * balancement;
    float brd = -J.RAD(ampBras + ampCoude * prb2) * balancement;
    // With no stride amplitude the elbow rests at 12°; c blends it toward the swinging value.
    float cog = -J.RAD(J.lerpf(12f, ampCoudeT + ampCoudeTAv * pcp, c));
    float cod = -J.RAD(J.lerpf(12f, ampCoudeT + ampCoudeTAv * pcp2, c));
    // bras levés en l'air et à l'atterrissage
    brg += au * (-0.3f - 0.45f * lrat * (C.vy_est > 0 ? 1f : 0.6f)) - 0.35f * cro;
    // In the air the arms lift more while rising (vy_est > 0) than while falling (60%). The
    // landing crouch lowers them.
    brd += au * (-0.2f - 0.35f * lrat * (C.vy_est > 0 ? 1f : 0.6f)) - 0.3f * cro;
    cog += au * (-0.45f) - 0.3f * cro; cod += au * (-0.45f) - 0.3f * cro;
    // dynamique secondaire sur les bras : ressort amorti
    if (dt > 0 && dt < 0.2f)
    {
      // amo = 2·√raid·zet is the damping for ratio zet at unit mass. The springs are skipped when
      // dt is zero or 0.2 s or more, which holds their last state.
      float raid = rig, amo = 2f * J.sqrtf_(raid) * zet;
      ressort(ref C.bras[0], ref C.bras_v[0], brg, raid, amo, dt);
      ressort(ref C.bras[1], ref C.bras_v[1], brd, raid, amo, dt);
      ressort(ref C.coude[0], ref C.coude_v[0], cog, raid * 0.8f, amo * 0.9f, dt);
      ressort(ref C.coude[1], ref C.coude_v[1], cod, raid * 0.8f, amo * 0.9f, dt);
    }
    // From here on the arms use the spring outputs, not the targets computed above.
    float bras_g = C.bras[0], bras_d = C.bras[1], ccG = C.coude[0], ccD = C.coude[1];

    float bG = 0.08f + 0.06f * e + au * (0.22f + 0.25f * lrat) + 0.25f * cro;
    // Forward lean grows with walk, run and acceleration (clamped to −0.12…0.14). The crouch and
    // the airborne tuck add to it.
    float pit = J.RAD(3) * c + J.RAD(9) * e + clampf(C.acc * 0.012f, -0.12f, 0.14f) + 0.3f * cro + 0.08f * au * lrat;
    // Aiming (visee) blends the pitch back to upright.
    J.N(C.mo, C.buste).rot.x = J.lerpf(pit, 0.0f, a.visee);
    // A ±0.02 sway from game time, added to one arm and subtracted from the other.
    float oscillation = J.sinf_((float)J.temps_jeu * 2f) * 0.02f;
    // suivi du tangage de la caméra
    float camY = -a.cam_tangage * 0.8f;
    // micromouvements au repos : respiration
    float temps = (float)J.temps_jeu; float inRepos = (1f - c) * (1f - a.visee) * (1f - au);
    // While running, each shoulder twists in y mostly when its arm is behind (negative swing),
    // less when ahead.
    float respiration = inRepos * 0.035f * J.sinf_(temps * 0.8f), micG = 0.22f * e * (1f - au) * J.maxf(0, -bras_g) - 0.05f * e * J.maxf(0, bras_g), micD = 0.22f * e * (1f - au) * J.maxf(0, -bras_d) - 0.05f * e * J.maxf(0, bras_d);
    // When aiming, the left arm rises to −HALF_PI plus camY, so the bow follows the camera pitch.
    J.N(C.mo, C.epaule_g).rot = J.V3(J.lerpf(bras_g + oscillation + respiration, -J.HALF_PI + camY, a.visee), J.lerpf(micG, 0.25f, a.visee), J.lerpf(bG + 0.02f * inRepos, 0f, a.visee));
    J.N(C.mo, C.coude_g).rot.x = J.lerpf(ccG - 0.06f * inRepos * (1f + J.sinf_(temps * 0.8f + 0.6f)), 0f, a.visee);
    J.N(C.mo, C.epaule_d).rot = J.V3(J.lerpf(bras_d - oscillation - respiration, -J.HALF_PI + camY, a.visee), J.lerpf(-micD, -1.75f, a.visee), J.lerpf(-bG - 0.02f * inRepos, 0f, a.visee));
    // When aiming, the right elbow folds in z from 1.9 to 2.75 as tension rises.
    J.N(C.mo, C.coude_d).rot = J.V3(J.lerpf(ccD, 0f, a.visee), 0f, J.lerpf(0f, J.lerpf(1.9f, 2.75f, a.tension), a.visee));
    J.N(C.mo, C.arc).rot.x = 0f;
    J.N(C.mo, C.poignet_g).rot.x = a.classe == CLASSE_GUERRIER ? 0f : J.lerpf(-0.55f, 0f, a.visee);
    // The release and parry timers count down here, clamped at 0, only on frames with dt > 0.
    if (dt > 0) { a.lacher = J.maxf(0, a.lacher - dt); a.parade = J.maxf(0, a.parade - dt); }
    if (a.classe == CLASSE_ARCHER && a.lacher > 0f)
    {
      // fw is lacher/0.32 eased by 3x² − 2x³. At lacher 0.16, fw is 0.5.
      float fw = a.lacher / 0.32f; fw = fw * fw * (3f - 2f * fw);
      Noeud epD = J.N(C.mo, C.epaule_d);
      // The release recoil is added on top of the aim pose and scaled by visee.
      epD.rot = J.V3(epD.rot.x - 0.08f * fw * a.visee, epD.rot.y - 0.3f * fw * a.visee, epD.rot.z);
      Noeud coD2 = J.N(C.mo, C.coude_d);
      coD2.rot = J.V3(coD2.rot.x, coD2.rot.y, coD2.rot.z + 0.45f * fw * a.visee);
      // recul du poignet au lâcher
      J.N(C.mo, C.poignet_g).rot.x += 0.16f * fw * a.visee;
      J.N(C.mo, C.epaule_g).rot = J.add3(J.N(C.mo, C.epaule_g).rot, J.V3(-0.05f * fw * a.visee, 0, 0));
    }
    // Torso yaw goes to −0.3 when aiming. Its roll cancels 80% of the pelvis roll.
    J.N(C.mo, C.buste).rot = J.V3(J.N(C.mo, C.buste).rot.x, J.lerpf(torse, -0.3f, a.visee), -0.8f * J.N(C.mo, C.bassin).rot.z);
    // The head cancels 70% of the torso pitch and turns against the torso yaw. When aiming it
    // follows camY instead.
    J.N(C.mo, C.tete).rot = J.V3(J.lerpf(-pit * 0.7f, -camY * 0.4f, a.visee), J.lerpf(-0.45f * torse, 0.28f, a.visee), 0);

    // corde tendue selon la visée et la tension
    float ipt = 0.2f + 0.42f * a.visee * a.tension; v3 nto = J.V3(0, ipt, 0);
    // Both string halves run from the bow tips at z = ±0.62 to the nock point, which moves from
    // 0.2 to 0.62 in y at full aim and full tension.
    J.mo_segment(C.mo, C.corde_haut, J.V3(0, 0.2f, 0.62f), nto);
    J.mo_segment(C.mo, C.corde_bas, J.V3(0, 0.2f, -0.62f), nto);
    // The nocked arrow shows only when visee is above 0.6 and recharge is below 0.25.
    J.N(C.mo, C.fleche_encochee).visible = a.visee > 0.6f && a.recharge < 0.25f;
    J.N(C.mo, C.fleche_encochee).pos = nto;
    // cape soulevée par l'allure et la chute
    J.N(C.mo, C.cape).rot.x = 0.1f + c * 0.28f + e * 0.35f + au * (0.3f + 0.4f * J.maxf(0f, -C.vy_est) / 8f) + J.sinf_(k * 2f) * 0.03f * c;
    // For the druid the cape lift is cut to 45% of its excess over 0.06.
    if (a.classe == CLASSE_DRUIDE)
    {
      J.N(C.mo, C.cape).rot.x = 0.06f + 0.45f * (J.N(C.mo, C.cape).rot.x - 0.06f);
    }

    // équipement visible selon la classe : arc, épée et écu, ou bâton
    bool epee = a.classe == CLASSE_GUERRIER, baton = a.classe == CLASSE_DRUIDE;
    J.N(C.mo, C.arc).visible = !epee && !baton;
    J.N(C.mo, C.carquois_n).visible = !epee && !baton;
    J.N(C.mo, C.epee).visible = epee;
    J.N(C.mo, C.ecu).visible = epee;
    J.N(C.mo, C.baton).visible = baton;
    // Called after the class equipment visibility has been set.
    habiller_classe();

    // pans de robe qui suivent les jambes
    if (baton)
    {
      // The robe panels read the final leg rotations written above.
      float hg = J.N(C.mo, C.cuisse_g).rot.x, hd = J.N(C.mo, C.cuisse_d).rot.x;
      float gg = J.N(C.mo, C.genou_g).rot.x, gd = J.N(C.mo, C.genou_d).rot.x;
      // avant is the most forward (negative) hip angle. arriere is the most backward hip angle,
      // including 35% of a bent knee.
      float avant = J.minf(0f, J.minf(hg, hd));
      float arriere = J.maxf(0f, J.maxf(hg + 0.35f * J.maxf(0f, gg), hd + 0.35f * J.maxf(0f, gd)));
      // Front and back panel swings are capped at −0.5 and 0.45.
      J.N(C.mo, C.pv_robe_av).rot.x = J.maxf(-0.5f, 0.55f * avant) - 0.03f;
      J.N(C.mo, C.pv_robe_ar).rot.x = J.minf(0.45f, 0.5f * arriere) + 0.03f;
    }

    // incantation : armé puis lancer du sort, parade à deux bras pendant le soin continu
    if (baton)
    {
      // incap is 1 − incantation while casting, 1 otherwise.
      float incap = a.incantation > 0f ? 1f - a.incantation : 1f;
      // octr is the wind-up window, bounded by lisser edges at 0–0.32–0.58. osrt is the cast
      // window at 0.28–0.55 rising and 0.72–1 falling; the two overlap.
      float octr = a.incantation > 0f ? J.lisser(0.0f, 0.32f, incap) * (1f - J.lisser(0.32f, 0.58f, incap)) : 0f;
      float osrt = a.incantation > 0f ? J.lisser(0.28f, 0.55f, incap) * (1f - J.lisser(0.72f, 1f, incap)) : 0f;
      // Aiming, wind-up or cast each raise the staff arm, whichever is largest.
      float ocmp = J.maxf(a.visee, J.maxf(octr, osrt));
      J.N(C.mo, C.buste).rot.y = J.lerpf(0f, -0.25f, J.maxf(a.visee, osrt));
      J.N(C.mo, C.buste).rot.x += -0.08f * octr + 0.14f * osrt;
      J.N(C.mo, C.epaule_g).rot = J.V3(J.lerpf(bras_g * 0.55f + oscillation - 0.05f, -1.25f + camY * 0.6f, ocmp) - 1f * octr + 0.12f * osrt, J.lerpf(0, 0.3f, ocmp), J.lerpf(0.12f, 0, ocmp));
      float cpb = J.lerpf(-0.95f - 0.15f * c - 0.4f * e, -0.35f, ocmp) + 0.22f * octr;
      J.N(C.mo, C.coude_g).rot.x = cpb;
      // bpg is the summed shoulder and elbow angle. The wrist subtracts it to control the staff's
      // orientation.
      float bpg = J.N(C.mo, C.epaule_g).rot.x + cpb;
      J.N(C.mo, C.poignet_g).rot.x = -J.HALF_PI - bpg + J.lerpf(0.05f, 0.75f, ocmp) + 0.55f * osrt;
      // soc is a sine bump while soin_continu is above 4.6; at 4.8 it is sin(π/2) = 1. winp weighs
      // parry against cast, and is 1 when both are near zero.
      float soc = a.soin_continu > 4.6f ? J.sinf_(J.PI * (5f - a.soin_continu) / 0.4f) : 0f, parP = J.maxf(soc, osrt), winp = soc + osrt > 0.001f ? soc / (soc + osrt) : 1f;
      J.N(C.mo, C.epaule_d).rot = J.V3(J.lerpf(bras_d - oscillation, J.lerpf(-1.3f, -1.6f, winp), parP), 0, J.lerpf(-bG, -0.2f, parP));
      J.N(C.mo, C.coude_d).rot = J.V3(J.lerpf(ccD, J.lerpf(-0.2f, -0.6f, winp), parP), 0, 0);
      J.N(C.mo, C.tete).rot = J.V3(J.lerpf(-pit * 0.7f, -camY * 0.4f, a.visee), J.lerpf(0f, 0.22f, a.visee), 0);
    }

    // épée : combo de trois coups, tourbillon, garde levée de l'écu
    if (epee)
    {
      // charge_pen eases toward 1 while charge_t is positive, and back toward 0 otherwise.
      C.charge_pen = J.lerpf(C.charge_pen, a.charge_t > 0f ? 1 : 0, J.taux(12f, dt));
      J.N(C.mo, C.buste).rot = J.V3(pit + 0.35f * C.charge_pen, torse * (1f - a.visee), 0f);
      J.N(C.mo, C.tete).rot = J.V3(-pit * 0.7f, 0f, 0f);
      // Rest pose of the sword arm, which the attack and whirl blend from.
      v3 epD = J.V3(bras_d * 0.75f - 0.25f - oscillation, 0f, -0.14f - 0.1f * e);
      v3 coD = J.V3(-0.55f - 0.2f * c - 0.6f * e, 0f, 0f);
      float lame = 0.85f;
      if (a.attaque > 0f)
      {
        float t = a.attaque;
        v3 arme, fin;
        // Combo 0 and combo 1 have their own wind-up and finish poses; any other combo value gets
        // the third pair.
        if (a.combo == 0) { arme = J.V3(-1.5f, -1.3f, -0.3f); fin = J.V3(-1.35f, 1f, 0.1f); }
        else if (a.combo == 1) { arme = J.V3(-1.6f, 1f, 0.2f); fin = J.V3(-1.3f, -1.2f, -0.2f); }
        else { arme = J.V3(-3f, -0.3f, -0.2f); fin = J.V3(-0.55f, 0.15f, 0f); }
        // armé, frappe, retour
        v3 pose; float s;
        // Wind-up runs from 0 to 0.35 (eased), strike from 0.35 to 0.6 (ease-out 1−(1−s)²),
        // recovery after that. At t = 0.475, s is 0.5 and the arm is 75% of the way to fin.
        if (t < 0.35f) { s = t / 0.35f; s = s * s * (3f - 2f * s); pose = J.lerp3(epD, arme, s); }
        else if (t < 0.6f) { s = (t - 0.35f) / 0.25f; s = 1f - (1f - s) * (1f - s); pose = J.lerp3(arme, fin, s); }
        else { s = (t - 0.6f) / 0.4f; s = s * s * (3f - 2f * s); pose = J.lerp3(fin, epD, s); }
        // ext extends the elbow and flattens the blade during the swing. It fades in through
        // lisse(t/0.2) and out from t = 0.75.
        float ext = lisse(t / 0.2f) * (1f - lisse((t - 0.75f) / 0.25f));
        epD = pose;
        coD = J.lerp3(coD, J.V3(J.lerpf(-0.15f, -0.55f, t < 0.6f ? 0f : (t - 0.6f) / 0.4f), 0f, 0f), ext);
        lame = J.lerpf(lame, 0.15f, ext);
        // The twist sweeps between t = 0.3 and t = 0.65, in opposite directions for combos 0 and
        // 1.
        float torsion = a.combo == 0 ? J.lerpf(-0.35f, 0.4f, clampf((t - 0.3f) / 0.35f, 0f, 1f)) : a.combo == 1 ? J.lerpf(0.35f, -0.4f, clampf((t - 0.3f) / 0.35f, 0f, 1f)) : 0f;
        // The sine envelope reaches zero at t ≈ 0.83, where t·1.2 hits 1, and stays zero after.
        J.N(C.mo, C.buste).rot.y = torsion * J.sinf_(J.PI * J.minf(t * 1.2f, 1f));
        if (a.combo == 2)
        {
          J.N(C.mo, C.buste).rot.x = J.lerpf(J.N(C.mo, C.buste).rot.x, J.lerpf(-0.1f, 0.3f, clampf((t - 0.3f) / 0.3f, 0f, 1f)), J.sinf_(J.PI * t));
        }
        J.N(C.mo, C.buste).rot.x += 0.12f * J.sinf_(J.PI * clampf((t - 0.2f) / 0.55f, 0f, 1f));
        J.N(C.mo, C.tete).rot.x -= 0.08f * J.sinf_(J.PI * clampf((t - 0.2f) / 0.55f, 0f, 1f));
      }
      if (a.tourbillon > 0f)
      {
        float tb = a.tourbillon;
        // tv eases in over the first 0.12 of the whirl and out over its last 0.18.
        float tv = lisse(tb / 0.12f) * (1f - lisse((tb - 0.82f) / 0.18f));
        epD = J.lerp3(epD, J.V3(-1.5f, -1.3f, -0.1f), tv);
        coD = J.lerp3(coD, J.V3(-0.1f, 0f, 0f), tv);
        lame = J.lerpf(lame, 0.1f, tv);
      }
      J.N(C.mo, C.epaule_d).rot = epD;
      J.N(C.mo, C.coude_d).rot = coD;
      J.N(C.mo, C.epee).rot = J.V3(lame, 0f, 0f);
      v3 epG = J.V3(bras_g * 0.75f + oscillation - 0.1f, 0f, 0.12f + 0.1f * e);
      v3 garde = J.V3(-1.05f, 0.5f, 0.05f);
      // pr runs from 0 as parade counts down from 0.55.
      float pr = a.parade > 0f ? 1f - a.parade / 0.55f : 1f;
      // The shield also rises when aiming.
      float lev = J.maxf(a.visee, a.parade > 0f ? J.lisser(0f, 0.18f, pr) * (1f - J.lisser(0.6f, 1f, pr)) : 0f);
      J.N(C.mo, C.epaule_g).rot = J.lerp3(epG, garde, lev);
      J.N(C.mo, C.coude_g).rot = J.lerp3(J.V3(-0.35f, 0f, 0f), J.V3(-0.6f, 0f, -0.2f), lev);
      J.N(C.mo, C.ecu).pos = J.lerp3(J.V3(0.075f, -0.16f, 0.01f), J.V3(0f, -0.36f, 0.02f), lev);
      // The shield turns from lying along the side (−HALF_PI) to facing forward.
      J.N(C.mo, C.ecu).rot = J.lerp3(J.V3(0f, 0f, -J.HALF_PI), J.V3(0f, 0f, 0f), lev);
      if (a.parade > 0f)
      {
        J.N(C.mo, C.buste).rot.x -= 0.06f * lev;
      }
      if (a.tourbillon > 0f)
      {
        // The whirl spins the whole model one full turn, eased by 3t² − 2t³; at tourbillon 0.5
        // that is half a turn.
        J.N(C.mo, C.modele).rot.y = C.cap_vis + J.TAU * (a.tourbillon * a.tourbillon * (3f - 2f * a.tourbillon));
      }
    }

    // repos : transfert de poids, respiration du buste, regard qui erre
    float repos = (1f - c) * (1f - a.visee);
    // souffle drives the torso scale below at every speed.
    float souffle = J.sinf_(temps * 1.7f);
    // Slow weight shift made from two sines, only when resting and grounded.
    float oscil = repos * (1f - au) * J.sinf_(temps * 0.42f) * (0.6f + 0.4f * J.sinf_(temps * 0.17f));
    ba.pos.x += 0.012f * oscil;
    ba.rot.z += 0.03f * oscil;
    J.N(C.mo, C.buste).rot.z -= 0.025f * oscil;
    J.N(C.mo, C.buste).ech = J.V3(1f + 0.012f * souffle, 1f + 0.004f * souffle, 1f + 0.02f * souffle);
    Noeud te = J.N(C.mo, C.tete);
    te.rot.y += repos * (0.22f * J.sinf_(temps * 0.31f) * J.sinf_(temps * 0.13f + 1f) + 0.05f * J.sinf_(temps * 0.9f));
    te.rot.x += repos * (0.05f * J.sinf_(temps * 0.53f + 2f) - 0.02f * souffle);
    // Head roll is assigned here, not added.
    te.rot.z = repos * 0.04f * J.sinf_(temps * 0.23f);

    // clignement périodique
    C.clignement -= dt;
    // A negative cligne_t means no blink is running. A new blink starts only once the countdown
    // has also run out.
    if (C.clignement <= 0f && C.cligne_t < 0f)
    {
      C.cligne_t = 0f;
      // The next interval falls between 2.2 and 5.7 s, since the sine product stays within [−1,
      // 1].
      C.clignement = 2.2f + 3.5f * (0.5f + 0.5f * J.sinf_(temps * 12.9898f) * J.sinf_(temps * 3.7f));
    }
    float cle = 0f;
    if (C.cligne_t >= 0f)
    {
      C.cligne_t += dt;
      // The lid closes and reopens along a half sine over 0.16 s.
      cle = J.sinf_(J.PI * J.minf(C.cligne_t / 0.16f, 1f));
      if (C.cligne_t > 0.16f) C.cligne_t = -1f;
    }
    // `YEUX_FERMES` garde les yeux fermés, `FLEXION` force une pose de test
    if (J.getenv("YEUX_FERMES")) cle = 1f;
    // FLEXION overwrites the limbs after the robe panels were computed from the gait legs.
    if (J.getenv("FLEXION")) { J.N(C.mo, C.epaule_d).rot = J.V3(-1.3f, 0f, -0.2f); J.N(C.mo, C.coude_d).rot = J.V3(-2f, 0, 0); J.N(C.mo, C.epaule_g).rot = J.V3(0, 0, 1.2f); J.N(C.mo, C.coude_g).rot = J.V3(-1.2f, 0, 0); J.N(C.mo, C.cuisse_g).rot.x = -1.3f; J.N(C.mo, C.genou_g).rot.x = 1.8f; J.N(C.mo, C.cuisse_d).rot.x = 0.3f; J.N(C.mo, C.genou_d).rot.x = 0.9f; }
    J.visage_cligner(C.mo, C.visage, cle);

    // inertie des cheveux et de la cape selon la vitesse du corps
    v3 vmh = dt > 0 ? J.mul3(J.sub3(a.pos, C.pos_avant), 1f / dt) : J.V3(0, 0, 0);
    C.pos_avant = a.pos;
    // A speed above 20 counts as a teleport, so there is no inertia.
    if (J.len3(vmh) > 20f) vmh = J.V3(0, 0, 0); // téléportation : pas d'inertie
    // Horizontal unit vector taken from the smoothed heading.
    v3 vave = J.V3(-J.sinf_(C.cap_vis), 0f, -J.cosf_(C.cap_vis));
    // Hair lags against the horizontal velocity. The vertical part is clamped to −0.04…0.05.
    v3 inert = J.add3(J.mul3(J.V3(vmh.x, 0, vmh.z), -0.011f), J.V3(0, clampf(-vmh.y * 0.006f, -0.04f, 0.05f), 0));
    C.bal_cheveux = J.lerp3(C.bal_cheveux, inert, J.taux(7f, dt));
    C.mt_cheveux.balancement = C.bal_cheveux;
    C.mt_cheveux.flottement = J.add3(J.mul3(vave, 0.004f + 0.003f * c), J.V3(0.002f, 0f, 0.002f));
    C.bal_cape = J.lerp3(C.bal_cape, J.mul3(J.V3(vmh.x, 0, vmh.z), -0.014f), J.taux(5f, dt));
    C.mt_cape.balancement = C.bal_cape;
    C.mt_cape.flottement = J.mul3(vave, 0.012f + 0.03f * c);
    // The cape trim copies the cape's motion, so it must come after it.
    C.mt_cape_galon.balancement = C.mt_cape.balancement;
    C.mt_cape_galon.flottement = C.mt_cape.flottement;
  }

  // ==== CAMÉRA ====
  // orbite à la troisième personne autour des épaules : hauteur amortie, épaule droite et champ
  // serrés en visée, rapprochée par les murs (maisons, donjon), sous le plafond et au-dessus du sol
  static void maj_camera(float dt)
  {
    // Uses J.archer, not A as animer does.
    Archer a = J.archer;
    float ct = J.cosf_(a.cam_tangage), st = J.sinf_(a.cam_tangage);
    // vue is the look direction from yaw and pitch. The camera sits behind the target along −vue.
    v3 vue = J.V3(J.sinf_(a.cam_lacet) * ct, -st, J.cosf_(a.cam_lacet) * ct);
    // Aiming shifts the target up to 0.5 sideways, perpendicular to the yaw.
    v3 ecart = J.mul3(J.V3(-J.cosf_(a.cam_lacet), 0f, J.sinf_(a.cam_lacet)), 0.5f * a.visee);
    // cam_saut snaps height, offset and zoom. It is cleared at the end, so the snap lasts one
    // call.
    if (a.cam_saut) { a.cam_y = a.pos.y + 1.55f; a.cam_vy = 0f; a.cam_ecart = ecart; }
    else { J.amortir(ref a.cam_y, ref a.cam_vy, a.pos.y + 1.55f, 12f, dt); a.cam_ecart = J.lerp3(a.cam_ecart, ecart, J.taux(8, dt)); }
    v3 cible = J.add3(J.V3(a.pos.x, a.cam_y, a.pos.z), a.cam_ecart);
    // ville_camera returns the clear distance and can lower plafond. Full aim shortens the
    // requested distance by 35%.
    float plafond = 1e9f, d = C_ville.ville_camera(cible, vue, a.cam_dist * (1f - 0.35f * a.visee), ref plafond);
    // Inside an instance the ray is stepped every 0.15 from 0.3. It stops 0.3 short of the first
    // solid point, never under 0.3.
    if (C_instance.en_instance)
      for (float t = 0.3f; t <= d; t += 0.15f)
        if (C_instance.instance_solide(J.sub3(cible, J.mul3(vue, t)))) { d = J.maxf(0.3f, t - 0.3f); break; }
    // un mur rapproche la caméra d'un coup, elle recule en douceur
    a.cam_zoom = a.cam_saut || d < a.cam_zoom ? d : J.lerpf(a.cam_zoom, d, J.taux(3, dt));
    v3 p = J.sub3(cible, J.mul3(vue, a.cam_zoom));
    // Floor clearance is 0.35 above terrain outside, or 0.35 above zero inside an instance.
    a.cam_plancher = (C_instance.en_instance ? 0f : C_monde.hauteur(p.x, p.z)) + 0.35f;
    // The ceiling is applied last, so it wins when it lies below the floor.
    p.y = J.minf(J.maxf(p.y, a.cam_plancher), plafond);
    // Field of view narrows from 50 to 42 at full aim.
    a.fov = J.lerpf(a.fov, 50f - 8f * a.visee, J.taux(8, dt));
    a.cam_pos = p; a.cam_dir = J.norm3(J.sub3(cible, p)); a.cam_saut = false;
    J.scene.cam_pos = p; J.scene.cam_cible = cible; J.scene.fov = a.fov;
  }

  // la créature hostile sous le pointeur (au centre de l'écran quand la souris tient la caméra)
  static Ennemi ennemi_sous_pointeur()
  {
    v3 o;
    // With the mouse captured the ray leaves the screen centre, otherwise the pointer.
    v3 d = J.plat.souris_capturee ? J.rayon_ecran(J.plat.largeur / 2f, J.plat.hauteur / 2f, out o) : J.rayon_ecran(J.plat.souris_x, J.plat.souris_y, out o);
    Ennemi meilleur = null;
    // Only hits closer than 150 along the ray count.
    float mieux = 150f;
    for (int i = 0; i < J.MAX_ENNEMIS; i++)
    {
      Ennemi e = J.ennemis[i];
      if (!cible_valide(e)) continue;
      // The radius is 0.45 + 0.45·scale, with a scale of 0 or less treated as 1, which gives 0.9.
      float r = 0.45f + 0.45f * (e.echelle > 0f ? e.echelle : 1f);
      v3 oc = J.sub3(o, C_ennemis.ennemi_centre(e));
      // Ray–sphere test in the form that treats d as unit length. A negative discriminant means a
      // miss.
      float b = J.dot3(oc, d), disc = b * b - (J.dot3(oc, oc) - r * r);
      if (disc < 0f) continue;
      // Nearest root. If the origin lies inside the sphere it is negative and the enemy is
      // skipped.
      float t = -b - J.sqrtf_(disc);
      if (t > 0f && t < mieux) { mieux = t; meilleur = e; }
    }
    return meilleur;
  }

  static void souris_jeu()
  {
    // Handles buttons 0 and 1 alike, with per-button state.
    for (int k = 0; k < 2; k++)
    {
      // clic_simple is true only on the frame a press without drag is released.
      clic_simple[k] = false;
      // le clic qui débute sur la barre d'équipement n'est pas pris ici
      if (J.plat.bouton_clic[k] && !appui[k] && (k != 0 || !C_barre.barre_sous_pointeur()))
      { appui[k] = true; glisse[k] = false; appui_x[k] = J.plat.souris_x; appui_y[k] = J.plat.souris_y; }
      // More than 3 pixels on either axis turns the press into a drag until release.
      if (appui[k] && !glisse[k] && (J.absf(J.plat.souris_x - appui_x[k]) > 3 || J.absf(J.plat.souris_y - appui_y[k]) > 3)) glisse[k] = true;
      if (appui[k] && !J.plat.bouton[k])
      { if (!glisse[k]) clic_simple[k] = true; appui[k] = glisse[k] = false; }
    }
  }

  /// <summary>
  /// Clears press, drag and click state for both buttons.
  /// </summary>
  static void souris_oublier()
  { appui[0] = appui[1] = glisse[0] = glisse[1] = clic_simple[0] = clic_simple[1] = false; }

  // vrai pendant un glissement de souris
  static bool camera_glissee()
  { return (appui[0] && glisse[0]) || (appui[1] && glisse[1]); }

  // vrai quand le pointeur est sur un élément d'interface (barre du bas,
  // coin en haut à droite, bandeau du haut) : le clic ne déclenche pas le tir
  static bool sur_interface()
  {
    // Zones scale with height/1080; at 720 px the bottom zone is about 133 px tall.
    float e = J.plat.hauteur / 1080f;
    float xs = J.plat.souris_x, ys = J.plat.souris_y;
    if (ys > J.plat.hauteur - 200f * e && J.absf(xs - J.plat.largeur / 2f) < 330f * e) return true;
    if (xs > J.plat.largeur - 300f * e && ys < 430f * e) return true;
    if (ys < 150f * e && J.absf(xs - J.plat.largeur / 2f) < 260f * e) return true;
    return false;
  }

}
