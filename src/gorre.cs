/// <summary>
/// Builds the static scenery south of z = -1970 and serves it at runtime. gorre_construire resets
/// the counters and calls every site builder in a fixed order. Each builder places pieces through
/// pt or C_monde.decor_poser, passes footprints to J.obstacle, and appends flame points to feux and
/// light points to the lueurs arrays. It then uploads the river, sea, lake and flame meshes.
/// gorre_dessiner draws those meshes and the animated flames by camera position and adds nearby
/// lights to J.scene. The gorre_libre, gorre_herbe, gorre_sol and gorre_nom queries answer
/// placement, grass, ground-tint and place-name lookups from the BATI, SOL_TACHES and COURS tables
/// and from hard-coded zones.
/// </summary>
public static class C_gorre
{
    /// <summary>
    /// Single random state for the whole file, passed by ref to J.hasard_u32 from rr, rocher and
    /// menhir. gorre_construire never resets it, so the values a builder receives depend on every
    /// draw made by the builders before it. Adding, removing or reordering one draw changes the
    /// look of every site built afterwards.
    /// </summary>
    static uint rng_g=2900; // sa [2900-2980] (décor non sacré)
    /// <summary>
    /// Keeps the low 24 bits of the draw and divides by 2^24 = 16777216, giving a float in [0,1). 0
    /// maps to 0 and 0xFFFFFF to 0.99999994. A float significand holds 24 bits, so every possible
    /// result is exact.
    /// </summary>
    static float rr(){return (J.hasard_u32(ref rng_g)&0xFFFFFF)/16777216f;}
    /// <summary>
    /// Maps rr onto the range from a toward b. rre(0.75f,1.1f) with rr() = 0.5 gives 0.75 +
    /// 0.35*0.5 = 0.925. If a &gt; b the range simply runs downward. Each call consumes exactly one
    /// draw.
    /// </summary>
    static float rre(float a,float b){return a+(b-a)*rr();}

    // ------------------------------------------------------------------ palettes
    static v3 GRANIT=J.RVB(0.48f,0.48f,0.47f), SOMBRE=J.RVB(0.34f,0.34f,0.35f);
    /// <summary>
    /// Shared colours used by name across the helpers and sites, so changing one recolours every
    /// place that uses it. Sites that want a one-off tone build it inline with J.RVB instead.
    /// </summary>
    static v3 PIERRE_GORRE=J.RVB(0.56f,0.54f,0.5f), BOIS=J.RVB(0.42f,0.29f,0.17f);
    static v3 BOIS_SOMBRE=J.RVB(0.28f,0.2f,0.13f), BOIS_GRIS=J.RVB(0.42f,0.4f,0.36f);
    static v3 VIOLET=J.RVB(0.4f,0.16f,0.55f), SABLE_=J.RVB(0.12f,0.11f,0.12f);
    static v3 ARGENT=J.RVB(0.82f,0.83f,0.86f), GUEULES=J.RVB(0.62f,0.08f,0.06f);
    static v3 AZUR=J.RVB(0.15f,0.22f,0.6f), OR_G=J.RVB(0.85f,0.68f,0.24f);
    static v3 CRAIE=J.RVB(0.84f,0.83f,0.78f), POURPRE=J.RVB(0.38f,0.16f,0.42f);

    // feux et lueurs du décor, posés à la construction, allumés à chaque image
    const int MAX_FEUX_G=64; static v3[] feux=new v3[MAX_FEUX_G]; static int nb_feux;
    /// <summary>
    /// Fixed coloured lights stored as four parallel arrays that share one slot index: position,
    /// colour, range (lueurs_r) and strength (lueurs_f). Only lueur writes them, and at most 48
    /// fit.
    /// </summary>
    const int MAX_LUEURS_G=48; static v3[] lueurs_p=new v3[MAX_LUEURS_G],lueurs_c=new v3[MAX_LUEURS_G];
    /// <summary>
    /// nb_lueurs counts the filled slots in all four arrays. gorre_construire sets it back to 0,
    /// together with nb_feux, before any builder runs.
    /// </summary>
    static float[] lueurs_r=new float[MAX_LUEURS_G],lueurs_f=new float[MAX_LUEURS_G]; static int nb_lueurs;

    // portes d'une enceinte
    const int P_N=1,P_S=2,P_E=4,P_O=8;
    /// <summary>
    /// Half-width used only by the bridge builders to place pilings and bank pieces around the
    /// centre line from C_monde.riviere_z. It is separate from the 18-unit half-width of the ribbon
    /// that construire_riviere builds.
    /// </summary>
    const float RIV_DEMI_G=10f;

    /// <summary>
    /// Point on the terrain: y is the ground height at (x,z) plus dy. A negative dy sinks a piece
    /// and a positive one lifts its centre. The ground is sampled at the piece's own (x,z), so
    /// scattered pieces follow slopes.
    /// </summary>
    static v3 P(float x,float z,float dy){return J.V3(x,C_monde.hauteur(x,z)+dy,z);}

    /// <summary>
    /// Places one piece at unit scale. It builds a transform from position p and Euler angles r and
    /// hands it, with the colour, to C_monde.decor_poser under the given lot number. Pieces that
    /// must scale (tree, tent, banner cloth, cart parts) call decor_poser directly with their own
    /// matrix.
    /// </summary>
    static void pt(int lot,Construction c,v3 p,v3 r,v3 col)
    {C_monde.decor_poser(lot,c,J.m4_trs(p,r,J.V3(1,1,1)),col);}

    // ------------------------------------------------------------------ morceaux
    static void lueur(v3 p,v3 c,float portee,float force)
    {
        // Appends one light to the parallel arrays. Once all 48 slots are taken the call returns
        // without error, so sites built later in gorre_construire lose their light silently.
        if(nb_lueurs>=MAX_LUEURS_G)return;
        // All four arrays are written at the same index before the count goes up, so
        // gorre_dessiner, which loops below nb_lueurs, only reads fully written slots.
        lueurs_p[nb_lueurs]=p;lueurs_c[nb_lueurs]=c;lueurs_r[nb_lueurs]=portee;lueurs_f[nb_lueurs]=force;
        nb_lueurs++;
    }

    /// <summary>
    /// Rock of radius r and height h. The J.c_roc seed is a fresh draw from rng_g and the third
    /// size is r times a random 0.75 to 1.1. The centre sits 0.3h above ground with a random full
    /// yaw and up to 0.3 rad tilt on x and z. Each call takes five draws in argument order: size,
    /// seed, then three rotation values. Callers that pass rre results spend more.
    /// </summary>
    static void rocher(float x,float z,float r,float h,v3 c)
    {
        pt(1,J.c_roc(r,h,r*rre(0.75f,1.1f),J.hasard_u32(ref rng_g),0.55f),
           P(x,z,h*0.3f),J.V3(rr()*0.3f,rr()*J.TAU,rr()*0.3f),c);
        // The footprint is narrower than the rock (0.85r) and taller than it (1.3h), read at the
        // rock's own ground height.
        J.obstacle(x,z,r*0.85f,h*1.3f,C_monde.hauteur(x,z));
    }

    // arbre mort : tronc nu et branches longues
    static void arbre_mort(float x,float z,float e)
    {
        // rot is one random yaw shared by the trunk and all four branches. Trunk and branches go
        // through decor_poser with a V3(e,e,e) scale because pt always uses unit scale.
        float rot=rr()*J.TAU;
        v3 bois=J.RVB(0.27f,0.25f,0.23f);
        C_monde.decor_poser(2,J.PROFIL(8,3,J.K(0,0.32f,0.32f,0.32f),J.K(0.5f,0.2f,0.2f,0.2f),J.K(3.6f,0.12f,0.12f,0.12f),J.K(4.4f,0.03f,0.03f,0.03f)),
            J.m4_trs(P(x,z,-0.1f),J.V3(0.05f,rot,0.04f),J.V3(e,e,e)),bois);
        // Branches leave from rot at 1.7 rad steps (0, 1.7, 3.4 and 5.1 rad), so they spread
        // unevenly around the trunk rather than at quarter turns. Each sits 0.5 units from the
        // axis, yawed by -a and leaning 0.9 rad about z.
        for(int k=0;k<4;k++)
        {
            // The branch height al is random between 1.8e and 3.4e and the piece is centred 0.3
            // above it. With e = 1.2 a branch centre lands between about 2.46 and 4.38 above
            // ground. Each branch takes two draws, al and its length.
            float a=rot+k*1.7f,al=rre(1.8f,3.4f)*e;
            C_monde.decor_poser(2,J.c_cylindre(0.03f,0.07f,rre(1,1.8f),6,true),
                J.m4_trs(P(x+J.cosf_(a)*0.5f,z+J.sinf_(a)*0.5f,al+0.3f),J.V3(0,-a,0.9f),J.V3(e,e,e)),bois);
        }
        // One footprint of radius 0.35e and height 4e covers the whole tree, including branches
        // that reach past it.
        J.obstacle(x,z,0.35f*e,4*e,C_monde.hauteur(x,z));
    }

    /// <summary>
    /// Builds a fire pit with no random draw. Six logs sit on a 0.3 ring, one every 60 degrees.
    /// Nine stones with fixed seeds 2900 to 2908 sit on a 0.75 ring, so every fire's stones share
    /// the same shapes. The flame point goes into feux 0.15 above ground, where gorre_dessiner
    /// animates it and may turn it into a light. feux holds at most 64 points.
    /// </summary>
    static void feu(float x,float z)   // grille de bûches + pierres + lueur
    {
        for(int k=0;k<6;k++)
        {
            float a=k*J.TAU/6;
            // Each log is yawed by -a and tilted 1.1 rad about z, leaning in around the centre of
            // the 0.3 ring.
            pt(2,J.c_cylindre(0.08f,0.1f,1,6,true),P(x+J.cosf_(a)*0.3f,z+J.sinf_(a)*0.3f,0.18f),J.V3(0,-a,1.1f),J.RVB(0.3f,0.2f,0.12f));
        }
        for(int k=0;k<9;k++)
        {
            float a=k*J.TAU/9;
            pt(1,J.c_roc(0.18f,0.12f,0.15f,(uint)(2900+k),0.5f),P(x+J.cosf_(a)*0.75f,z+J.sinf_(a)*0.75f,0.05f),J.V3(0,a,0),GRANIT);
        }
        // If 64 flame points are already stored, this fire keeps its logs and stones but gets no
        // flame and no light. The push happens before the footprint is passed.
        if(nb_feux<MAX_FEUX_G)feux[nb_feux++]=P(x,z,0.15f);
        // A radius of 0.9 reaches just past the 0.75 stone ring.
        J.obstacle(x,z,0.9f,1,C_monde.hauteur(x,z));
    }

    /// <summary>
    /// Builds a raised fire bowl with no random draw: a 12-sided bowl at 1.05 above ground on three
    /// thin legs. Its flame point is at 1.2, just above the bowl, and uses the same 64-slot feux
    /// array as feu.
    /// </summary>
    static void brasero(float x,float z)
    {
        pt(5,J.c_cylindre(0.45f,0.3f,0.35f,12,true),P(x,z,1.05f),J.V3(0,0,0),J.RVB(0.3f,0.3f,0.32f));
        for(int k=0;k<3;k++)
        {
            float a=k*J.TAU/3;
            // The legs stand 120 degrees apart, 0.25 out from the axis. Each leg's tilt is built
            // from the cos and sin of its own angle times 0.25 rad, so each leans along its own
            // direction.
            pt(5,J.c_cylindre(0.03f,0.03f,1,5,true),P(x+J.cosf_(a)*0.25f,z+J.sinf_(a)*0.25f,0.45f),J.V3(J.cosf_(a)*0.25f,0,-J.sinf_(a)*0.25f),J.RVB(0.25f,0.25f,0.27f));
        }
        if(nb_feux<MAX_FEUX_G)feux[nb_feux++]=P(x,z,1.2f);
        // The footprint is taller than the bowl (1.4) and slightly wider (0.5 against the 0.45
        // bowl).
        J.obstacle(x,z,0.5f,1.4f,C_monde.hauteur(x,z));
    }

    // tente conique et son mât
    static void tente(float x,float z,v3 toile,float e)
    {
        // The cone goes through decor_poser so it can scale by e. It gets one random yaw draw and
        // is sunk 0.05 into the ground so its rim meets uneven terrain.
        C_monde.decor_poser(3,J.PROFIL(7,4,J.K(0,1.6f,1.6f,1.6f),J.K(0.9f,1.15f,1.15f,1.15f),J.K(1.9f,0.5f,0.5f,0.5f),J.K(2.4f,0.06f,0.06f,0.06f)),
            J.m4_trs(P(x,z,-0.05f),J.V3(0,rr()*J.TAU,0),J.V3(e,e,e)),toile);
        // The pole goes through pt, so its size stays fixed while its height 2.6e scales. With e =
        // 0.9 it sits at 2.34.
        pt(2,J.c_cylindre(0.04f,0.05f,1,6,true),P(x,z,2.6f*e),J.V3(0,0,0.15f),BOIS);
        // The footprint radius 1.6e matches the 1.6 base of the cone profile times the scale.
        J.obstacle(x,z,1.6f*e,2.5f*e,C_monde.hauteur(x,z));
    }

    // pavillon d'apparat à huit bandes autour d'un mât
    static void pavillon(float x,float z,v3 a,v3 b,float e)
    {
        // mg is read once at the centre and every part is placed at mg plus an offset. The eight
        // panels therefore do not follow the slope under their own positions, unlike pieces placed
        // through P. rot is the pavilion's single random draw.
        float mg=C_monde.hauteur(x,z),rot=rr()*J.TAU;
        for(int k=0;k<8;k++)   // huit bandes autour du mât : la géométrie du pavillon
        {
            float an=rot+k*J.TAU/8;
            // Panels sit 2.85e from the centre at 45-degree steps from rot, with yaw an. They
            // alternate colour by parity: even k takes b and odd k takes a, so k = 0..7 gives b,
            // a, b, a, and so on.
            pt(3,J.c_boite(J.V3(1.32f*e,2.4f*e,0.04f)),
               J.V3(x+J.sinf_(an)*2.85f*e,mg+1.15f*e,z+J.cosf_(an)*2.85f*e),J.V3(0,an,0),(k&1)!=0?a:b);
        }
        // The roof is yawed by rot + 0.3926991 (π/8, half the 45-degree panel step), coloured a,
        // and starts 2.3e above the ground.
        pt(3,J.PROFIL(8,2,J.K(0,3.2f*e,3.2f*e,3.2f*e),J.K(1.8f*e,0.08f,0.08f,0.08f)),
           J.V3(x,mg+2.3f*e,z),J.V3(0,rot+0.3926991f,0),a);
        // Only the heights of the mast and pennant scale with e. Their sizes and the pennant's 0.5
        // z offset stay fixed, so at e = 1.35 the pennant sits at mg + 6.885 but still 0.5 to the
        // side.
        pt(2,J.c_cylindre(0.05f,0.05f,1.6f,6,true),J.V3(x,mg+4.6f*e,z),J.V3(0,0,0),BOIS_SOMBRE);
        pt(3,J.c_boite(J.V3(0.04f,0.35f,1)),J.V3(x,mg+5.1f*e,z+0.5f),J.V3(0,0,0),b);
        // A 3e footprint covers the 2.85e panel ring, at the centre's ground height.
        J.obstacle(x,z,3*e,3*e,mg);
    }

    static void banniere(float x,float z,float h,v3 fond,v3 motif)
    {
        // The pole is h tall and centred at h/2, so it stands from ground level up. mg and rot are
        // taken after it, and rot is the banner's single random draw.
        pt(2,J.c_cylindre(0.05f,0.07f,h,6,true),P(x,z,h/2),J.V3(0,0,0),BOIS_SOMBRE);
        float mg=C_monde.hauteur(x,z),rot=rr()*J.TAU;
        // le motif épousé contre l'étoffe, en aplat par-dessus
        UnityEngine.Matrix4x4 o=J.m4_trs(P(x,z,h-0.9f),J.V3(0,rot,0),J.V3(1,1,1));
        // o is a frame on the pole at h - 0.9 with the random yaw. Both the cloth and the motif
        // are composed with it and then shifted 0.6 along o's x, so they turn with the banner and
        // hang beside the pole.
        C_monde.decor_poser(3,J.c_boite(J.V3(1.1f,1.5f,0.04f)),J.m4_mul(o,J.m4_translation(J.V3(0.6f,0,0))),fond);
        // The motif is 0.05 deep and the cloth 0.04, both centred at the same depth, so the motif
        // stands 0.005 out of each face and shows from both sides. It is raised 0.05 within the
        // 1.5-tall cloth.
        C_monde.decor_poser(0,J.c_boite(J.V3(0.32f,0.62f,0.05f)),J.m4_mul(o,J.m4_translation(J.V3(0.6f,0.05f,0))),motif);
        // Only the thin pole gets a footprint. The cloth hanging 0.6 to the side has none.
        J.obstacle(x,z,0.15f,h,mg);
    }

    static void palissade(float cx,float cz,float r,float a0,float a1,float h)
    {
        // Stakes along an arc of radius r around (cx,cz), from a0 up to but not including a1. The
        // step of 0.9/r rad keeps stakes 0.9 units apart whatever the radius. With r = 24 the step
        // is 0.0375 rad, so the poste's 5.833 rad span holds about 156 stakes. A span under 2π
        // leaves the rest of the circle open.
        for(float a=a0;a<a1;a+=0.9f/r)
        {
            float x=cx+J.cosf_(a)*r,z=cz+J.sinf_(a)*r;
            // Each stake's height is h times a random 0.85 to 1.1, and its profile is rebuilt with
            // that height. A stake takes four draws (height, two tilts, and a yaw of only 0 to 1
            // rad), so longer fences consume more of rng_g.
            float hh=h*rre(0.85f,1.1f);
            pt(2,J.PROFIL(6,2,J.K(0,0.13f,0.13f,0.13f),J.K(hh-0.35f,0.12f,0.12f,0.12f),J.K(hh,0.01f,0.01f,0.01f)),
               P(x,z,-0.2f),J.V3(rre(-0.05f,0.05f),rr(),rre(-0.05f,0.05f)),BOIS_SOMBRE);
            J.obstacle(x,z,0.3f,hh,C_monde.hauteur(x,z));
        }
    }

    static void caisse(float x,float z,float t)
    {
        // The crate is 0.85t tall with its centre at 0.42t, so its base sits 0.005t below the
        // ground. It takes one random yaw draw.
        pt(2,J.c_boite(J.V3(t,t*0.85f,t)),P(x,z,t*0.42f),J.V3(0,rr()*J.TAU,0),J.RVB(0.5f,0.36f,0.22f));
        // The footprint radius is 0.6t, just over the half-width t/2, so it still covers the box
        // when it is turned.
        J.obstacle(x,z,t*0.6f,t*0.85f,C_monde.hauteur(x,z));
    }

    static void courtine(float x0,float z0,float x1,float z1,float h,float ep,v3 c,bool creneaux)
    {
        // rot = atan2f_(dx,dz), and every piece carries the wall length in its z size. That yaw
        // lines the long side up with the segment from (x0,z0) to (x1,z1). long_ is the
        // straight-line length used for both the pieces and the footprint walk below.
        float dx=x1-x0,dz=z1-z0,long_=J.sqrtf_(dx*dx+dz*dz),rot=J.atan2f_(dx,dz);
        // The wall is cut into pieces of about 4 units, at least one, so each piece sits at the
        // ground height of its own midpoint. A 104-unit side (2R for the Gorre castle) gives n =
        // 26 pieces of exactly 4.
        int n=J.MAX(1,(int)(long_/4));
        for(int k=0;k<n;k++)
        {
            float t=(k+0.5f)/n,x=x0+dx*t,z=z0+dz*t;
            float mg=C_monde.hauteur(x,z);
            // Each piece is h + 1.5 tall with its centre at mg + h/2 - 0.75. Its top is at mg + h
            // and 1.5 units lie below the ground at its midpoint. Its length is long_/n + 0.05, so
            // neighbours overlap slightly.
            pt(4,J.c_boite(J.V3(ep,h+1.5f,long_/n+0.05f)),J.V3(x,mg+h/2-0.75f,z),J.V3(0,rot,0),c);
            if(creneaux)
            {
                for(int dd=0;dd<2;dd++)
                {
                    // Two merlons per piece, at fractions k + 0.25 and k + 0.75 of the way along.
                    // Each is 0.3 of a piece long, 0.9 tall, centred 0.4 above the wall top, and
                    // 0.1 thicker than the wall.
                    float t2=(k+0.25f+dd*0.5f)/n,x2=x0+dx*t2,z2=z0+dz*t2;
                    pt(4,J.c_boite(J.V3(ep+0.1f,0.9f,long_/n*0.3f)),J.V3(x2,mg+h+0.4f,z2),J.V3(0,rot,0),c);
                }
            }
        }
        // eux aussi sont un mur : on arrête les pas là où on arrête les yeux
        for(float d=0;d<=long_;d+=1.8f)
        {
            // Footprints are sampled every 1.8 units from the start to the end, independent of n.
            // Each has radius ep/2 + 0.35 and the wall height. A 104-unit wall gets 58 of them, at
            // 0, 1.8 and so on up to 102.6.
            float x=x0+dx*d/long_,z=z0+dz*d/long_;
            J.obstacle(x,z,ep*0.5f+0.35f,h,C_monde.hauteur(x,z));
        }
    }

    static void tour_ronde(float x,float z,float r,float h,v3 c,v3 toit)
    {
        // Builds a round tower with no random draw, so equal arguments give identical towers. The
        // shaft uses the same burial as courtine: h + 1.5 tall, top at mg + h.
        float mg=C_monde.hauteur(x,z);
        pt(4,J.c_cylindre(r,r*1.06f,h+1.5f,18,true),J.V3(x,mg+h/2-0.75f,z),J.V3(0,0,0),c);
        // A wider ring, r + 0.35 and 0.8 thick, crowns the shaft. The roof profile starts 0.55
        // above h at radius r + 0.6.
        pt(4,J.c_cylindre(r+0.35f,r+0.35f,0.8f,18,true),J.V3(x,mg+h+0.2f,z),J.V3(0,0,0),c);
        pt(14,J.PROFIL(18,2,J.K(0,r+0.6f,r+0.6f,r+0.6f),J.K(r*1.6f,0.05f,0.05f,0.05f)),
           J.V3(x,mg+h+0.55f,z),J.V3(0,0,0),toit);
        // The footprint radius r + 0.2 sits between the shaft and the crown ring. Its height h
        // ignores the roof.
        J.obstacle(x,z,r+0.2f,h,mg);
    }

    // charrette : plateau, ridelles, deux roues pleines, brancards
    static void charrette(float x,float z,float rot)
    {
        float mg=C_monde.hauteur(x,z);
        // ma is the cart's own frame at ground height mg with yaw rot. Every part below is
        // composed with ma, so the whole cart turns as one and sits at the ground height of its
        // centre.
        UnityEngine.Matrix4x4 ma=J.m4_trs(J.V3(x,mg,z),J.V3(0,rot,0),J.V3(1,1,1));
        C_monde.decor_poser(2,J.c_boite(J.V3(1.5f,0.12f,2.6f)),J.m4_mul(ma,J.m4_translation(J.V3(0,0.95f,0))),BOIS_GRIS);
        // q = -1 and q = 1 mirror each side's rail (at ±0.72), wheel (at ±0.86, turned a half pi
        // about z) and shaft. The shafts reach forward to z = 2.3 and are raised 0.35 rad about x.
        for(int q=-1;q<=1;q+=2)
        {
            C_monde.decor_poser(2,J.c_boite(J.V3(0.08f,0.5f,2.6f)),J.m4_mul(ma,J.m4_translation(J.V3(0.72f*q,1.25f,0))),BOIS_SOMBRE);
            C_monde.decor_poser(2,J.c_cylindre(0.62f,0.62f,0.1f,12,true),J.m4_mul(ma,J.m4_trs(J.V3(0.86f*q,0.62f,0.2f),J.V3(0,0,J.HALF_PI),J.V3(1,1,1))),BOIS_SOMBRE);
            C_monde.decor_poser(2,J.c_boite(J.V3(0.08f,0.08f,2.4f)),J.m4_mul(ma,J.m4_trs(J.V3(0.45f*q,0.55f,2.3f),J.V3(0.35f,0,0),J.V3(1,1,1))),BOIS);
        }
        J.obstacle(x,z,1.5f,1.6f,mg);
    }

    // ------------------------------------------------------------------ GORRE
    static void relais()   // le relais de la Charrette
    {
        // Like every site below, this one hard-codes its centre and places pieces relative to it.
        // The same centres reappear in BATI, SOL_TACHES, gorre_herbe and gorre_nom, so moving a
        // site means updating those entries as well.
        float x=330,z=-2268;
        pavillon(x-12,z-6,J.RVB(0.88f,0.88f,0.9f),AZUR,0.9f);
        pavillon(x+13,z-8,J.RVB(0.88f,0.88f,0.9f),GUEULES,0.85f);
        tente(x-6,z-16,J.RVB(0.82f,0.8f,0.74f),1);
        banniere(x-4,z+4,5.5f,GUEULES,OR_G);
        feu(x+3,z-6);
        charrette(x+9,z+8,0.6f);
        // Four crates in a zig-zag: x steps by 1.3 and z alternates between +0 and +1.1 by the
        // parity of k. Each crate takes two draws, size and yaw.
        for(int k=0;k<4;k++)caisse(x-14+k*1.3f,z+6+(k%2)*1.1f,rre(0.7f,0.95f));
    }

    static void poste()    // le poste de la frontière
    {
        float x=590,z=-2300;
        // Stake arc of radius 24 from 0.6 to 6.4331856 rad, 0.45 rad short of a full turn. That
        // leaves about 10.8 units open between roughly 0.15 and 0.6 rad.
        palissade(x,z,24,0.6f,6.4331856f,3.6f);
        // Watchtower: its centre and ground height are fixed once. In the loop, bit 0 of k picks
        // the x side and bit 1 the z side, giving the four corner posts at ±1.4.
        float px=x+8,pz=z+10,pmg=C_monde.hauteur(px,pz);
        for(int k=0;k<4;k++)
        {
            pt(2,J.c_cylindre(0.15f,0.17f,7.5f,6,true),J.V3(px+((k&1)!=0?1.4f:-1.4f),pmg+3.6f,pz+((k&2)!=0?1.4f:-1.4f)),J.V3(0,0,0),BOIS_SOMBRE);
        }
        pt(2,J.c_boite(J.V3(3.6f,0.2f,3.6f)),J.V3(px,pmg+6,pz),J.V3(0,0,0),BOIS);
        pt(2,J.c_boite(J.V3(3.6f,0.9f,0.1f)),J.V3(px,pmg+6.5f,pz+1.8f),J.V3(0,0,0),BOIS);
        pt(3,J.PROFIL(4,2,J.K(0,2.8f,2.8f,2.8f),J.K(1.4f,0.05f,0.05f,0.05f)),J.V3(px,pmg+7.4f,pz),J.V3(0,0.7853982f,0),SABLE_);
        J.obstacle(px,pz,2.2f,7.5f,pmg);
        // tentes du poste
        for(int k=0;k<4;k++)
        {
            // Four tents on radius 13 at 1.6, 2.9, 4.2 and 5.5 rad, alternating SABLE_ and grey by
            // parity.
            float a=1.6f+k*1.3f;
            tente(x+J.cosf_(a)*13,z+J.sinf_(a)*13,k%2==0?SABLE_:J.RVB(0.3f,0.3f,0.32f),1);
        }
        banniere(x-22,z+6,5,SABLE_,ARGENT);
        banniere(x-22,z-6,5,SABLE_,ARGENT);
        feu(x,z);feu(x+6,z-12);
        for(int k=0;k<5;k++)caisse(x-8+k*1.2f,z-14,rre(0.7f,1));
    }

    static void mines()
    {
        // The entrance (ex,ez) = (-564,-2227) faces the miners' camp at (-530,-2260). ang is
        // atan2f_ of the offset to that point, which is reused below as tx,tz, so rails, sleepers
        // and wagons run straight from one to the other. Both points have BATI entries.
        float cx=-560,cz=-2235;
        // entrée de la mine + chevalement
        float ex=cx-4,ez=cz+8,ang=J.atan2f_(-530-ex,-2260-ez),emg=C_monde.hauteur(ex,ez);
        // The entrance ellipsoid and the headframe beam take the yaw ang. The two posts below are
        // offset along (cos ang, -sin ang), across the heading (sin ang, cos ang), and pushed 1
        // unit forward along it.
        pt(7,J.c_ellipsoide(2.4f,2.8f,1.2f,16),J.V3(ex,emg+1.3f,ez),J.V3(0,ang,0),J.RVB(1,1,1));
        for(int s=-1;s<=1;s+=2)
        {
            pt(2,J.c_boite(J.V3(0.35f,4.4f,0.35f)),J.V3(ex+J.cosf_(ang)*2.5f*s+J.sinf_(ang)*1,emg+1.8f,ez-J.sinf_(ang)*2.5f*s+J.cosf_(ang)*1),J.V3(0,ang,0),BOIS_SOMBRE);
        }
        pt(2,J.c_boite(J.V3(6,0.45f,0.45f)),J.V3(ex+J.sinf_(ang)*1,emg+4.1f,ez+J.cosf_(ang)*1),J.V3(0,ang,0),BOIS_SOMBRE);
        // Five rocks alternate sides of the entrance by parity (odd k on the + side, even k on the
        // - side) at distances 3.6 + 0.7k, lining both flanks. Each rock spends two draws here for
        // size and five inside rocher.
        for(int k=0;k<5;k++)
            rocher(ex+J.cosf_(ang)*(3.6f+k*0.7f)*((k&1)!=0?1:-1),ez-J.sinf_(ang)*(3.6f+k*0.7f)*((k&1)!=0?1:-1),rre(1.2f,2),rre(1.5f,2.6f),SOMBRE);
        // rails, traverses et wagonnets chargés
        float tx=-530,tz=-2260;
        // Rails and sleepers start 2 units from the entrance and stop 4 short of the camp. If len
        // is under 6, neither loop places anything.
        float len=J.dist2d(ex,ez,tx,tz);
        for(int s=-1;s<=1;s+=2)
            for(float d=2;d<len-4;d+=3)
            {
                // Rails are made of 3.05-long segments every 3 units, so neighbours overlap by
                // 0.05. The two rails sit 0.5 either side of the centre line, offset across the
                // heading.
                float t=d/len,x=ex+(tx-ex)*t+J.cosf_(ang)*0.5f*s,z=ez+(tz-ez)*t-J.sinf_(ang)*0.5f*s;
                pt(5,J.c_boite(J.V3(0.08f,0.08f,3.05f)),P(x,z,0.08f),J.V3(0,ang,0),J.RVB(0.35f,0.33f,0.32f));
            }
        // Sleepers every 0.9 units along the centre line, 1.5 wide so they reach past both rails
        // at ±0.5.
        for(float d=2;d<len-4;d+=0.9f)
        {
            float t=d/len,x=ex+(tx-ex)*t,z=ez+(tz-ez)*t;
            pt(2,J.c_boite(J.V3(1.5f,0.1f,0.22f)),P(x,z,0.02f),J.V3(0,ang,0),BOIS_SOMBRE);
        }
        // Three loaded wagons at 30%, 52% and 74% of the way. Their ore seeds 2950 to 2952 are
        // fixed, so these wagons use no draw.
        for(int k=0;k<3;k++)
        {
            float t=0.3f+k*0.22f,x=ex+(tx-ex)*t,z=ez+(tz-ez)*t,mg=C_monde.hauteur(x,z);
            pt(2,J.c_boite(J.V3(1.2f,0.8f,1.6f)),J.V3(x,mg+0.65f,z),J.V3(0,ang,0),BOIS);
            pt(1,J.c_roc(0.55f,0.4f,0.7f,(uint)(2950+k),0.6f),J.V3(x,mg+1.1f,z),J.V3(0,ang,0),J.RVB(0.62f,0.64f,0.7f));
            J.obstacle(x,z,1,1.3f,mg);
        }
        // gravats, tentes et feux des mineurs
        for(int k=0;k<6;k++)
        {
            // Six spoil rocks at a random angle and 8 to 16 units from the camp centre. Each costs
            // two draws for position, two for size and five inside rocher.
            float a=rr()*J.TAU,d=rre(8,16);
            rocher(tx+J.cosf_(a)*d,tz+J.sinf_(a)*d,rre(0.8f,1.4f),rre(0.6f,1),J.RVB(0.6f,0.62f,0.68f));
        }
        tente(tx-6,tz-8,J.RVB(0.45f,0.42f,0.38f),1);
        tente(tx+9,tz-4,J.RVB(0.45f,0.42f,0.38f),0.9f);
        feu(tx,tz);
        feu(tx+4,tz+10);
        // A cold-tinted light 1.6 above the entrance, range 9, strength 1.4.
        lueur(J.V3(ex,emg+1.6f,ez),J.RVB(0.55f,0.7f,1),9,1.4f);
    }

    static void pendus()
    {
        float cx=-230,cz=-2330;
        for(int k=0;k<5;k++)
        {
            // Five gallows on a circle of radius 9, 72 degrees apart starting at 0.3 rad. Each
            // reads the ground at its own spot and uses no random draw.
            float a=k*J.TAU/5+0.3f;
            float x=cx+J.cosf_(a)*9,z=cz+J.sinf_(a)*9,mg=C_monde.hauteur(x,z);
            // gibet : deux montants, la traverse, la corde et le pendu
            for(int s=-1;s<=1;s+=2)
                pt(2,J.c_boite(J.V3(0.25f,4.4f,0.25f)),J.V3(x+J.sinf_(a)*1.3f*s,mg+2.1f,z-J.cosf_(a)*1.3f*s),J.V3(0,a,0),BOIS_GRIS);
            // The uprights sit ±1.3 along (sin a, -cos a). The beam is yawed a + π/2 to lie across
            // them at 4.2.
            pt(2,J.c_boite(J.V3(0.25f,0.25f,3.2f)),J.V3(x,mg+4.2f,z),J.V3(0,a+J.HALF_PI,0),BOIS_GRIS);
            pt(0,J.c_cylindre(0.02f,0.02f,1.4f,4,true),J.V3(x,mg+3.4f,z),J.V3(0,0,0),J.RVB(0.55f,0.48f,0.34f));
            pt(5,J.c_cylindre(0.35f,0.35f,1.2f,8,false),J.V3(x,mg+2.3f,z),J.V3(0,0,0),J.RVB(0.28f,0.27f,0.27f));
            J.obstacle(x,z,1.4f,4.4f,mg);
        }
        // Ten dead trees placed at random 14 to 30 from the centre, outside the gallows ring of
        // radius 9 and its 1.4 footprints.
        for(int k=0;k<10;k++)
        {
            float a=rr()*J.TAU,r=rre(14,30);
            arbre_mort(cx+J.cosf_(a)*r,cz+J.sinf_(a)*r,rre(0.9f,1.3f));
        }
        feu(cx+2,cz+3);
    }

    static void cimetiere_avenir()
    {
        float cx=90,cz=-2385;
        for(int k=0;k<28;k++)   // muret circulaire, ouvert sur deux segments
        {
            // Each wall piece is the chord between consecutive 1/28 turns on radius 26, about 5.82
            // units long. Skipping k = 3 and 4 removes the arc from 3/28 to 5/28 of a turn,
            // leaving an opening of about 11.6 units.
            float a0=k*J.TAU/28,a1=(k+1)*J.TAU/28;
            if(k==3||k==4)continue;
            float x0=cx+J.cosf_(a0)*26,z0=cz+J.sinf_(a0)*26,x1=cx+J.cosf_(a1)*26,z1=cz+J.sinf_(a1)*26;
            float dx=x1-x0,dz=z1-z0,long_=J.sqrtf_(dx*dx+dz*dz),rot=J.atan2f_(dx,dz);
            float mx=(x0+x1)/2,mz=(z0+z1)/2,mg=C_monde.hauteur(mx,mz);
            // The chord is lengthened by 0.1 to close seams. Its footprint is one circle of radius
            // 0.55 times the chord, about 3.2, at the midpoint.
            pt(9,J.c_boite(J.V3(0.6f,1.2f,long_+0.1f)),J.V3(mx,mg+0.4f,mz),J.V3(0,rot,0),J.RVB(0.55f,0.55f,0.52f));
            J.obstacle(mx,mz,long_*0.55f,1,mg);
        }
        // Graves sit on a 7×7 grid of about 5.2 by 5.0 units with jitter. The middle 3×3 is left
        // for the central tomb, and cells that land over 22 from the centre are dropped. The
        // jitter is drawn before the distance test, so dropped cells still consume two draws.
        for(int i=-3;i<=3;i++)for(int j=-3;j<=3;j++)
        {
            if(J.absf(i)<=1&&J.absf(j)<=1)continue;
            float x=cx+i*5.2f+rre(-0.4f,0.4f),z=cz+j*5.0f+rre(-0.3f,0.3f);
            if(J.dist2d(x,z,cx,cz)>22)continue;
            float mg=C_monde.hauteur(x,z);
            // The headstone colour is a random blend between PIERRE_GORRE and GRANIT. The flat
            // slab sits 1 unit toward -z of the stone.
            pt(1,J.c_boite(J.V3(0.75f,1.15f,0.18f)),J.V3(x,mg+0.45f,z),J.V3(rre(-0.12f,0.12f),rre(-0.15f,0.15f),rre(-0.1f,0.1f)),J.lerp3(PIERRE_GORRE,GRANIT,rr()));
            pt(1,J.c_boite(J.V3(0.9f,0.12f,1.8f)),J.V3(x,mg+0.04f,z-1),J.V3(0,0,0),SOMBRE);
            J.obstacle(x,z,0.5f,1.1f,mg);
        }
        float cmg=C_monde.hauteur(cx,cz);     // la tombe centrale
        pt(11,J.c_boite(J.V3(2.4f,0.7f,3.6f)),J.V3(cx,cmg+0.3f,cz),J.V3(0,0.2f,0),J.RVB(0.82f,0.8f,0.74f));
        pt(11,J.c_boite(J.V3(2.6f,0.25f,3.8f)),J.V3(cx,cmg+0.75f,cz),J.V3(0,0.2f,0),J.RVB(0.86f,0.84f,0.78f));
        pt(8,J.c_boite(J.V3(1.6f,0.02f,0.12f)),J.V3(cx,cmg+0.89f,cz+0.6f),J.V3(0,0.2f,0),J.RVB(1,1,1));
        J.obstacle(cx,cz,2,1,cmg);
        lueur(J.V3(cx,cmg+1.5f,cz),J.RVB(0.85f,0.9f,1),10,1.2f);
        // le mausolée
        float px=cx-14,pz=cz-18,pmg=C_monde.hauteur(px,pz);
        // The building stands 14 toward -x and 18 toward -z of the centre. The two side walls at
        // ±3 in x each get two footprints at z ± 2, and the back wall at pz - 3.5 gets one of
        // radius 3.2.
        for(int s=-1;s<=1;s+=2)
        {
            pt(11,J.c_boite(J.V3(0.8f,5,7)),J.V3(px+3*s,pmg+2.2f,pz),J.V3(0,0,0),PIERRE_GORRE);
            J.obstacle(px+3*s,pz-2,0.9f,5,pmg);J.obstacle(px+3*s,pz+2,0.9f,5,pmg);
        }
        pt(11,J.c_boite(J.V3(6.8f,5,0.8f)),J.V3(px,pmg+2.2f,pz-3.5f),J.V3(0,0,0),PIERRE_GORRE);
        J.obstacle(px,pz-3.5f,3.2f,5,pmg);
    }

    static void pont_eau()     // le Pont sous l'Eau
    {
        // z is the river centre at x = 500 from C_monde.riviere_z. The abutments stand 13 either
        // side of it, each a 1.2-high base centred 0.3 below ground with two piers at x ± 2.7.
        float x=500,z=C_monde.riviere_z(x);
        for(int s=-1;s<=1;s+=2)
        {
            float zz=z+s*13,mgm=C_monde.hauteur(x,zz);
            // culées : socle + piles
            pt(11,J.c_boite(J.V3(5.4f,1.2f,3)),J.V3(x,mgm-0.3f,zz),J.V3(0,0,0),PIERRE_GORRE);
            for(int q=-1;q<=1;q+=2)
            {
                pt(11,J.c_boite(J.V3(0.6f,2.6f,0.6f)),J.V3(x+q*2.7f,mgm+0.8f,zz),J.V3(0,0,0),PIERRE_GORRE);
                J.obstacle(x+q*2.7f,zz,0.5f,2.6f,mgm);
            }
        }
        // Pilings run from z - 11 to z + 11 in 2.4 steps: ten rows of two at x ± 2.6. They sit at
        // the fixed height -0.8 rather than on the ground, and have no footprint.
        for(float zz=z-RIV_DEMI_G-1;zz<=z+RIV_DEMI_G+1;zz+=2.4f)   // pilotis sous l'eau
            for(int q=-1;q<=1;q+=2)
                pt(2,J.c_cylindre(0.09f,0.11f,2.6f,6,true),J.V3(x+q*2.6f,-0.8f,zz),J.V3(rre(-0.06f,0.06f),0,rre(-0.06f,0.06f)),BOIS_GRIS);
    }

    static void pont_epee()    // le Pont de l'Épée : une lame jetée sur la rivière
    {
        // mg is the ground at the river centre. The 35-long blade lies 0.06 below it along z,
        // centred 1.5 toward -z, and the narrower 34-long strip rides on top. Neither gets a
        // footprint.
        float x=-400,z=C_monde.riviere_z(x),mg=C_monde.hauteur(x,z);
        v3 acier=J.RVB(0.78f,0.8f,0.84f);
        pt(5,J.c_boite(J.V3(1.15f,0.14f,35)),J.V3(x,mg-0.06f,z-1.5f),J.V3(0,0,0),acier);   // la lame, fine et longue
        pt(5,J.c_boite(J.V3(0.25f,0.2f,34)),J.V3(x,mg+0.02f,z-1.5f),J.V3(0,0,0),J.RVB(0.66f,0.68f,0.72f));
        // sur la rive nord
        float gz=z+RIV_DEMI_G+6,gmg=C_monde.hauteur(x,gz);
        // The bank pieces stand RIV_DEMI_G + 6 = 16 toward +z of the centre, each at that spot's
        // ground height.
        pt(6,J.c_boite(J.V3(5,0.4f,0.55f)),J.V3(x,gmg+0.15f,gz),J.V3(0,0,0),J.RVB(1,1,1));
        pt(2,J.c_cylindre(0.2f,0.2f,2.8f,8,true),J.V3(x+1.6f,gmg+0.2f,gz+1.7f),J.V3(J.HALF_PI,0,0),J.RVB(0.3f,0.16f,0.1f));
        pt(6,J.c_ellipsoide(0.4f,0.35f,0.4f,10),J.V3(x+1.6f,gmg+0.25f,gz+3.3f),J.V3(0,0,0),J.RVB(1,1,1));
        for(int s=-1;s<=1;s+=2)   // deux socles et leurs pierres sur la rive sud
        {
            // On the other side, 17 toward -z, two bases stand at x ± 3.2. Each carries a rock
            // with fixed seed 2979 or 2981 and a rounded stone above it.
            float cx=x+s*3.2f,cz=z-RIV_DEMI_G-7,mgr=C_monde.hauteur(cx,cz);
            pt(11,J.c_boite(J.V3(1.6f,1.2f,2.4f)),J.V3(cx,mgr+0.5f,cz),J.V3(0,0,0),PIERRE_GORRE);
            pt(1,J.c_roc(0.9f,1.3f,1.4f,(uint)(2980+s),0.35f),J.V3(cx,mgr+1.8f,cz),J.V3(0,0,0),J.RVB(0.62f,0.58f,0.5f));
            pt(1,J.c_ellipsoide(0.55f,0.6f,0.6f,10),J.V3(cx,mgr+2.5f,cz-0.9f),J.V3(0,0,0),J.RVB(0.62f,0.58f,0.5f));
            J.obstacle(cx,cz,1.3f,3,mgr);
        }
        lueur(J.V3(x,mg+1,z),J.RVB(0.75f,0.85f,1),12,1);
    }

    static void chateau_gorre()    // le château de Gorre, enceinte pâle
    {
        // Square wall of half side R = 52, built with explicit courtine calls. The ±z sides are
        // whole. The ±x sides are each split into runs from ±R to ±4.5, leaving a 9-unit gate in
        // each. COURS and gorre_herbe use the same centre.
        float cx=40,cz=-2640;
        float R=52,h=8.5f;
        v3 mur=J.RVB(0.62f,0.6f,0.56f);
        // enceinte carrée pâle, donjon au fond, deux portes (est et ouest)
        courtine(cx-R,cz+R,cx+R,cz+R,h,2.4f,mur,true);
        courtine(cx-R,cz-R,cx+R,cz-R,h,2.4f,mur,true);
        for(int s=-1;s<=1;s+=2)
        {
            courtine(cx+s*R,cz+R,cx+s*R,cz+4.5f,h,2.4f,mur,true);
            courtine(cx+s*R,cz-4.5f,cx+s*R,cz-R,h,2.4f,mur,true);
            // Gate towers stand 6.5 either side of each gate centre, 2 units past the wall ends,
            // with radius 3.4 and height h + 3.
            for(int q=-1;q<=1;q+=2)tour_ronde(cx+s*R,cz+q*6.5f,3.4f,h+3,mur,SABLE_);
            // le linteau au-dessus de la porte et ses deux bannières
            float my=C_monde.hauteur(cx+s*R,cz);
            // The lintel is 9.6 long along z across the 9-unit opening. my is read at the gate
            // centre, so the lintel follows that spot rather than the wall pieces.
            pt(4,J.c_boite(J.V3(2.6f,2.4f,9.6f)),J.V3(cx+s*R,my+h+0.2f,cz),J.V3(0,0,0),mur);
            banniere(cx+s*(R+5),cz+6,6,SABLE_,ARGENT);
            banniere(cx+s*(R+5),cz-6,6,SABLE_,ARGENT);
        }
        // Corner towers: bit 0 of k picks +R or -R in x and bit 1 picks it in z, so k = 0..3 give
        // (-,-), (+,-), (-,+), (+,+). Radius 5.2, height h + 5.
        for(int k=0;k<4;k++)tour_ronde(cx+((k&1)!=0?R:-R),cz+((k&2)!=0?R:-R),5.2f,h+5,mur,SABLE_);
        // The keep is 22 toward -z. Its 18×16 footprint is covered by two circles of 6.5 at x ± 5.
        float dx=cx,dz=cz-22,dmg=C_monde.hauteur(dx,dz);
        pt(11,J.c_boite(J.V3(18,22,16)),J.V3(dx,dmg+10.5f,dz),J.V3(0,0,0),J.RVB(0.66f,0.64f,0.6f));
        pt(14,J.PROFIL(4,2,J.K(0,13.6f,13.6f,13.6f),J.K(8,0.1f,0.1f,0.1f)),
           J.V3(dx,dmg+21.4f,dz),J.V3(0,0.7853982f,0),SABLE_);
        // Door and windows are plates 0.05 thin at dz + 8.02, just outside the keep's face at half
        // its 16 depth.
        pt(7,J.c_boite(J.V3(3,4.2f,0.05f)),J.V3(dx,dmg+2,dz+8.02f),J.V3(0,0,0),J.RVB(1,1,1));
        for(int k=0;k<3;k++)
            pt(7,J.c_boite(J.V3(1,2.2f,0.05f)),J.V3(dx-5+k*5,dmg+12,dz+8.02f),J.V3(0,0,0),J.RVB(1,1,1));
        J.obstacle(dx-5,dz,6.5f,22,dmg);J.obstacle(dx+5,dz,6.5f,22,dmg);
        banniere(dx-4,dz+11,7,SABLE_,ARGENT);banniere(dx+4,dz+11,7,SABLE_,ARGENT);
        brasero(dx-6,dz+11);brasero(dx+6,dz+11);
        // les maisons de la cour, le long de l'enceinte nord, et deux au fond
        for(int k=0;k<5;k++)
            C_ville.ville_maison(cx-36+k*18,cz+R-11,0,-1,10,8,k%2==0?2:1,29000+(uint)(k*37));
        // Five houses sit 18 apart along the +z wall, 11 inside it, each with its own seed (29000
        // + 37k). Then two houses stand 12 inside each ±x wall at cz - 30, with seeds 29299 and
        // 29301.
        for(int s=-1;s<=1;s+=2)
            C_ville.ville_maison(cx+s*(R-12),cz-30,-s,0,9,7,1,(uint)(29300+s));
        // le trône sur sa marche
        float pmg=C_monde.hauteur(cx,cz+10);
        // The round step uses no random draw. Its 1.05-radius top plate sits 0.8 up, just above
        // the 1-high base centred at 0.45.
        pt(11,J.c_cylindre(1.3f,1.3f,1,14,false),J.V3(cx,pmg+0.45f,cz+10),J.V3(0,0,0),PIERRE_GORRE);
        pt(7,J.c_cylindre(1.05f,1.05f,0.02f,14,true),J.V3(cx,pmg+0.8f,cz+10),J.V3(0,0,0),J.RVB(1,1,1));
        J.obstacle(cx,cz+10,1.4f,1,pmg);
        // Six crates in two rows of three: k % 3 picks the column and k / 3 the row, both 1.3
        // apart.
        for(int k=0;k<6;k++)caisse(cx+22+k%3*1.3f,cz+8+k/3*1.3f,rre(0.7f,0.95f));
    }

    static void camp_meleagant()
    {
        float cx=520,cz=-2640;
        // Stake arc of radius 36 from 3.4415927 to 9.124778 rad, 0.6 rad short of a full turn. The
        // opening runs from about 2.84 to 3.44 rad, centred on π. That gives about 21.6 units open
        // on the -x side, where two banners stand at cx - 34.
        palissade(cx,cz,36,3.4415927f,9.124778f,3.8f);
        for(int k=0;k<6;k++)
        {
            // Six pavilions on radius 20 starting at 0.5 rad, each with a random scale of 0.85 to
            // 1 besides its own draw.
            float a=k*J.TAU/6+0.5f;
            pavillon(cx+J.cosf_(a)*20,cz+J.sinf_(a)*20,SABLE_,GUEULES,rre(0.85f,1));
        }
        banniere(cx-34,cz+6,6,SABLE_,GUEULES);banniere(cx-34,cz-6,6,SABLE_,GUEULES);
        banniere(cx,cz,7,GUEULES,SABLE_);
        feu(cx+6,cz+4);feu(cx-8,cz-6);feu(cx+2,cz-12);
        // rateliers d'armes
        for(int k=0;k<4;k++)
        {
            // Four weapon racks 7 apart at cz + 10. Each is a bar 1.3 up with four spears 0.6
            // apart, leaning 0.12 rad about x.
            float x=cx-12+k*7,z=cz+10,mg=C_monde.hauteur(x,z);
            pt(2,J.c_boite(J.V3(2.4f,0.12f,0.12f)),J.V3(x,mg+1.3f,z),J.V3(0,0,0),BOIS_SOMBRE);
            for(int q=0;q<4;q++)
                pt(5,J.c_cylindre(0.03f,0.03f,2.2f,5,true),J.V3(x-0.9f+q*0.6f,mg+1.1f,z+0.15f),J.V3(0.12f,0,0),J.RVB(0.6f,0.6f,0.62f));
            J.obstacle(x,z,1.3f,1.6f,mg);
        }
    }

    // la tour de la Charrette : tour ronde sombre, toit pourpre, porte tournée vers le château
    static void tour_charrette()
    {
        // Shaft of height 30 centred at mg + 14.2, so 0.8 of it lies below the ground. The
        // 1.2-high band is centred at 29.6 and the merlons at 30.7.
        float x=-480,z=-2660,mg=C_monde.hauteur(x,z);
        v3 pierre=J.RVB(0.3f,0.29f,0.33f);
        pt(4,J.c_cylindre(7,7.6f,30,22,true),J.V3(x,mg+14.2f,z),J.V3(0,0,0),pierre);
        pt(4,J.c_cylindre(7.8f,7.8f,1.2f,22,true),J.V3(x,mg+29.6f,z),J.V3(0,0,0),pierre);
        // Fourteen merlons on radius 7.4, one every 1/14 turn, each yawed by -a.
        for(int k=0;k<14;k++)
        {
            float a=k*J.TAU/14;
            pt(4,J.c_boite(J.V3(1.1f,1.4f,0.7f)),J.V3(x+J.cosf_(a)*7.4f,mg+30.7f,z+J.sinf_(a)*7.4f),J.V3(0,-a,0),pierre);
        }
        pt(14,J.PROFIL(22,2,J.K(0,8.2f,8.2f,8.2f),J.K(11,0.1f,0.1f,0.1f)),J.V3(x,mg+31.2f,z),J.V3(0,0,0),J.RVB(0.32f,0.16f,0.42f));
        // Two thin rings at heights 9 and 20 with radii 7.65 and 7.25. They are the only pieces of
        // lot 12 here.
        pt(12,J.c_cylindre(7.65f,7.65f,0.35f,22,false),J.V3(x,mg+9,z),J.V3(0,0,0),J.RVB(1,1,1));
        pt(12,J.c_cylindre(7.25f,7.25f,0.35f,22,false),J.V3(x,mg+20,z),J.V3(0,0,0),J.RVB(1,1,1));
        float rot=J.atan2f_(40-x,-2640-z);   // face au château de Gorre
        // rot points at (40,-2640), the Gorre castle centre. The door plate sits 7.62 out along
        // (sin rot, cos rot). Four windows at height 24 fan around rot in 0.42 steps: (k -
        // 1.5)*0.42 gives -0.63, -0.21, 0.21 and 0.63 rad.
        pt(7,J.c_boite(J.V3(2.6f,4.4f,0.05f)),J.V3(x+J.sinf_(rot)*7.62f,mg+2,z+J.cosf_(rot)*7.62f),J.V3(0,rot,0),J.RVB(1,1,1));
        for(int k=0;k<4;k++)
        {
            float a=rot+(k-1.5f)*0.42f;
            pt(7,J.c_boite(J.V3(0.7f,1.6f,0.05f)),J.V3(x+J.sinf_(a)*7.3f,mg+24,z+J.cosf_(a)*7.3f),J.V3(0,a,0),J.RVB(1,1,1));
        }
        J.obstacle(x,z,7.8f,30,mg);
        // Two braziers stand 11 out along the door's direction and ±3.5 sideways along (cos rot,
        // -sin rot). The light below sits 9 out, between the door and the braziers.
        for(int s=-1;s<=1;s+=2)
            brasero(x+J.sinf_(rot)*11+J.cosf_(rot)*3.5f*s,z+J.cosf_(rot)*11-J.sinf_(rot)*3.5f*s);
        lueur(J.V3(x+J.sinf_(rot)*9,mg+3,z+J.cosf_(rot)*9),J.RVB(0.7f,0.3f,1),14,1.8f);
        // Eight dark rocks at random angle and 18 to 30 out, just beyond the 7.8 footprint.
        for(int k=0;k<8;k++)
        {
            float a=rr()*J.TAU,d=rre(18,30);
            rocher(x+J.cosf_(a)*d,z+J.sinf_(a)*d,rre(1,2.2f),rre(1,2),SOMBRE);
        }
    }

    // enceinte carrée de demi-côté D : portes selon P_N/P_S/P_E/P_O, tours d'angle, donjon si donjon_l>0
    static void chateau(float cx,float cz,float D,float h,v3 mur,v3 toit,int portes,float donjon_l,float donjon_h,v3 ban_fond,v3 ban_motif)
    {
        // k = 0..3 walks the four sides: 0 tests P_N (z = cz + D), 1 P_S (z = cz - D), 2 P_E (x =
        // cx + D), 3 P_O (x = cx - D). The P_* constants are single bits, so a portes value such
        // as P_S|P_E|P_O opens three sides. s is +1 for k = 0 and 2; le_long_de_x is true for the
        // two z sides.
        for(int k=0;k<4;k++)
        {
            int bit=k==0?P_N:k==1?P_S:k==2?P_E:P_O;
            bool porte=(portes&bit)!=0;
            float s=(k==0||k==2)?1:-1;
            bool le_long_de_x=k<2;
            v3 d0=le_long_de_x?J.V3(cx-D,0,cz+s*D):J.V3(cx+s*D,0,cz+D);
            v3 d1=le_long_de_x?J.V3(cx+D,0,cz+s*D):J.V3(cx+s*D,0,cz-D);
            // A side whose bit is clear is one full crenellated courtine, and continue skips the
            // gate work.
            if(!porte){courtine(d0.x,d0.z,d1.x,d1.z,h,2.4f,mur,true);continue;}
            // m is the side's midpoint and u the unit direction from d0 to d1. The wall stops 4.5
            // short of m on each side, leaving a 9-unit gate, and the two gate towers stand 6.5
            // along u each way.
            v3 m=J.mul3(J.add3(d0,d1),0.5f),u=J.norm3(J.sub3(d1,d0));
            courtine(d0.x,d0.z,m.x-u.x*4.5f,m.z-u.z*4.5f,h,2.4f,mur,true);
            courtine(m.x+u.x*4.5f,m.z+u.z*4.5f,d1.x,d1.z,h,2.4f,mur,true);
            for(int q=-1;q<=1;q+=2)tour_ronde(m.x+u.x*6.5f*q,m.z+u.z*6.5f*q,3.2f,h+3,mur,toit);
            float pmg=C_monde.hauteur(m.x,m.z);
            // The lintel's 9.6 length runs along the wall: in x for the z sides, in z for the x
            // sides.
            pt(4,J.c_boite(le_long_de_x?J.V3(9.6f,2.4f,2.6f):J.V3(2.6f,2.4f,9.6f)),J.V3(m.x,pmg+h+0.2f,m.z),J.V3(0,0,0),mur);
            // dehors points away from the centre. The two banners stand 5 outside the gate and 6
            // to either side of it along u.
            v3 dehors=le_long_de_x?J.V3(0,0,s):J.V3(s,0,0);
            banniere(m.x+dehors.x*5+u.x*6,m.z+dehors.z*5+u.z*6,6,ban_fond,ban_motif);
            banniere(m.x+dehors.x*5-u.x*6,m.z+dehors.z*5-u.z*6,6,ban_fond,ban_motif);
        }
        // Corner towers use the same bit pattern as chateau_gorre, with radius 4.6 and height h +
        // 5.
        for(int k=0;k<4;k++)tour_ronde(cx+((k&1)!=0?D:-D),cz+((k&2)!=0?D:-D),4.6f,h+5,mur,toit);
        // donjon_l = 0, as passed by chateau_chariot and tour_blanche, skips the keep. Otherwise
        // it sits 0.42D toward -z. For Caerleon (D = 46, donjon_l = 17, donjon_h = 24) that is cz
        // - 19.32, with a 17×24×14.45 box.
        if(donjon_l>0)
        {
            float dx=cx,dz=cz-D*0.42f,dmg=C_monde.hauteur(dx,dz);
            // The keep is donjon_h tall, centred at donjon_h/2 - 0.5 so its base is half a unit
            // below ground. Its colour is mur moved 5% toward white.
            pt(11,J.c_boite(J.V3(donjon_l,donjon_h,donjon_l*0.85f)),J.V3(dx,dmg+donjon_h/2-0.5f,dz),J.V3(0,0,0),J.lerp3(mur,J.RVB(1,1,1),0.05f));
            pt(14,J.PROFIL(4,2,J.K(0,donjon_l*0.76f,donjon_l*0.76f,donjon_l*0.76f),J.K(donjon_l*0.45f,0.1f,0.1f,0.1f)),
               J.V3(dx,dmg+donjon_h-0.6f,dz),J.V3(0,0.7853982f,0),toit);
            // Door and window plates sit at donjon_l*0.425 + 0.02, just outside the keep's face at
            // half its 0.85*donjon_l depth.
            pt(7,J.c_boite(J.V3(2.6f,3.8f,0.05f)),J.V3(dx,dmg+1.8f,dz+donjon_l*0.425f+0.02f),J.V3(0,0,0),J.RVB(1,1,1));
            for(int k=0;k<3;k++)
                pt(7,J.c_boite(J.V3(0.9f,2,0.05f)),J.V3(dx-donjon_l*0.28f+k*donjon_l*0.28f,dmg+donjon_h*0.6f,dz+donjon_l*0.425f+0.02f),J.V3(0,0,0),J.RVB(1,1,1));
            // Two circles of radius 0.38l at x ± 0.25l stand in for the rectangular keep.
            J.obstacle(dx-donjon_l*0.25f,dz,donjon_l*0.38f,donjon_h,dmg);
            J.obstacle(dx+donjon_l*0.25f,dz,donjon_l*0.38f,donjon_h,dmg);
            banniere(dx-donjon_l*0.3f,dz+donjon_l*0.6f,7,ban_fond,ban_motif);
            banniere(dx+donjon_l*0.3f,dz+donjon_l*0.6f,7,ban_fond,ban_motif);
        }
    }

    static void barque(float x,float z,float y,float rot,float l,v3 coque)
    {
        // Hull sizes scale with the length l (0.18l, 0.12l, 0.5l), with a deck board 0.07l above
        // it. y comes from the caller, not the terrain, so boats sit at fixed values such as -0.5
        // to -0.65 and have no footprint.
        pt(2,J.c_ellipsoide(l*0.18f,l*0.12f,l*0.5f,14),J.V3(x,y,z),J.V3(0,rot,0),coque);
        pt(2,J.c_boite(J.V3(l*0.3f,0.06f,l*0.8f)),J.V3(x,y+l*0.07f,z),J.V3(0,rot,0),BOIS);
    }

    // barque + mât + voile, et une croix sur la voile si sa couleur n'est pas noire
    static void bateau(float x,float z,float y,float rot,float l,v3 coque,v3 voile,v3 croix)
    {
        // The mast is 0.6l tall at y + 0.33l. The sail is 0.32l wide and yawed a quarter turn from
        // the hull.
        barque(x,z,y,rot,l,coque);
        pt(2,J.c_cylindre(0.14f,0.18f,l*0.6f,8,true),J.V3(x,y+l*0.33f,z),J.V3(0,0,0),BOIS_SOMBRE);
        pt(3,J.c_boite(J.V3(l*0.32f,l*0.3f,0.05f)),J.V3(x,y+l*0.42f,z),J.V3(0,rot+J.HALF_PI,0),voile);
        // The cross is two bars on the sail at its yaw. It is skipped when the components sum to
        // zero or less, as with the black croix that falaises passes.
        if(croix.x+croix.y+croix.z>0)
        {
            pt(0,J.c_boite(J.V3(l*0.06f,l*0.22f,0.06f)),J.V3(x,y+l*0.42f,z),J.V3(0,rot+J.HALF_PI,0),croix);
            pt(0,J.c_boite(J.V3(l*0.2f,l*0.05f,0.06f)),J.V3(x,y+l*0.46f,z),J.V3(0,rot+J.HALF_PI,0),croix);
        }
    }

    static void menhir(float x,float z,float h,v3 c)
    {
        // Standing stone with a seed drawn from rng_g, random width 0.7 to 1 and depth 0.5 to 0.8,
        // its centre 0.42h above ground, a slight tilt and a full random yaw. The footprint stays
        // at 0.8 whatever the size. Each call takes six draws.
        pt(1,J.c_roc(rre(0.7f,1),h,rre(0.5f,0.8f),J.hasard_u32(ref rng_g),0.35f),P(x,z,h*0.42f),
           J.V3(rre(-0.05f,0.05f),rr()*J.TAU,rre(-0.05f,0.05f)),c);
        J.obstacle(x,z,0.8f,h,C_monde.hauteur(x,z));
    }

    // ------------------------------------------------------------------ au sud de la rivière
    static void pommier_des_reines()
    {
        // The whole tree is placed from one ground height mg. The trunk profile leans slightly
        // (0.04 and 0.03 rad).
        float x=-200,z=-3088,mg=C_monde.hauteur(x,z);
        v3 ecorce=J.RVB(0.36f,0.27f,0.2f);
        pt(2,J.PROFIL(10,4,J.K(0,0.75f,0.75f,0.75f),J.K(0.8f,0.5f,0.5f,0.5f),J.K(3.2f,0.42f,0.42f,0.42f),J.K(4.4f,0.2f,0.2f,0.2f)),
           J.V3(x,mg-0.1f,z),J.V3(0.04f,0,0.03f),ecorce);
        // Five branches 72 degrees apart from 0.4 rad, 1.2 out at height 4.6, yawed by -a and
        // leaning 0.95 about z.
        for(int k=0;k<5;k++)
        {
            float a=k*J.TAU/5+0.4f;
            pt(2,J.c_cylindre(0.08f,0.2f,3.2f,7,true),J.V3(x+J.cosf_(a)*1.2f,mg+4.6f,z+J.sinf_(a)*1.2f),J.V3(0,-a,0.95f),ecorce);
        }
        for(int k=0;k<7;k++)   // le feuillage
        {
            // Seven leaf masses: k = 0 sits on the axis (d = 0) and the rest on radius 2.6. Odd k
            // are raised 0.6 through k % 2 * 0.6.
            float a=k*J.TAU/7,d=k==0?0:2.6f;
            pt(0,J.c_ellipsoide(2.6f,1.8f,2.6f,12),J.V3(x+J.cosf_(a)*d,mg+6+k%2*0.6f,z+J.sinf_(a)*d),J.V3(0,a,0),J.RVB(0.32f,0.5f,0.2f));
        }
        for(int k=0;k<28;k++)  // les pommes
        {
            // 28 apples at random angle, 1.5 to 4.4 out and 4.6 to 7.2 up, three draws each.
            float a=rr()*J.TAU,d=rre(1.5f,4.4f);
            pt(0,J.c_ellipsoide(0.12f,0.12f,0.12f,6),J.V3(x+J.cosf_(a)*d,mg+rre(4.6f,7.2f),z+J.sinf_(a)*d),J.V3(0,0,0),J.RVB(0.75f,0.12f,0.08f));
        }
        J.obstacle(x,z,0.9f,6,mg);
        // au pied de l'arbre : des pièces d'armure et un écu à bandes
        float ax=x+2.2f,az=z-1.6f,amg=C_monde.hauteur(ax,az);
        // The armour pieces are placed from one ground height taken 2.2 toward +x and 1.6 toward
        // -z of the trunk.
        pt(5,J.c_boite(J.V3(0.6f,0.75f,0.32f)),J.V3(ax,amg+0.35f,az),J.V3(0.35f,0.4f,0),J.RVB(0.72f,0.74f,0.78f));
        pt(5,J.c_ellipsoide(0.18f,0.22f,0.2f,10),J.V3(ax+0.5f,amg+0.18f,az+0.5f),J.V3(0,0,0),J.RVB(0.72f,0.74f,0.78f));
        pt(0,J.c_boite(J.V3(0.8f,1,0.06f)),J.V3(ax-0.6f,amg+0.48f,az+0.4f),J.V3(-0.2f,0.9f,0),J.RVB(0.86f,0.86f,0.88f));
        // Three red bands 0.28 apart across the shield, sharing its tilt and yaw plus a 0.6 roll.
        for(int k=0;k<3;k++)
            pt(0,J.c_boite(J.V3(0.82f,0.1f,0.07f)),J.V3(ax-0.6f,amg+0.2f+k*0.28f,az+0.4f),J.V3(-0.2f,0.9f,0.6f),GUEULES);
        // trois bancs de pierre
        for(int k=0;k<3;k++)
        {
            // Three benches on radius 7 at 2.4, 3.1 and 3.8 rad. Each back is set 0.45 further out
            // along the same angle and turned a quarter turn from the seat.
            float a=2.4f+k*0.7f;
            float bx=x+J.cosf_(a)*7,bz=z+J.sinf_(a)*7,bmg=C_monde.hauteur(bx,bz);
            pt(11,J.c_boite(J.V3(1.1f,0.6f,1)),J.V3(bx,bmg+0.25f,bz),J.V3(0,-a,0),PIERRE_GORRE);
            pt(11,J.c_boite(J.V3(1.1f,1.4f,0.25f)),J.V3(bx+J.cosf_(a)*0.45f,bmg+0.9f,bz+J.sinf_(a)*0.45f),J.V3(0,-a+J.HALF_PI,0),PIERRE_GORRE);
            J.obstacle(bx,bz,0.7f,1,bmg);
        }
        lueur(J.V3(x,mg+2,z),J.RVB(0.75f,0.45f,1),9,0.9f);
    }

    static void caerleon()
    {
        float cx=300,cz=-3060,R=46;
        // Gates on the P_S, P_E and P_O sides; keep 17 wide and 24 tall. D = 46 matches the COURS
        // entry, and gorre_herbe uses 48.
        chateau(cx,cz,R,9,J.RVB(0.6f,0.56f,0.5f),J.RVB(0.3f,0.32f,0.38f),P_S|P_E|P_O,17,24,GUEULES,OR_G);
        // la ville au pied
        for(int i=0;i<4;i++)for(int j=0;j<2;j++)
        {
            // Houses on a 4×2 grid at x offsets -30, -14, 2 and 18 and z offsets +28 and +15. The
            // offset 2 falls within 6 of the centre line and is skipped in both rows, so six
            // houses are placed. Seeds are 31000 + 7i + 31j.
            float x=cx-30+i*16,z=cz+28-j*13;
            if(J.absf(x-cx)<6)continue;
            C_ville.ville_maison(x,z,0,j==0?1:-1,9,7,(i+j)%2==0?2:1,(uint)(31000+i*7+j*31));
        }
        // Four more houses 30 either side in x, at cz - 10 and cz - 24, with seeds 31200 + 11j +
        // s.
        for(int s=-1;s<=1;s+=2)
        for(int j=0;j<2;j++)
            C_ville.ville_maison(cx+s*30,cz-10-j*14,-s,0,9,7,1,(uint)(31200+j*11+s));
        float fmg=C_monde.hauteur(cx,cz+6);   // la fontaine
        pt(11,J.c_cylindre(1.4f,1.4f,1,14,false),J.V3(cx,fmg+0.45f,cz+6),J.V3(0,0,0),PIERRE_GORRE);
        J.obstacle(cx,cz+6,1.5f,1,fmg);
        for(int k=0;k<6;k++)caisse(cx+14+k%3*1.3f,cz+4+k/3*1.3f,rre(0.7f,0.95f));
        // le port : quais, un bateau, deux barques
        float ox=C_monde.cote_x(cz);
        // ox is the coast x at cz. Two quay rows at cz ± 9 run from 4 past the +x wall up to ox +
        // 22 in 4-unit steps, each block 4.05 long so they overlap. If ox is under cx + R - 18, no
        // quay is built. Block tops are at -1.9 + 1.6 = -0.3.
        for(int s=-1;s<=1;s+=2)for(float zz=cz+s*9,x=cx+R+4;x<ox+22;x+=4)
            pt(11,J.c_boite(J.V3(4.05f,3.2f,3.4f)),J.V3(x,-1.8999999f,zz),J.V3(0,0,0),PIERRE_GORRE);
        // All three boats are placed from ox, so they follow C_monde.cote_x rather than the
        // castle.
        bateau(ox+12,cz,-0.5f,J.HALF_PI,14,J.RVB(0.36f,0.24f,0.15f),J.RVB(0.88f,0.84f,0.74f),GUEULES);
        barque(ox+4,cz+16,-0.65f,0.3f,6,J.RVB(0.4f,0.28f,0.18f));
        barque(ox+8,cz-17,-0.65f,-0.2f,6,J.RVB(0.4f,0.28f,0.18f));
        for(int k=0;k<6;k++)caisse(cx+R+6+k*2.5f,cz+(k%2==0?6:-6),rre(0.8f,1.1f));
    }

    static void lande_corbeaux()
    {
        float cx=-540,cz=-3150;
        // Seven menhirs about 1/7 turn apart with up to 0.3 rad of random offset, 12 to 26 from
        // the centre.
        for(int k=0;k<7;k++)
        {
            float a=k*J.TAU/7+rr()*0.3f,d=rre(12,26);
            menhir(cx+J.cosf_(a)*d,cz+J.sinf_(a)*d,rre(2,3.6f),GRANIT);
        }
        for(int k=0;k<8;k++)
        {
            float a=rr()*J.TAU,d=rre(30,60);
            arbre_mort(cx+J.cosf_(a)*d,cz+J.sinf_(a)*d,rre(0.9f,1.3f));
        }
    }

    static void falaises()
    {
        float cx=390,cz=-3330;
        for(int k=0;k<5;k++)
        {
            float a=1.2f+k*1.1f;
            tente(cx+J.cosf_(a)*13,cz+J.sinf_(a)*13,k%2==0?J.RVB(0.35f,0.4f,0.5f):J.RVB(0.5f,0.45f,0.38f),1);
        }
        banniere(cx-18,cz+8,5,SABLE_,GUEULES);
        banniere(cx+4,cz+16,5,SABLE_,GUEULES);
        feu(cx,cz);feu(cx-8,cz-10);
        for(int k=0;k<6;k++)caisse(cx+10+k%3*1.2f,cz-12+k/3*1.2f,rre(0.7f,1));
        // trois bateaux noirs le long de la côte
        for(int k=0;k<3;k++)
        {
            // Three dark boats 30 apart in z from cz - 30, each 6 past the coast x at its own z,
            // with yaw 0, 0.2 and 0.4.
            float z=cz-30+k*30;
            bateau(C_monde.cote_x(z)+6,z,-0.55f,0.2f*k,11,J.RVB(0.22f,0.2f,0.2f),J.RVB(0.3f,0.3f,0.32f),J.RVB(0,0,0));
        }
    }

    static void cromlech()
    {
        float cx=-60,cz=-3280,mg=C_monde.hauteur(cx,cz);
        // Thirteen menhirs evenly spaced on radius 16. The lot 12 disc below has radius 16.6, just
        // past them.
        for(int k=0;k<13;k++)
        {
            float a=k*J.TAU/13;
            menhir(cx+J.cosf_(a)*16,cz+J.sinf_(a)*16,rre(3.6f,4.8f),J.RVB(0.55f,0.55f,0.54f));
        }
        // la table de pierre au centre
        pt(11,J.c_boite(J.V3(3.2f,0.4f,2)),J.V3(cx,mg+1.1f,cz),J.V3(0,0.3f,0),J.RVB(0.5f,0.5f,0.5f));
        // The table top at 1.1 rests on two supports at x ± 1.1. Top, supports and inlay all share
        // the 0.3 yaw.
        for(int s=-1;s<=1;s+=2)
            pt(11,J.c_boite(J.V3(0.5f,1,1.6f)),J.V3(cx+s*1.1f,mg+0.45f,cz),J.V3(0,0.3f,0),J.RVB(0.48f,0.48f,0.48f));
        pt(12,J.c_boite(J.V3(2.4f,0.03f,0.2f)),J.V3(cx,mg+1.32f,cz),J.V3(0,0.3f,0),J.RVB(1,1,1));
        pt(12,J.c_cylindre(16.6f,16.6f,0.05f,40,false),J.V3(cx,mg+0.06f,cz),J.V3(0,0,0),J.RVB(1,1,1));
        J.obstacle(cx,cz,1.8f,1.3f,mg);
        lueur(J.V3(cx,mg+2.5f,cz),J.RVB(0.7f,0.3f,1),16,1.6f);
    }

    static void estregales()
    {
        // la cabane et son feu
        float hx=-438,hz=-3382,hmg=C_monde.hauteur(hx,hz);
        // The hut is yawed 0.4. Its roof's 1.1853982 is that 0.4 plus 0.7853982, the same extra
        // turn the other four-sided roofs get.
        pt(2,J.c_boite(J.V3(5,3,4)),J.V3(hx,hmg+1.3f,hz),J.V3(0,0.4f,0),BOIS);
        pt(10,J.PROFIL(4,2,J.K(0,4.2f,4.2f,4.2f),J.K(2.4f,0.1f,0.1f,0.1f)),J.V3(hx,hmg+2.8f,hz),J.V3(0,1.1853982f,0),J.RVB(0.55f,0.46f,0.3f));
        J.obstacle(hx,hz,2.8f,3,hmg);
        feu(hx+4,hz-3);
        // rochers en arc autour d'une entrée de grotte
        float gx=-526,gz=-3460;
        // Seven rocks on an arc of radius 7 from 0.5 to 4.4 rad in 0.65 steps. The side between
        // 4.4 and about 6.78 rad stays open.
        for(int k=0;k<7;k++)
        {
            float a=0.5f+k*0.65f;
            rocher(gx+J.cosf_(a)*7,gz+J.sinf_(a)*7,rre(1.6f,2.6f),rre(1.8f,3.2f),SOMBRE);
        }
        pt(7,J.c_ellipsoide(2.2f,1.6f,1,12),P(gx,gz,1.2f),J.V3(0,0.5f,0),J.RVB(1,1,1));
    }

    static void douloureuse_garde()
    {
        float cx=110,cz=-3470;
        // Gates on the P_N and P_E sides, keep 15×22.
        chateau(cx,cz,30,10,J.RVB(0.42f,0.41f,0.43f),J.RVB(0.2f,0.2f,0.24f),P_N|P_E,15,22,SABLE_,ARGENT);
        // les tombes devant la porte nord
        for(int i=-3;i<=3;i++)for(int j=0;j<2;j++)
        {
            // Graves on a 7×2 grid 3.4 apart, 42 and 46.2 toward +z, outside the wall at +30. Only
            // i = 0 is skipped, leaving a 6.8-wide gap between the two middle columns.
            if(J.absf(i)<1)continue;
            float x=cx+i*3.4f,z=cz+42+j*4.2f,mg=C_monde.hauteur(x,z);
            pt(1,J.c_boite(J.V3(0.7f,1.1f,0.18f)),J.V3(x,mg+0.45f,z),J.V3(rre(-0.1f,0.1f),0,rre(-0.1f,0.1f)),J.lerp3(PIERRE_GORRE,GRANIT,rr()));
            J.obstacle(x,z,0.45f,1,mg);
        }
        brasero(cx-6,cz+36);brasero(cx+6,cz+36);
        // The light floats 14 above the centre's ground, 12 toward -z.
        lueur(J.V3(cx,C_monde.hauteur(cx,cz)+14,cz-12),J.RVB(0.6f,0.5f,1),16,1);
    }

    static void chateau_chariot()
    {
        float cx=-300,cz=-3540;
        // One P_N gate and donjon_l = 0, so chateau builds no keep. The round tower below stands
        // 10 toward -z instead.
        chateau(cx,cz,30,10,J.RVB(0.36f,0.34f,0.4f),J.RVB(0.3f,0.14f,0.4f),P_N,0,0,VIOLET,SABLE_);
        // la grande tour ronde au centre
        float tz=cz-10,mg=C_monde.hauteur(cx,tz);
        pt(4,J.c_cylindre(6.5f,7,26,20,true),J.V3(cx,mg+12.5f,tz),J.V3(0,0,0),J.RVB(0.34f,0.32f,0.38f));
        pt(14,J.PROFIL(20,2,J.K(0,7.6f,7.6f,7.6f),J.K(10,0.1f,0.1f,0.1f)),J.V3(cx,mg+25.4f,tz),J.V3(0,0,0),J.RVB(0.3f,0.14f,0.4f));
        pt(12,J.c_cylindre(6.85f,6.85f,0.35f,20,false),J.V3(cx,mg+8,tz),J.V3(0,0,0),J.RVB(1,1,1));
        J.obstacle(cx,tz,7.2f,26,mg);
        // The braziers at cz + 36 stand 6 beyond the +z wall at cz + 30.
        brasero(cx-6,cz+36);brasero(cx+6,cz+36);
        lueur(J.V3(cx,mg+4,cz-2),J.RVB(0.7f,0.3f,1),16,1.6f);
    }

    static void camp_quete()
    {
        float cx=250,cz=-3895;
        pavillon(cx-12,cz-6,J.RVB(0.92f,0.92f,0.92f),GUEULES,0.95f);
        pavillon(cx+12,cz-8,J.RVB(0.92f,0.92f,0.92f),GUEULES,0.9f);
        pavillon(cx,cz-18,J.RVB(0.88f,0.86f,0.8f),AZUR,0.85f);
        banniere(cx-4,cz+6,6,J.RVB(0.92f,0.92f,0.92f),GUEULES);
        banniere(cx+4,cz+6,6,GUEULES,OR_G);
        feu(cx+2,cz-6);
        // Four crates: x steps 1.3 and z adds 1.1 on odd k.
        for(int k=0;k<4;k++)caisse(cx-16+k*1.3f,cz+4+k%2*1.1f,rre(0.7f,0.95f));
    }

    static void foret_perilleuse()
    {
        float cx=-360,cz=-3900;
        charrette(cx+14,cz+6,1.1f);
        // ossements épars
        for(int k=0;k<14;k++)
        {
            // Fourteen bones 4 to 30 out, each laid over by a half-pi tilt with random yaw and
            // length. Each takes four draws.
            float a=rr()*J.TAU,d=rre(4,30);
            pt(0,J.c_cylindre(0.06f,0.05f,rre(0.6f,1.1f),5,true),P(cx+J.cosf_(a)*d,cz+J.sinf_(a)*d,0.05f),
               J.V3(J.HALF_PI,rr()*J.TAU,0),J.RVB(0.85f,0.82f,0.74f));
        }
        for(int k=0;k<4;k++)
        {
            // Four small rounded pieces in the same bone colour, 6 to 30 out.
            float a=rr()*J.TAU,d=rre(6,30);
            pt(0,J.c_ellipsoide(0.16f,0.18f,0.2f,8),P(cx+J.cosf_(a)*d,cz+J.sinf_(a)*d,0.1f),J.V3(0,rr()*J.TAU,0),J.RVB(0.85f,0.82f,0.74f));
        }
        for(int k=0;k<10;k++)
        {
            float a=rr()*J.TAU,d=rre(10,40);
            arbre_mort(cx+J.cosf_(a)*d,cz+J.sinf_(a)*d,rre(1,1.4f));
        }
    }

    static void chateau_pucelles()
    {
        float cx=-560,cz=-4090;
        // Gates on the P_N and P_E sides, keep 14×20. Three extra towers stand on the -z wall line
        // at x offsets -20, 0 and +20.
        chateau(cx,cz,30,9,J.RVB(0.6f,0.52f,0.44f),J.RVB(0.45f,0.18f,0.12f),P_N|P_E,14,20,GUEULES,OR_G);
        for(int k=0;k<3;k++)
            tour_ronde(cx-20+k*20,cz-30,3.2f,13,J.RVB(0.6f,0.52f,0.44f),J.RVB(0.45f,0.18f,0.12f));
        // Two houses 28 apart at cz + 18, seeds 32000 and 32001.
        for(int k=0;k<2;k++)
            C_ville.ville_maison(cx-14+k*28,cz+18,0,-1,8,7,1,(uint)(32000+k));
        feu(cx+8,cz+6);
    }

    static void nef_salomon()
    {
        float x=476,z=-4040;
        // A 24-long ship yawed 1.7207963 (a half pi plus 0.15). The 16 gangway planks after it run
        // from x = 448 to 463 at 1-unit steps. Each sits at the higher of the ground and -1.2,
        // plus 0.3, so planks over low ground stay at -0.9.
        bateau(x,z,-0.6f,1.7207963f,24,J.RVB(0.5f,0.42f,0.3f),J.RVB(0.94f,0.92f,0.86f),GUEULES);
        // la passerelle depuis la rive
        for(float k=0;k<16;k++)
            pt(2,J.c_boite(J.V3(1.4f,0.08f,0.9f)),J.V3(448+k,J.maxf(C_monde.hauteur(448+k,z),-1.2f)+0.3f,z),J.V3(0,J.HALF_PI,0),BOIS_GRIS);
        // The deck box and the light below use fixed heights (2.2 and 3.8), not the terrain.
        pt(6,J.c_boite(J.V3(1.2f,0.9f,2)),J.V3(x,2.2f,z+2),J.V3(0,0.15f,0),J.RVB(1,1,1));
        lueur(J.V3(x,3.8f,z),J.RVB(1,0.85f,0.5f),18,1.6f);
        // The trees are scattered around x = 420, toward the gangway's start rather than around
        // the ship.
        for(int k=0;k<6;k++)
        {
            float a=rr()*J.TAU,d=rre(8,22);
            arbre_mort(420+J.cosf_(a)*d,z+J.sinf_(a)*d,rre(0.8f,1.2f));
        }
    }

    static void chapelle_perilleuse()
    {
        float cx=40,cz=-4080,mg=C_monde.hauteur(cx,cz);
        v3 pierre=J.RVB(0.5f,0.48f,0.44f);
        // murs latéraux, chevet et son pignon
        for(int s=-1;s<=1;s+=2)
        {
            // Side walls at ±4.5, 14 long. Each gets three footprints at z - 5, z and z + 5.
            pt(11,J.c_boite(J.V3(0.9f,6.5f,14)),J.V3(cx+4.5f*s,mg+2.8f,cz),J.V3(0,0,0),pierre);
            for(int q=-1;q<=1;q++)J.obstacle(cx+4.5f*s,cz+q*5,0.9f,6,mg);
        }
        // The back wall, 9.8 wide, closes the -z end at cz - 7, with one 4.6 footprint and a small
        // roof profile on top.
        pt(11,J.c_boite(J.V3(9.8f,8,0.9f)),J.V3(cx,mg+3.5f,cz-7),J.V3(0,0,0),pierre);
        J.obstacle(cx,cz-7,4.6f,8,mg);
        pt(11,J.PROFIL(4,2,J.K(0,1,1,1),J.K(3,0.05f,0.05f,0.05f)),J.V3(cx,mg+7.5f,cz-7),J.V3(0,0.7853982f,0),pierre);
        // l'autel et ses cierges
        pt(7,J.c_boite(J.V3(2.2f,1.1f,1)),J.V3(cx,mg+0.5f,cz-5.5f),J.V3(0,0,0),J.RVB(1,1,1));
        J.obstacle(cx,cz-5.5f,1.2f,1.1f,mg);
        // Six candles 1 apart from x - 2.5 to x + 2.5 at height 1.25, 0.3 in front of the altar's
        // centre.
        for(int k=0;k<6;k++)
            pt(0,J.c_cylindre(0.04f,0.04f,0.4f,5,true),J.V3(cx-2.5f+k,mg+1.25f,cz-5.2f),J.V3(0,0,0),J.RVB(0.95f,0.92f,0.8f));
        lueur(J.V3(cx,mg+2,cz-5),J.RVB(1,0.6f,0.3f),10,1.3f);
        // les tombes devant la chapelle
        for(int i=-3;i<=3;i++)for(int j=0;j<3;j++)
        {
            // A 7×3 grid where |i| < 2 skips three columns. Graves remain at x ± 6.8 and ± 10.2,
            // 12, 16 and 20 toward +z.
            if(J.absf(i)<2)continue;
            float x=cx+i*3.4f,z=cz+12+j*4,gmg=C_monde.hauteur(x,z);
            pt(1,J.c_boite(J.V3(0.7f,1,0.16f)),J.V3(x,gmg+0.4f,z),J.V3(rre(-0.15f,0.15f),0,rre(-0.12f,0.12f)),J.lerp3(pierre,GRANIT,rr()));
            J.obstacle(x,z,0.45f,1,gmg);
        }
    }

    static void tertre_lance()
    {
        float cx=-260,cz=-4260,mg=C_monde.hauteur(cx,cz);
        // Nine menhirs evenly spaced on radius 11.
        for(int k=0;k<9;k++)
        {
            float a=k*J.TAU/9;
            menhir(cx+J.cosf_(a)*11,cz+J.sinf_(a)*11,rre(2.6f,3.4f),J.RVB(0.5f,0.48f,0.46f));
        }
        // la lance plantée : hampe, fer, et le filet rouge qui en coule
        pt(2,J.c_cylindre(0.08f,0.1f,6.5f,8,true),J.V3(cx,mg+3,cz),J.V3(0.06f,0,0.04f),J.RVB(0.55f,0.45f,0.32f));
        pt(5,J.PROFIL(6,3,J.K(0,0.14f,0.05f,0.14f),J.K(0.3f,0.2f,0.06f,0.2f),J.K(0.9f,0.01f,0.01f,0.01f)),
           J.V3(cx+0.2f,mg+6.2f,cz+0.13f),J.V3(0.06f,0,0.04f),J.RVB(0.78f,0.78f,0.8f));
        // The red strip shares the shaft's tilt, sits 0.12 and 0.1 off its axis, and is centred at
        // 4.8 with a length of 2.4.
        pt(0,J.c_cylindre(0.03f,0.02f,2.4f,5,true),J.V3(cx+0.12f,mg+4.8f,cz+0.1f),J.V3(0.06f,0,0.04f),J.RVB(0.6f,0.04f,0.03f));
        J.obstacle(cx,cz,0.5f,6,mg);
        // Red light 6 up, range 12, strength 1.8.
        lueur(J.V3(cx,mg+6,cz),J.RVB(1,0.2f,0.15f),12,1.8f);
    }

    static void corbenic()
    {
        float cx=180,cz=-4250,R=48;
        v3 blanc=J.RVB(0.82f,0.8f,0.74f),or_=J.RVB(0.62f,0.5f,0.2f);
        // Gates on the P_N and P_E sides, keep 18×26, walls and roof in the local blanc and or_
        // colours.
        chateau(cx,cz,R,10,blanc,or_,P_N|P_E,18,26,J.RVB(0.92f,0.92f,0.92f),OR_G);
        for(int k=0;k<4;k++)
        {
            // x offsets are -30, -10, 10 and 30. None is within 6 of cx, so all four houses are
            // built.
            float x=cx-30+k*20;
            if(J.absf(x-cx)<6)continue;
            C_ville.ville_maison(x,cz+26,0,-1,9,7,k%2==0?2:1,(uint)(33000+k*13));
        }
        for(int s=-1;s<=1;s+=2)
            C_ville.ville_maison(cx+s*32,cz-4,-s,0,9,7,1,(uint)(33200+s));
        // le logis au toit d'or, à côté du donjon
        float gx=cx+16,gz=cz-R*0.42f,gmg=C_monde.hauteur(gx,gz);
        // The hall stands 16 toward +x at cz - 0.42R, the same z that chateau gives the keep. It
        // is 8×12×14, with a door plate 7.03 out in front of its 14-deep face.
        pt(11,J.c_boite(J.V3(8,12,14)),J.V3(gx,gmg+5.5f,gz),J.V3(0,0,0),blanc);
        pt(14,J.PROFIL(4,2,J.K(0,6.2f,6.2f,6.2f),J.K(12,0.1f,0.1f,0.1f)),J.V3(gx,gmg+11.4f,gz),J.V3(0,0.7853982f,0),or_);
        pt(6,J.c_boite(J.V3(1.6f,2.8f,0.05f)),J.V3(gx,gmg+7,gz+7.03f),J.V3(0,0,0),J.RVB(1,1,1));
        J.obstacle(gx,gz,6,12,gmg);
        // The strongest light of the file: range 22, strength 2.2, placed 8 up and 8 in front of
        // the hall.
        lueur(J.V3(gx,gmg+8,gz+8),J.RVB(1,0.9f,0.55f),22,2.2f);
        brasero(cx-8,cz+6);brasero(cx+8,cz+6);
        float fmg=C_monde.hauteur(cx,cz+8);
        pt(11,J.c_cylindre(1.4f,1.4f,1,14,false),J.V3(cx,fmg+0.45f,cz+8),J.V3(0,0,0),blanc);
        J.obstacle(cx,cz+8,1.5f,1,fmg);
    }

    static void ost_claudas()
    {
        float cx=540,cz=-4300;
        // Same angles as camp_meleagant at radius 38. A 0.6 rad gap, about 22.8 units, opens on
        // the -x side, where the banners stand at cx - 36.
        palissade(cx,cz,38,3.4415927f,9.124778f,3.8f);
        // Seven pavilions on radius 21 from 0.4 rad, then a larger 1.25-scale one near the centre
        // with the colours swapped.
        for(int k=0;k<7;k++)
        {
            float a=k*J.TAU/7+0.4f;
            pavillon(cx+J.cosf_(a)*21,cz+J.sinf_(a)*21,AZUR,OR_G,rre(0.85f,1.05f));
        }
        pavillon(cx+6,cz-2,OR_G,AZUR,1.25f);
        banniere(cx-36,cz+6,6,AZUR,OR_G);banniere(cx-36,cz-6,6,AZUR,OR_G);
        feu(cx-8,cz+6);feu(cx+2,cz+14);feu(cx-4,cz-14);
        // deux postes de guet en bois
        for(int k=0;k<2;k++)
        {
            // Two watch posts 36 apart at cz - 30. Each has a platform, two legs tilted ±0.15
            // about z, and a 9-long pole tilted 0.5 rad about x.
            float x=cx-18+k*36,z=cz-30,mg=C_monde.hauteur(x,z);
            pt(2,J.c_boite(J.V3(4,0.5f,6)),J.V3(x,mg+0.4f,z),J.V3(0,0,0),BOIS_SOMBRE);
            for(int q=-1;q<=1;q+=2)
                pt(2,J.c_boite(J.V3(0.4f,5,0.4f)),J.V3(x+q*1.6f,mg+2.8f,z),J.V3(0,0,q*0.15f),BOIS_SOMBRE);
            pt(2,J.c_boite(J.V3(0.3f,0.3f,9)),J.V3(x,mg+5.2f,z),J.V3(0.5f,0,0),BOIS);
            J.obstacle(x,z,3.2f,5,mg);
        }
    }

    // ------------------------------------------------------------------ KENT
    static void toit_long(float x,float z,float y,float l,float w,float pente,bool le_long_de_x,v3 c,int lot)
    {
        // deux pans à deux eaux, arête au faîte
        float d=w/2,b=d/J.cosf_(pente),md=d*J.sinf_(pente)/J.cosf_(pente)/2;
        // d is half the span, b the slope length d/cos(pente), and md half the ridge rise,
        // d*tan(pente)/2, where each panel's centre sits. For cantorbery (w = 12.4, pente = 0.62):
        // d = 6.2, b ≈ 7.62, md ≈ 2.21, ridge about 4.43 above y. Each panel is b + 0.4 wide,
        // moved d/2 toward its side s and tilted by s*pente.
        for(int s=-1;s<=1;s+=2)
        {
            if(le_long_de_x)
                pt(lot,J.c_boite(J.V3(l,0.3f,b+0.4f)),J.V3(x,y+md,z+s*d/2),J.V3(s*pente,0,0),c);
            else
                pt(lot,J.c_boite(J.V3(b+0.4f,0.3f,l)),J.V3(x+s*d/2,y+md,z),J.V3(0,0,-s*pente),c);
        }
    }

    static void camp_roi()
    {
        // Five pavilions, the largest at scale 1.35 at cz - 22, then three banners, two fires and
        // two carts.
        float cx=-40,cz=-4720;
        // les pavillons du camp
        pavillon(cx,cz-22,GUEULES,OR_G,1.35f);          // le pavillon royal, vif
        pavillon(cx-16,cz-12,OR_G,GUEULES,0.95f);
        pavillon(cx+18,cz-14,GUEULES,OR_G,0.95f);
        pavillon(cx-26,cz+10,AZUR,ARGENT,0.85f);
        pavillon(cx+26,cz+8,J.RVB(0.9f,0.9f,0.9f),GUEULES,0.85f);
        // bannières du roi
        banniere(cx-4,cz+12,7.5f,GUEULES,OR_G);
        banniere(cx+4,cz+12,7.5f,GUEULES,OR_G);
        banniere(cx,cz-14,8,OR_G,GUEULES);
        feu(cx+16,cz+4);feu(cx-14,cz-26);
        charrette(cx-20,cz-2,0.6f);charrette(cx+30,cz-4,-0.4f);
        for(int k=0;k<6;k++)caisse(cx+22+k%3*1.3f,cz+18+k/3*1.3f,rre(0.7f,0.95f));
        // piquets d'attache des chevaux et leur corde
        for(int k=0;k<6;k++)
        {
            // Six posts 3 apart from cx - 34 to cx - 19. The rope below is 15 long and centred at
            // cx - 26.5, so it spans exactly from the first post to the last. Its height is read
            // only at its midpoint.
            float x=cx-34+k*3,z=cz-30,mg=C_monde.hauteur(x,z);
            pt(2,J.c_cylindre(0.08f,0.08f,1.4f,6,true),J.V3(x,mg+0.7f,z),J.V3(0,0,0),BOIS);
            J.obstacle(x,z,0.2f,1.4f,mg);
        }
        pt(0,J.c_boite(J.V3(15,0.04f,0.04f)),J.V3(cx-26.5f,C_monde.hauteur(cx-26.5f,cz-30)+1.3f,cz-30),J.V3(0,0,0),J.RVB(0.55f,0.45f,0.3f));
    }

    static void cantorbery()
    {
        // The nave is 30×10×12 centred 4.5 above mg, with a toit_long roof at mg + 9.6, 31 long
        // along x. Every part of the church uses this one ground height.
        float cx=-560,cz=-4780,mg=C_monde.hauteur(cx,cz);
        v3 pierre=J.RVB(0.7f,0.67f,0.6f),vitrail=J.RVB(0.2f,0.19f,0.18f),toit=J.RVB(0.3f,0.32f,0.36f);
        // nef romane basse, toit à deux eaux
        pt(11,J.c_boite(J.V3(30,10,12)),J.V3(cx,mg+4.5f,cz),J.V3(0,0,0),pierre);
        toit_long(cx,cz,mg+9.6f,31,12.4f,0.62f,true,toit,14);
        // chœur roman à abside
        float ax=cx+15,az=cz;
        // Apse cylinder 15 toward +x at the nave's end, with a 16-sided roof profile.
        pt(11,J.c_cylindre(6,6,9.5f,16,true),J.V3(ax,mg+4.2f,az),J.V3(0,0,0),pierre);
        pt(14,J.PROFIL(16,2,J.K(0,6.4f,6.4f,6.4f),J.K(4,0.1f,0.1f,0.1f)),
           J.V3(ax,mg+9,az),J.V3(0,0,0),toit);
        // le clocher
        float tx=cx-19,tz=cz;
        // Tower 19 toward -x, 8×22×8, centred at 10.5. The door plate sits at tx - 4.03, just
        // outside its -x face.
        pt(11,J.c_boite(J.V3(8,22,8)),J.V3(tx,mg+10.5f,tz),J.V3(0,0,0),pierre);
        pt(14,J.PROFIL(4,2,J.K(0,6,6,6),J.K(9,0.1f,0.1f,0.1f)),
           J.V3(tx,mg+21.4f,tz),J.V3(0,0.7853982f,0),toit);
        // portail ouest, fenêtres et vitraux
        pt(7,J.c_boite(J.V3(0.05f,4.2f,2.8f)),J.V3(tx-4.03f,mg+2,tz),J.V3(0,0,0),J.RVB(1,1,1));
        // Four window plates 6 apart at cz + 6.03, just outside the nave's face at 6.
        for(int k=0;k<4;k++)
            pt(7,J.c_boite(J.V3(1.2f,3.2f,0.05f)),J.V3(cx-10+k*6,mg+6,cz+6.03f),J.V3(0,0,0),J.RVB(1,1,1));
        // Three dark panes of random size and height at 6.06, in front of the window plates. Each
        // takes three draws.
        for(int k=0;k<3;k++)
            pt(0,J.c_boite(J.V3(rre(3,6),rre(2,4),0.06f)),J.V3(cx-8+k*9,mg+rre(5,8),cz+6.06f),J.V3(0,0,0),vitrail);
        // Seven circles 4.2 apart along the nave's axis, radius 6.2, cover its 30-unit length.
        for(int s=-3;s<=3;s++)J.obstacle(cx+s*4.2f,cz,6.2f,10,mg);
        J.obstacle(ax,az,6.2f,9,mg);
        J.obstacle(tx,tz,5.5f,22,mg);
        // cloître : préau carré derrière la nef
        courtine(cx-12,cz-8,cx+12,cz-8,3,0.8f,pierre,false);
        // Low uncrenellated walls around a 24×24 square toward -z. The +x wall stops at cz - 26,
        // leaving 6 units open before the far wall at cz - 32.
        courtine(cx-12,cz-32,cx+12,cz-32,3,0.8f,pierre,false);
        courtine(cx-12,cz-8,cx-12,cz-32,3,0.8f,pierre,false);
        courtine(cx+12,cz-8,cx+12,cz-26,3,0.8f,pierre,false);
        // Fourteen markers on a 7×2 grid 3.5 by 4 apart, at 12 and 16 toward +z. Each has an
        // upright and a smaller box turned a half pi about x, and both take random colour blends.
        for(int i=-3;i<=3;i++)for(int j=0;j<2;j++)
        {
            float x=cx+i*3.5f,z=cz+12+j*4;
            float mgc=C_monde.hauteur(x,z);
            pt(1,J.c_boite(J.V3(0.2f,1.2f,0.7f)),J.V3(x,mgc+0.5f,z),J.V3(0,0,rre(-0.1f,0.1f)),J.lerp3(pierre,GRANIT,rr()));
            pt(1,J.c_boite(J.V3(0.2f,0.18f,0.6f)),J.V3(x,mgc+0.95f,z),J.V3(J.HALF_PI,0,0),J.lerp3(pierre,GRANIT,rr()));
            J.obstacle(x,z,0.4f,1.2f,mgc);
        }
        // les maisons du vieux bourg (toiture à deux eaux) qui serrent l'abbaye
        C_ville.ville_maison(cx-30,cz+26,0,-1,9,7,1,37001);
        C_ville.ville_maison(cx+8,cz+30,0,-1,9,7,2,37002);
        // poutres renversées, côté sud
        for(int k=0;k<5;k++)
        {
            // Five fallen beams 2.4 apart at cz - 12, tilted 1.2707963 (a half pi minus 0.3), with
            // random yaw and length.
            float x=cx-26+k*2.4f,z=cz-12;
            pt(2,J.c_cylindre(0.18f,0.2f,rre(2.5f,4.5f),6,true),P(x,z,0.3f),J.V3(1.2707963f,rr()*J.TAU,0),vitrail);
        }
    }

    static void pillards7()
    {
        float cx=-650,cz=-4880;
        // Four tents on radius 11 at 0.5, 1.9, 3.3 and 4.7 rad.
        for(int k=0;k<4;k++)
        {
            float a=0.5f+k*1.4f;
            tente(cx+J.cosf_(a)*11,cz+J.sinf_(a)*11,J.RVB(0.55f,0.48f,0.38f),1);
        }
        feu(cx,cz);
        banniere(cx+6,cz-8,5,ARGENT,GUEULES);
        charrette(cx-8,cz+6,0.4f);
        for(int k=0;k<6;k++)caisse(cx+8+k%3*1.2f,cz+5+k/3*1.2f,rre(0.6f,0.9f));
        // les coupes derrière le feu
        for(int k=0;k<3;k++)
            pt(6,J.c_cylindre(0.22f,0.3f,0.5f,10,true),P(cx+9+k*0.7f,cz+8.5f,1.3f),J.V3(0,0,0.3f*k),J.RVB(1,1,1));
    }

    static void ferme7()
    {
        float cx=-326,cz=-4936;
        // One ground height mg serves the standing walls and the fallen piece. Each wall box gets
        // one or two circular footprints.
        float mg=C_monde.hauteur(cx,cz);
        v3 cendre=J.RVB(0.3f,0.27f,0.24f),mur=J.RVB(0.62f,0.56f,0.46f);
        // le mur encore debout
        pt(13,J.c_boite(J.V3(10,3.2f,0.5f)),J.V3(cx,mg+1.4f,cz+4),J.V3(0,0,0),mur);
        J.obstacle(cx-3,cz+4,2.5f,3,mg);J.obstacle(cx+3,cz+4,2.5f,3,mg);
        // le mur de pignon, noirci
        pt(13,J.c_boite(J.V3(0.5f,2.2f,8)),J.V3(cx-5,mg+0.9f,cz),J.V3(0,0,0),cendre);
        J.obstacle(cx-5,cz-2,2.2f,2.2f,mg);J.obstacle(cx-5,cz+2,2.2f,2.2f,mg);
        // le pan effondré
        pt(13,J.c_boite(J.V3(4.5f,1.4f,0.5f)),J.V3(cx+2.5f,mg+0.5f,cz-4),J.V3(0,0,0.08f),cendre);
        J.obstacle(cx+2.5f,cz-4,2.2f,1.4f,mg);
        // les chevrons calcinés du toit
        int q;
        // Six charred rafters inside a box from -3 to +4 in x and -3 to +3 in z around the centre.
        // Random length, position, tilt and yaw take six draws each.
        for(q=0;q<6;q++)
            pt(2,J.c_cylindre(0.14f,0.16f,rre(3,6),6,true),
               P(cx+rre(-3,4),cz+rre(-3,3),0.4f),J.V3(rre(0.6f,1.4f),rr()*J.TAU,rre(-0.3f,0.3f)),J.RVB(0.12f,0.1f,0.09f));
        // l'appentis écroulé
        float rx=cx+16,rz=cz-10,rmg=C_monde.hauteur(rx,rz);
        // Lean-to: two side walls at ±4 leaning ±0.12 and a roof slab tilted on two axes.
        for(int s=-1;s<=1;s+=2)
            pt(2,J.c_boite(J.V3(0.3f,2.4f,10)),J.V3(rx+s*4,rmg+1.1f,rz),J.V3(0,0,s*0.12f),BOIS_SOMBRE);
        pt(2,J.c_boite(J.V3(8.6f,0.3f,6)),J.V3(rx+1,rmg+1,rz+1),J.V3(0.5f,0,0.25f),J.RVB(0.18f,0.15f,0.12f));
        J.obstacle(rx,rz,5,2.4f,rmg);
        // la clôture de piquets
        for(int k=0;k<10;k++)
        {
            // Ten fence posts 2.4 apart at cz - 20, with k = 4 and 7 skipped. Each leans randomly
            // up to 0.25 and has no footprint.
            float x=cx-14+k*2.4f,z=cz-20;
            if(k==4||k==7)continue;   // piquets manquants
            float mgc=C_monde.hauteur(x,z);
            pt(2,J.c_cylindre(0.06f,0.07f,1.1f,5,true),J.V3(x,mgc+0.55f,z),J.V3(0,0,rre(-0.25f,0.25f)),BOIS_GRIS);
        }
        // le tas de cendres
        pt(0,J.c_ellipsoide(1.6f,1,1.6f,10),P(cx+8,cz+10,0.4f),J.V3(0,0,0),J.RVB(0.2f,0.17f,0.12f));
        J.obstacle(cx+8,cz+10,1.5f,1.2f,C_monde.hauteur(cx+8,cz+10));
        // Four dead trees 18 to 30 out.
        for(int k=0;k<4;k++)
        {
            float a=rr()*J.TAU,d=rre(18,30);
            arbre_mort(cx+J.cosf_(a)*d,cz+J.sinf_(a)*d,rre(0.9f,1.2f));
        }
    }

    static void camp_saxon()
    {
        float cx=-520,cz=-5110;
        v3 bois=J.RVB(0.58f,0.48f,0.3f);
        // Stake arc of radius 40 from 1.1053982 to 6.7485833 rad. The missing 0.64 rad runs from
        // about 0.47 to 1.11, centred on 0.7853982: about 25.6 units open toward +x and +z.
        palissade(cx,cz,40,1.1053982f,6.7485833f,4.2f);
        // maison longue, au fond, tournée vers l'entrée
        float hx=cx-8,hz=cz-12,hmg=C_monde.hauteur(hx,hz);
        pt(2,J.c_boite(J.V3(24,4.5f,10)),J.V3(hx,hmg+2,hz),J.V3(0,0,0),BOIS_SOMBRE);
        toit_long(hx,hz,hmg+4.2f,25,10.6f,0.75f,true,bois,0);
        pt(7,J.c_boite(J.V3(2.2f,3,0.05f)),J.V3(hx,hmg+1.5f,hz+5.03f),J.V3(0,0,0),J.RVB(1,1,1));
        // Five circles 4.8 apart cover the 24-long hall, each of radius 5.2.
        for(int k=-2;k<=2;k++)J.obstacle(hx+k*4.8f,hz,5.2f,4.5f,hmg);
        // cinq huttes rondes
        for(int k=0;k<5;k++)
        {
            // Five huts on radius 24 at 0.6, 1.75, 2.9, 4.05 and 5.2 rad.
            float a=0.6f+k*1.15f;
            float x=cx+J.cosf_(a)*24,z=cz+J.sinf_(a)*24,mgc=C_monde.hauteur(x,z);
            pt(2,J.c_cylindre(3,3.1f,2.4f,12,true),J.V3(x,mgc+1.1f,z),J.V3(0,0,0),BOIS);
            pt(0,J.PROFIL(12,2,J.K(0,3.5f,3.5f,3.5f),J.K(3,0.1f,0.1f,0.1f)),
               J.V3(x,mgc+2.3f,z),J.V3(0,0,0),bois);
            J.obstacle(x,z,3.2f,3,mgc);
        }
        feu(cx+6,cz+6);feu(cx-14,cz+8);feu(cx+12,cz-14);
        banniere(cx+2,cz+12,7,ARGENT,GUEULES);
        banniere(cx-18,cz-2,6,ARGENT,GUEULES);
        // Four weapon racks at cz + 16, 3 apart, built the same way as in camp_meleagant.
        for(int k=0;k<4;k++)
        {
            float x=cx-6+k*3,z=cz+16,mgc=C_monde.hauteur(x,z);
            pt(2,J.c_boite(J.V3(2.4f,0.12f,0.12f)),J.V3(x,mgc+1.3f,z),J.V3(0,0,0),BOIS_SOMBRE);
            for(int q=0;q<4;q++)
                pt(5,J.c_cylindre(0.03f,0.03f,2.2f,5,true),J.V3(x-0.9f+q*0.6f,mgc+1.1f,z+0.15f),J.V3(0.12f,0,0),J.RVB(0.6f,0.6f,0.62f));
            J.obstacle(x,z,1.3f,1.6f,mgc);
        }
    }

    // ------------------------------------------------------------------ DOUVRES
    static void greve()    // la grève : bateaux échoués, épaves, pieux, caisses, bois flottés
    {
        // oz is a fixed z and gx the coast x there. Everything is placed from that coast point:
        // boats at +x of gx, and wrecks, stakes, crates and driftwood at -x.
        float oz=-4600,gx=C_monde.cote7_x(oz);
        bateau(gx+8,oz+18,-0.6f,1.7707964f,18,J.RVB(0.36f,0.24f,0.15f),GUEULES,OR_G);
        bateau(gx+14,oz-16,-0.6f,1.4207964f,16,J.RVB(0.4f,0.28f,0.18f),GUEULES,OR_G);
        bateau(gx+30,oz+44,-0.55f,1.9707963f,20,J.RVB(0.34f,0.22f,0.14f),J.RVB(0.88f,0.84f,0.74f),GUEULES);
        for(int k=0;k<4;k++)
        {
            // Four wrecks 4 to 14 toward -x and ±40 in z, randomly tilted, each with a footprint.
            float x=gx-rre(4,14),z=oz+rre(-40,40);
            pt(2,J.c_ellipsoide(1.2f,0.7f,3,12),J.V3(x,C_monde.hauteur(x,z)+0.1f,z),J.V3(rre(0.6f,1.2f),rr()*J.TAU,0.3f),BOIS_SOMBRE);
            J.obstacle(x,z,1.6f,1,C_monde.hauteur(x,z));
        }
        for(int k=0;k<18;k++)      // les pieux noirs
        {
            // Eighteen stakes 6 apart in z from oz - 50 to oz + 52, each 10 to 30 toward -x, all
            // leaning 0.6 about z, with no footprint.
            float x=gx-rre(10,30),z=oz-50+k*6,mg=C_monde.hauteur(x,z);
            pt(2,J.c_cylindre(0.08f,0.1f,1.8f,5,true),J.V3(x,mg+0.6f,z),J.V3(0,0,0.6f),BOIS_GRIS);
        }
        for(int k=0;k<8;k++)caisse(gx-rre(6,26),oz+rre(-30,30),rre(0.7f,1));   // les caisses échouées
        for(int k=0;k<10;k++)      // bois flottés
        {
            float x=gx-rre(2,20),z=oz+rre(-45,45);
            pt(2,J.c_cylindre(0.12f,0.15f,rre(1.5f,3.5f),6,true),P(x,z,0.12f),J.V3(J.HALF_PI,rr()*J.TAU,0),BOIS_GRIS);
        }
    }

    static void douvres()
    {
        float cx=380,cz=-4840;
        // Gates on the P_S, P_E and P_O sides, keep 18×28. Houses, fountain and port follow the
        // caerleon layout, with seeds from 38000 and 38200 and the coast from C_monde.cote7_x.
        chateau(cx,cz,44,10,J.RVB(0.74f,0.72f,0.66f),J.RVB(0.32f,0.34f,0.4f),P_S|P_E|P_O,18,28f,GUEULES,OR_G);
        // la petite ville au pied
        for(int i=0;i<4;i++)for(int j=0;j<2;j++)
        {
            float x=cx-30+i*16,z=cz+28-j*13;
            if(J.absf(x-cx)<6)continue;
            C_ville.ville_maison(x,z,0,j==0?1:-1,9,7,(i+j)%2==0?2:1,38000+(uint)(i*7+j*31));
        }
        for(int s=-1;s<=1;s+=2)   // faubourgs de part et d'autre
        for(int j=0;j<2;j++)
            C_ville.ville_maison(cx+s*30,cz-10-j*14,-s,0,9,7,1,38200+(uint)(j*11+s));
        float mgh=C_monde.hauteur(cx+8,cz+6);
        pt(11,J.c_cylindre(1.4f,1.4f,1,14,false),J.V3(cx+8,mgh+0.45f,cz+6),J.V3(0,0,0),PIERRE_GORRE);
        J.obstacle(cx+8,cz+6,1.5f,1,mgh);
        // le port : quais, deux bateaux et une barque
        float ox=C_monde.cote7_x(cz);
        // The quays start 4 past the +x wall (cx + 44 + 4) and run to ox + 22. If ox is under cx +
        // 30, none are placed.
        for(int s=-1;s<=1;s+=2)for(float zz=cz+s*9,x=cx+44+4;x<ox+22;x+=4)
            pt(11,J.c_boite(J.V3(4.05f,3.2f,3.4f)),J.V3(x,-1.8999999f,zz),J.V3(0,0,0),PIERRE_GORRE);
        bateau(ox+12,cz,-0.5f,J.HALF_PI,16,J.RVB(0.36f,0.24f,0.15f),GUEULES,OR_G);
        bateau(ox+30,cz+22,-0.5f,1.8707964f,18,J.RVB(0.32f,0.22f,0.14f),GUEULES,OR_G);
        barque(ox+4,cz+16,-0.65f,0.3f,6,J.RVB(0.4f,0.28f,0.18f));
        for(int k=0;k<6;k++)caisse(cx+44+6+k*2.5f,cz+(k%2==0?6:-6),rre(0.8f,1.1f));
    }

    static void falaises7()
    {
        float cx=420,cz=-5080;
        // Ten white rocks 10 to 40 out.
        for(int k=0;k<10;k++)
        {
            float a=rr()*J.TAU,d=rre(10,40);
            rocher(cx+J.cosf_(a)*d,cz+J.sinf_(a)*d,rre(1.2f,2.6f),rre(1,2.4f),CRAIE);
        }
        // bois épars sur le chemin
        for(int k=0;k<10;k++)
        {
            // Ten sticks scattered 3 to 16 around a point 20 toward +x and 10 toward -z of the
            // centre.
            float a=rr()*J.TAU,d=rre(3,16);
            pt(0,J.c_cylindre(0.05f,0.04f,rre(0.5f,1),5,true),P(cx+20+J.cosf_(a)*d,cz-10+J.sinf_(a)*d,0.05f),
               J.V3(J.HALF_PI,rr()*J.TAU,0),J.RVB(0.85f,0.82f,0.74f));
        }
        // le phare : tour, lanterne et sa flamme
        float lx=cx+30,lz=cz+70,lmg=C_monde.hauteur(lx,lz);
        pt(11,J.c_cylindre(4.4f,5,18,8,true),J.V3(lx,lmg+8.5f,lz),J.V3(0,0.3926991f,0),CRAIE);
        pt(11,J.c_cylindre(3.2f,3.6f,3,8,true),J.V3(lx,lmg+19,lz),J.V3(0,0.3926991f,0),CRAIE);
        // Four window plates at quarter-turn steps on radius 4.6, each 3 higher than the last,
        // from 6 to 15.
        for(int k=0;k<4;k++)
            pt(7,J.c_boite(J.V3(0.9f,1.8f,0.05f)),J.V3(lx+J.sinf_(k*J.PI/2)*4.6f,lmg+6+k*3,lz+J.cosf_(k*J.PI/2)*4.6f),J.V3(0,k*J.PI/2,0),J.RVB(1,1,1));
        // The flame point is written straight into feux at the lantern, with no logs or stones.
        // gorre_dessiner animates and lights it like any fire, under the same 64-slot limit.
        if(nb_feux<MAX_FEUX_G)feux[nb_feux++]=J.V3(lx,lmg+20.6f,lz);
        lueur(J.V3(lx,lmg+21,lz),J.RVB(1,0.6f,0.25f),26,2);
        J.obstacle(lx,lz,5,18,lmg);
    }

    static void guet()     // le guet : pavillons pourpres et échauguette
    {
        float cx=220,cz=-4960;
        // Stake arc of radius 30 from 0.4 to 5.8831854 rad. 0.8 rad stays open around angle 0,
        // about 24 units on the +x side, where the banners stand at cx + 26.
        palissade(cx,cz,30,0.4f,5.8831854f,3.8f);
        for(int k=0;k<4;k++)
        {
            float a=1.2f+k*1.25f;
            pavillon(cx+J.cosf_(a)*16,cz+J.sinf_(a)*16,POURPRE,ARGENT,rre(0.85f,1));
        }
        // l'échauguette
        float gx=cx-14,gz=cz-4,gmg=C_monde.hauteur(gx,gz);
        // Watchtower corners: bit 0 of k picks the x side and bit 1 the z side, at ±1.6.
        for(int k=0;k<4;k++)
            pt(2,J.c_cylindre(0.16f,0.18f,8,6,true),J.V3(gx+((k&1)!=0?1.6f:-1.6f),gmg+4,gz+((k&2)!=0?1.6f:-1.6f)),J.V3(0,0,0),BOIS_SOMBRE);
        pt(2,J.c_boite(J.V3(4.2f,0.25f,4.2f)),J.V3(gx,gmg+7.8f,gz),J.V3(0,0,0),BOIS);
        pt(0,J.PROFIL(4,2,J.K(0,3.2f,3.2f,3.2f),J.K(2,0.1f,0.1f,0.1f)),J.V3(gx,gmg+9.4f,gz),J.V3(0,0.7853982f,0),POURPRE);
        J.obstacle(gx,gz,2.4f,8,gmg);
        banniere(cx+26,cz+6,6,POURPRE,ARGENT);banniere(cx+26,cz-6,6,POURPRE,ARGENT);
        feu(cx+4,cz-6);feu(cx-4,cz+8);
    }

    static void tour_blanche()     // la Tour Blanche
    {
        float cx=40,cz=-5010;
        float mg=C_monde.hauteur(cx,cz);
        v3 blanc=J.RVB(0.86f,0.85f,0.8f),toit=J.RVB(0.34f,0.36f,0.42f);
        // enceinte blanche à une porte, la tour et ses tourelles
        chateau(cx,cz,20,7,blanc,toit,P_N,0,0,ARGENT,GUEULES);
        // chateau with half side 20, one P_N gate and no keep. The block and its four tourelles
        // stand 2 toward -z of the centre.
        pt(11,J.c_boite(J.V3(12,26,12)),J.V3(cx,mg+12.5f,cz-2),J.V3(0,0,0),blanc);
        // The tourelles stand at the block's corners (±6), with radius 1.8 and height 28, rising
        // above the 26-high block.
        for(int k=0;k<4;k++)tour_ronde(cx+((k&1)!=0?6:-6),cz-2+((k&2)!=0?6:-6),1.8f,28,blanc,toit);
        // Eight merlons, four on each of the ±5.9 faces. k % 4 picks the x slot (-4.2 to 4.2 in
        // 2.8 steps) and k / 4 picks the face.
        for(int k=0;k<8;k++)
            pt(11,J.c_boite(J.V3(1.2f,1,0.6f)),J.V3(cx-4.2f+k%4*2.8f,mg+26.3f,cz-2+(k/4==0?5.9f:-5.9f)),J.V3(0,0,0),blanc);
        pt(7,J.c_boite(J.V3(2.6f,3.8f,0.05f)),J.V3(cx,mg+1.8f,cz+4.03f),J.V3(0,0,0),J.RVB(1,1,1));
        for(int k=0;k<3;k++)
            pt(7,J.c_boite(J.V3(0.8f,1.8f,0.05f)),J.V3(cx,mg+9+k*6,cz+4.03f),J.V3(0,0,0),J.RVB(1,1,1));   // fenêtres au-dessus de la porte
        J.obstacle(cx-3,cz-2,4.5f,26,mg);J.obstacle(cx+3,cz-2,4.5f,26,mg);
        banniere(cx-3,cz+7,6,ARGENT,GUEULES);banniere(cx+3,cz+7,6,OR_G,GUEULES);
        brasero(cx-6,cz+10);brasero(cx+6,cz+10);
        for(int k=0;k<7;k++)   // sept pavillons en arc
        {
            // The angles are centred on -π/2, direction (0,-1), and spread ±1.65 rad in 0.55
            // steps. The arc on radius 46 therefore lies on the -z side.
            float a=-J.HALF_PI+(k-3)*0.55f;
            pavillon(cx+J.cosf_(a)*46,cz+J.sinf_(a)*46,POURPRE,ARGENT,rre(0.85f,1));
        }
        // deux postes de guet en bois
        for(int s=-1;s<=1;s+=2)
        {
            // Two watch posts at ±26, cz + 42. Their pole tilts -0.5 about x, the opposite sign
            // from ost_claudas.
            float px=cx+s*26,pz=cz+42,pmg=C_monde.hauteur(px,pz);
            pt(2,J.c_boite(J.V3(4,0.5f,6)),J.V3(px,pmg+0.4f,pz),J.V3(0,0,0),BOIS_SOMBRE);
            for(int q=-1;q<=1;q+=2)
                pt(2,J.c_boite(J.V3(0.4f,5,0.4f)),J.V3(px+q*1.6f,pmg+2.8f,pz),J.V3(0,0,q*0.15f),BOIS_SOMBRE);
            pt(2,J.c_boite(J.V3(0.3f,0.3f,9)),J.V3(px,pmg+5.2f,pz),J.V3(-0.5f,0,0),BOIS);
            J.obstacle(px,pz,3.2f,5,pmg);
        }
        // six mantelets en arc
        for(int k=0;k<6;k++)
        {
            // Six mantelets centred on π/2 (the +z side), 0.35 rad apart on radius 32, each yawed
            // -a + π/2 and tilted 0.2.
            float a=J.HALF_PI+(k-2.5f)*0.35f;
            float x=cx+J.cosf_(a)*32,z=cz+J.sinf_(a)*32,mgc=C_monde.hauteur(x,z);
            pt(2,J.c_boite(J.V3(3.2f,2.2f,0.25f)),J.V3(x,mgc+1,z),J.V3(0.2f,-a+J.HALF_PI,0),BOIS_SOMBRE);
            J.obstacle(x,z,1.6f,2.2f,mgc);
        }
        feu(cx-30,cz+30);feu(cx+34,cz+20);feu(cx-10,cz-42);
    }

    static void barham()
    {
        float cx=-120,cz=-5130;
        // Forty stakes 3 apart in x from cx - 60, zig-zagging 0.8 in z by parity and leaning 0.55
        // about x. Skipping 18 to 20 removes offsets -6, -3 and 0, leaving 12 units between the
        // stakes at -9 and +3. 37 stakes remain.
        for(int k=0;k<40;k++)
        {
            if(k==18||k==19||k==20)continue;   // un passage dans la ligne de pieux
            float x=cx-60+k*3,z=cz+28+k%2*0.8f,mg=C_monde.hauteur(x,z);
            pt(2,J.c_cylindre(0.07f,0.11f,2.2f,5,true),J.V3(x,mg+0.8f,z),J.V3(0.55f,0,0),BOIS_GRIS);
            J.obstacle(x,z,0.25f,1.2f,mg);
        }
        // les pavillons de l'ost
        for(int k=0;k<6;k++)
            pavillon(cx-40+k*16,cz-40-k%2*6,POURPRE,ARGENT,rre(0.85f,1.05f));
        // One larger pavilion (scale 1.3) with the colours swapped stands behind the row of six.
        pavillon(cx-6,cz-58,ARGENT,POURPRE,1.3f);
        banniere(cx-12,cz-30,7,POURPRE,ARGENT);banniere(cx+12,cz-30,7,POURPRE,ARGENT);
        charrette(cx+20,cz+6,0.9f);charrette(cx-30,cz-4,-1.2f);charrette(cx+46,cz-14,0.3f);
        for(int k=0;k<10;k++)      // débris épars
        {
            // Ten flat scraps 6 to 40 out, coloured by a random blend of POURPRE and GUEULES. Each
            // takes four draws.
            float a=rr()*J.TAU,d=rre(6,40);
            pt(5,J.c_boite(J.V3(0.6f,0.04f,0.9f)),P(cx+J.cosf_(a)*d,cz+J.sinf_(a)*d,0.04f),J.V3(0,rr()*J.TAU,0),J.lerp3(POURPRE,GUEULES,rr()));
        }
        feu(cx-20,cz-46);feu(cx+18,cz-50);
        // un petit camp à l'écart
        float gx=-90,gz=-5058;
        // A second group around the fixed point (-90,-5058), which has its own BATI entry.
        tente(gx-8,gz+6,GUEULES,1);
        tente(gx+9,gz+7,J.RVB(0.85f,0.82f,0.72f),1);
        banniere(gx-3,gz+8,6,GUEULES,OR_G);
        feu(gx+4,gz+10);
    }

    // ------------------------------------------------------------------ les EAUX du Sud
    static void construire_eaux_sud()
    {
        // The first sea is one flat quad from x 280 to 1300 and z -2800 to -3670, with up normals.
        // Vertices are 0 (280,-2800), 1 (1300,-2800), 2 (280,-3670), 3 (1300,-3670). The triangles
        // (0,2,1) and (1,2,3) share the 1–2 diagonal. gorre_dessiner lifts it to J.NIVEAU_MER.
        Construction c=new Construction();
        J.c_sommet(c,J.V3(280,0,-2800),J.V3(0,1,0),J.RVB(1,1,1));
        J.c_sommet(c,J.V3(1300,0,-2800),J.V3(0,1,0),J.RVB(1,1,1));
        J.c_sommet(c,J.V3(280,0,-3670),J.V3(0,1,0),J.RVB(1,1,1));
        J.c_sommet(c,J.V3(1300,0,-3670),J.V3(0,1,0),J.RVB(1,1,1));
        J.c_tri(c,0,2,1);J.c_tri(c,1,2,3);
        m_mer=J.envoyer(c);
        // Material flags: alpha 0.72, eau, no cast shadow and double-faced. mt_mer is also used
        // for the second sea.
        Materiau m=J.mat_simple(J.RVB(0.05f,0.14f,0.2f));
        m.alpha=0.72f;m.eau=true;m.sans_ombre_portee=true;m.double_face=true;
        mt_mer=J.nouveau_mat(m);
        // la seconde mer, plus au sud
        Construction c7=new Construction();
        // The second quad spans x 380 to 1300 and z -4410 to -5300 with the same vertex and
        // triangle order. It has no material of its own.
        J.c_sommet(c7,J.V3(380,0,-4410),J.V3(0,1,0),J.RVB(1,1,1));
        J.c_sommet(c7,J.V3(1300,0,-4410),J.V3(0,1,0),J.RVB(1,1,1));
        J.c_sommet(c7,J.V3(380,0,-5300),J.V3(0,1,0),J.RVB(1,1,1));
        J.c_sommet(c7,J.V3(1300,0,-5300),J.V3(0,1,0),J.RVB(1,1,1));
        J.c_tri(c7,0,2,1);J.c_tri(c7,1,2,3);
        m_mer7=J.envoyer(c7);
        // The lake disc has radius J.LAC_MORT_R and thickness 0.02. gorre_dessiner draws it
        // translated to (600,-1.2,-4040).
        m_lac_mort=J.envoyer(J.c_cylindre(J.LAC_MORT_R,J.LAC_MORT_R,0.02f,48,true));   // la mer morte
        Materiau mat_lac_mort=J.mat_simple(J.RVB(0.12f,0.15f,0.12f));     // plus sombre que la mer
        mat_lac_mort.alpha=0.93f;mat_lac_mort.eau=true;mat_lac_mort.sans_ombre_portee=true;mat_lac_mort.double_face=true;
        mt_lac_mort=J.nouveau_mat(mat_lac_mort);
    }

    // la rivière de Gorre : un ruban de x=-860 à x=860, 36 de large, qui suit riviere_z
    static void construire_riviere()
    {
        Construction c=new Construction();
        // n = 430 steps of 4 units span x from -860 to -860 + 430*4 = 860. Each step adds two
        // vertices 18 either side of C_monde.riviere_z(x): index 2k on the -z edge and 2k + 1 on
        // the +z edge, 862 in all.
        int n=430;
        for(int k=0;k<=n;k++)
        {
            float x=-860+k*4,z=C_monde.riviere_z(x);
            J.c_sommet(c,J.V3(x,0,z-18),J.V3(0,1,0),J.RVB(1,1,1));
            J.c_sommet(c,J.V3(x,0,z+18),J.V3(0,1,0),J.RVB(1,1,1));
        }
        // Step k joins vertices 2k to 2k + 3 with two triangles that share the 2k+1 to 2k+2
        // diagonal, 860 triangles in total, in the same winding as the sea quads.
        for(int k=0;k<n;k++){uint b=(uint)(2*k);J.c_tri(c,b,b+1,b+2);J.c_tri(c,b+1,b+3,b+2);}
        m_riviere=J.envoyer(c);
        // Material flags: alpha 0.8, eau, no cast shadow and double-faced. gorre_dessiner draws
        // the river at y = -1.
        Materiau m=J.mat_simple(J.RVB(0.06f,0.1f,0.11f));
        m.alpha=0.8f;m.eau=true;m.sans_ombre_portee=true;m.double_face=true;
        mt_riviere=J.nouveau_mat(m);
    }

    // ------------------------------------------------------------------ orchestration
    public static void gorre_construire()
    {
        // Both counters restart at 0, so a rebuild refills feux and lueurs from the first slot.
        // rng_g is not reset.
        nb_feux=nb_lueurs=0;
        // This call order fixes which random draws each site gets. It also decides which sites
        // keep a flame or light once the 64 and 48 limits fill: the earliest callers win.
        relais();poste();mines();pendus();cimetiere_avenir();pont_eau();pont_epee();
        chateau_gorre();camp_meleagant();tour_charrette();construire_riviere();
        pommier_des_reines();caerleon();lande_corbeaux();falaises();cromlech();estregales();
        douloureuse_garde();chateau_chariot();camp_quete();foret_perilleuse();chateau_pucelles();
        nef_salomon();chapelle_perilleuse();tertre_lance();corbenic();ost_claudas();
        camp_roi();cantorbery();pillards7();ferme7();camp_saxon();
        greve();douvres();falaises7();guet();tour_blanche();barham();
        construire_eaux_sud();
        // flamme des feux : un maillage, animé à chaque image
        m_flamme=J.envoyer(J.PROFIL(10,4,J.K(0,0.22f,0.22f,0.22f),J.K(0.25f,0.18f,0.18f,0.18f),J.K(0.7f,0.01f,0.01f,0.01f)));
        // Unlit flame material with alpha 0.85, strong orange emission and no cast shadow.
        // m_flamme, set just above, is the last mesh assigned and the one gorre_dessiner tests for
        // null, so nothing is drawn before the whole build has run.
        Materiau m=J.mat_simple(J.RVB(1,0.55f,0.1f));m.alpha=0.85f;m.sans_eclairage=true;m.sans_ombre_portee=true;
        m.emission=J.RVB(2.4f,0.55f,0.02f);
        mt_flamme=J.nouveau_mat(m);
    }

    /// <summary>
    /// Meshes and materials created by the builders and used only by gorre_dessiner. m_mer7 is
    /// drawn with mt_mer.
    /// </summary>
    static Maillage m_flamme,m_riviere,m_mer,m_lac_mort,m_mer7;
    static Materiau mt_flamme,mt_riviere,mt_mer,mt_lac_mort;

    public static void gorre_dessiner()
    {
        // A null m_flamme means gorre_construire has not reached its end, so neither water nor
        // flames are drawn.
        if(m_flamme==null)return;
        v3 cam=J.scene.cam_pos;
        // A camera at z above -1720 gets nothing from this file: no water, flames or lights.
        if(cam.z>-1720)return;
        float t=(float)J.temps_jeu;
        v3 blanc=J.RVB(1,1,1);
        // Each water body is drawn only inside a camera z band: the river down to -3130 at y = -1,
        // the first sea between -2530 and -3940, the second sea south of -4150, and the lake
        // between -3340 and -4750.
        if(cam.z>-3130)J.dessiner(m_riviere,mt_riviere,J.m4_translation(J.V3(0,-1,0)),blanc);
        if(cam.z<-2530&&cam.z>-3940)J.dessiner(m_mer,mt_mer,J.m4_translation(J.V3(0,J.NIVEAU_MER,0)),blanc);
        if(cam.z<-4150)J.dessiner(m_mer7,mt_mer,J.m4_translation(J.V3(0,J.NIVEAU_MER,0)),blanc);
        if(cam.z<-3340&&cam.z>-4750)J.dessiner(m_lac_mort,mt_lac_mort,J.m4_translation(J.V3(600,-1.2f,-4040)),blanc);
        // Fires farther than 120 horizontally are skipped. Each flame is scaled in y only, by 0.8
        // + 0.35|sin(t(6 + 1.3k) + k)|, so between 0.8 and 1.15. The per-fire frequency keeps
        // neighbours out of step: fire 0 runs at 6 rad/s and fire 10 at 19.
        for(int k=0;k<nb_feux;k++)
        {
            float d=J.dist2d(cam.x,cam.z,feux[k].x,feux[k].z);
            if(d>120)continue;
            J.dessiner(m_flamme,mt_flamme,
                J.m4_trs(feux[k],J.V3(0,0,0),J.V3(1,0.8f+0.35f*J.absf(J.sinf_(t*(6+k*1.3f)+k)),1)),blanc);
            // Fires within 50 also take a point light from J.scene.feux while fewer than 12 are
            // used. That count is shared with whatever was added before this call. Fires are
            // scanned before lueurs, so near fires fill the free slots first, in build order.
            if(d<50&&J.scene.nb_feux<12)
            {
                ref Lumiere l=ref J.scene.feux[J.scene.nb_feux++];
                l.pos=J.add3(feux[k],J.V3(0,0.6f,0));
                // The light sits 0.6 above the flame point with range 12. Its colour is
                // (1,0.32,0.07) times 2.4 + 0.4sin(11t + k), between 2.0 and 2.8, or
                // (2.8,0.896,0.196) at the peak.
                l.col=J.mul3(J.RVB(1,0.32f,0.07f),2.4f+0.4f*J.sinf_(t*11+k));
                l.portee=12;
            }
        }
        // Fixed lights within 60 use their stored colour and range. Their strength is scaled by
        // 0.9 to 1.0 at 1.7 rad/s, so Corbenic's 2.2 swings between 1.98 and 2.2.
        for(int k=0;k<nb_lueurs;k++)
            if(J.dist2d(cam.x,cam.z,lueurs_p[k].x,lueurs_p[k].z)<60&&J.scene.nb_feux<12)
            {
                ref Lumiere l=ref J.scene.feux[J.scene.nb_feux++];
                l.pos=lueurs_p[k];
                l.col=J.mul3(lueurs_c[k],lueurs_f[k]*(0.9f+0.1f*J.sinf_(t*1.7f+k)));
                l.portee=lueurs_r[k];
            }
    }

    // faux si (x,z) tombe, marge comprise, sur un lieu bâti du Sud
    public static bool gorre_libre(float x,float z,float marge)
    {
        // Every BATI entry lies south of this line, so the early return skips the scan for the
        // whole northern map.
        if(z>-1970)return true;
        // Free unless the point lies within radius + marge of a BATI centre, tested as circles.
        // Example: (330,-2250) with marge 2 is 18 from (330,-2268), under 22 + 2, so the result is
        // false. A negative marge shrinks every circle.
        for(int k=0;k<BATI.Length;k++)
            if(J.dist2d(x,z,BATI[k].Item1,BATI[k].Item2)<BATI[k].Item3+marge)return false;
        return true;
    }
    public static bool gorre_herbe(float x,float z)
    {
        // North of -1970 grass is always allowed. South of it, squares (|dx| and |dz| tests) for
        // walled sites and circles for camps veto it, and any point outside every zone keeps
        // grass.
        if(z>-1970)return true;
        // pas d'herbe sur les cours ni dans les camps
        if(J.absf(x-40)<22+32&&J.absf(z-(-2640))<22+32)return false;   // le château de Gorre
        if(J.dist2d(x,z,590,-2300)<22||J.dist2d(x,z,520,-2640)<30
         ||J.dist2d(x,z,-530,-2260)<16)return false;                  // le poste, le camp, les mines
        if(J.dist2d(x,z,330,-2268)<14||J.dist2d(x,z,-480,-2660)<12)return false;
        // These zones are tested in sequence, and any match returns false at once, so their order
        // does not change the result.
        if(J.absf(x-300)<48&&J.absf(z-(-3060))<48)return false;        // Caerleon
        if(J.absf(x-180)<50&&J.absf(z-(-4250))<50)return false;       // Corbenic entière
        if(J.absf(x-380)<46&&J.absf(z-(-4840))<46)return false;       // Douvres
        if(J.absf(x-40)<22&&J.absf(z-(-5010))<22)return false;        // la cour de la Tour Blanche
        if(J.dist2d(x,z,-40,-4726)<22||J.dist2d(x,z,-520,-5110)<36
         ||J.dist2d(x,z,220,-4960)<26||J.dist2d(x,z,-560,-4780)<24)return false;
        if(J.absf(x-110)<32&&J.absf(z-(-3470))<32)return false;       // la cour de la Douloureuse
        if(J.absf(x-(-300))<32&&J.absf(z-(-3540))<32)return false;
        if(J.absf(x-(-560))<32&&J.absf(z-(-4090))<32)return false;
        if(J.dist2d(x,z,250,-3895)<16||J.dist2d(x,z,540,-4300)<32
         ||J.dist2d(x,z,390,-3330)<18)return false;                    // camps
        return true;
    }
    // teinte du sol sous les cours et les camps
    public static bool gorre_sol(float x,float z,ref v3 c)
    {
        // Returns false and leaves c untouched north of -1970, or wherever no court square or
        // patch covers the point.
        if(z>-1970)return false;
        bool fait=false;
        // les cours pavées des châteaux
        for(int k=0;k<COURS.Length;k++)
        {
            // Courts are squares: a point counts only if both |dx| and |dz| are under r. The
            // larger of the two is the distance given to J.lisser with the bounds r and r - 3, so
            // the blend follows the square outline. The court's colour is lerped into c, and the
            // same weight goes to C_monde.sol_couche under layer 2.
            float r=COURS[k].Item3;
            if(J.absf(x-COURS[k].Item1)>=r||J.absf(z-COURS[k].Item2)>=r)continue;
            float p=J.lisser(r,r-3,J.maxf(J.absf(x-COURS[k].Item1),J.absf(z-COURS[k].Item2)));
            // Each match lerps over the colour left by earlier ones, courts first and then
            // patches, so later entries dominate where zones overlap.
            c=J.lerp3(c,COURS[k].Item4,p);C_monde.sol_couche(2,p);fait=true;
        }
        for(int k=0;k<SOL_TACHES.Length;k++)
        {
            float d=J.dist2d(x,z,SOL_TACHES[k].Item1,SOL_TACHES[k].Item2);
            if(d>=SOL_TACHES[k].Item3)continue;
            // Patches are circles. The weight is the entry's strength (Item5) times J.lisser
            // between its radius and 0.55 of it, and its layer (Item6) goes to sol_couche.
            // Example: the entry at (-320,-4930) has radius 22, strength 0.75 and layer 6.
            float p=SOL_TACHES[k].Item5*J.lisser(SOL_TACHES[k].Item3,SOL_TACHES[k].Item3*0.55f,d);
            c=J.lerp3(c,SOL_TACHES[k].Item4,p);C_monde.sol_couche(SOL_TACHES[k].Item6,p);fait=true;
        }
        return fait;
    }

    public static string gorre_nom(float x,float z)
    {
        // Null north of -1970. The tests run in order and the first hit wins, e.g. (400,-3060)
        // misses the Caerleon square (|dx| = 100 ≥ 71) and then falls in the 50 circle around
        // (386,-3060).
        if(z>-1970)return null;
        if(J.dist2d(x,z,330,-2268)<50)return "Le relais de la Charrette";
        if(J.dist2d(x,z,590,-2300)<55)return "Le poste de la frontière";
        if(J.dist2d(x,z,-545,-2245)<65)return "Les mines d'argent de Gorre";
        if(J.dist2d(x,z,-230,-2330)<90)return "Le bois des Pendus";
        if(J.dist2d(x,z,90,-2385)<50)return "Le cimetière de l'Avenir";
        if(J.dist2d(x,z,500,-2473.06f)<45)return "Le Pont sous l'Eau";
        if(J.dist2d(x,z,-400,-2483.44f)<45)return "Le Pont de l'Épée";
        if(J.absf(x-40)<77&&J.absf(z-(-2640))<77)return "Le château de Gorre";
        if(J.dist2d(x,z,520,-2640)<60)return "Le camp de Méléagant";
        if(J.dist2d(x,z,-480,-2660)<55)return "La tour de la Charrette";
        // The river band covers z above -2830 within 40 of C_monde.riviere_z(x). It is reached
        // only when the bridges and earlier sites did not match, so those keep their own names
        // near the water.
        if(z>-2830&&J.absf(z-C_monde.riviere_z(x))<40)return "La rivière de Gorre";
        if(J.dist2d(x,z,-200,-3088)<40)return "Le pommier des reines";
        if(J.absf(x-300)<71&&J.absf(z-(-3060))<71)return "Caerleon";
        if(J.dist2d(x,z,386,-3060)<50)return "Le port de Caerleon";
        if(J.dist2d(x,z,-540,-3150)<90)return "La lande aux Corbeaux";
        if(J.dist2d(x,z,390,-3330)<70)return "Les falaises des Îles Lointaines";
        if(J.dist2d(x,z,-60,-3280)<50)return "Le cromlech des reines";
        if(J.dist2d(x,z,-500,-3430)<160)return "La forêt d'Estregales";
        if(J.dist2d(x,z,110,-3470)<70)return "Le château de la Douloureuse Garde";
        if(J.dist2d(x,z,-300,-3540)<70)return "Le château Chariot";
        // Coast band: between -2830 and -3640, any x greater than 30 short of C_monde.cote_x(z).
        if(z<-2830&&z>-3640&&x>C_monde.cote_x(z)-30)return "La côte de Norgales";
        if(J.dist2d(x,z,250,-3895)<45)return "Le camp de la Quête";
        if(J.dist2d(x,z,-360,-3900)<150)return "La Forêt Périlleuse";
        if(J.dist2d(x,z,-560,-4090)<70)return "Le château des Pucelles";
        if(J.dist2d(x,z,460,-4040)<60)return "La Nef de Salomon";
        if(J.dist2d(x,z,40,-4080)<50)return "La Chapelle Périlleuse";
        if(J.dist2d(x,z,-260,-4260)<45)return "Le tertre de la Lance";
        if(J.absf(x-180)<73&&J.absf(z-(-4250))<73)return "Corbenic";
        if(J.dist2d(x,z,540,-4300)<65)return "L'ost du roi Claudas";
        // The lake circle of radius 170 around (600,-4040) is limited to z between -3640 and
        // -4450, and comes after the sites inside that area.
        if(z<-3640&&z>-4450&&J.dist2d(x,z,600,-4040)<170)return "La mer morte";
        if(z>-4670&&z<-4390&&J.absf(x-(-100))<50)return "Le sixième col";
        if(J.dist2d(x,z,-40,-4720)<50)return "Le camp du roi";
        if(J.dist2d(x,z,-300,-4700)<80)return "La lande de Kent";
        if(J.dist2d(x,z,-560,-4780)<60)return "L'abbaye de Cantorbéry";
        if(J.dist2d(x,z,-650,-4880)<40)return "Le camp des pillards";
        if(J.dist2d(x,z,-320,-4930)<45)return "La ferme brûlée";
        if(J.dist2d(x,z,-520,-5110)<70)return "Le camp de Cynric";
        if(J.dist2d(x,z,-330,-5070)<125)return "Le bois de Blean";
        if(J.absf(x-380)<69&&J.absf(z-(-4840))<69)return "Douvres";
        if(J.dist2d(x,z,474,-4840)<55)return "Le port de Douvres";
        if(J.dist2d(x,z,470,-4600)<90)return "La grève du débarquement";
        if(J.dist2d(x,z,450,-5010)<30)return "Le phare de Douvres";
        if(J.dist2d(x,z,420,-5080)<80)return "Les falaises blanches";
        if(J.dist2d(x,z,220,-4960)<55)return "Le guet de Mordred";
        if(J.dist2d(x,z,40,-5010)<70)return "La Tour Blanche";
        if(J.dist2d(x,z,-120,-5130)<110)return "Le champ de Barham";
        if(z<-4450&&x>C_monde.cote7_x(z)-30)return "La côte de Douvres";
        return null;
    }

    // ------------------------------------------------------------------ données
    // lieux bâtis : (x, z, rayon)
    static readonly (float,float,float)[] BATI={
        (330,-2268,22),(590,-2300,28),(-564,-2227,10),(-530,-2260,22),(-547,-2243,12),
        (-230,-2330,14),(90,-2385,28),(500,-2473.06f,18),(-400,-2483.44f,22),(40,-2640,75.4f),
        (520,-2640,38),(-480,-2660,18),(-200,-3088,12),(300,-3060,66.700005f),(376,-3060,30),
        (-540,-3150,28),(390,-3330,22),(-60,-3280,20),(-438,-3382,8),(-526,-3460,11),
        (110,-3470,44),(110,-3426,14),(-300,-3540,44),(250,-3895,24),(-560,-4090,44),
        (460,-4040,30),(40,-4080,24),(40,-4064,14),(-260,-4260,14),(180,-4250,69.600006f),
        (540,-4300,40),(-40,-4726,38),(-560,-4780,36),(-570,-4752,14),(-560,-4800,16),
        (-650,-4880,18),(-320,-4930,24),(-520,-5110,44),(380,-4840,63.800003f),(464,-4840,50),
        (450,-5010,10),(220,-4960,34),(40,-5010,52),(-120,-5150,70),(-90,-5058,14)
    };

    // taches de sol : (x, z, rayon, couleur, force, couche)
    static readonly (float,float,float,v3,float,int)[] SOL_TACHES={
        (330,-2268,20,J.RVB(0.42f,0.36f,0.26f),0.7f,1),
        (590,-2300,26,J.RVB(0.38f,0.32f,0.25f),0.8f,1),
        (-540,-2251,30,J.RVB(0.42f,0.41f,0.4f),0.8f,5),
        (-230,-2330,16,J.RVB(0.3f,0.27f,0.22f),0.7f,3),
        (90,-2385,26,J.RVB(0.26f,0.3f,0.2f),0.6f,4),
        (520,-2640,34,J.RVB(0.36f,0.3f,0.24f),0.8f,1),
        (-480,-2660,18,J.RVB(0.32f,0.3f,0.32f),0.7f,5),
        (-200,-3088,12,J.RVB(0.3f,0.42f,0.18f),0.5f,0),
        (390,-3330,22,J.RVB(0.4f,0.36f,0.3f),0.8f,1),
        (-60,-3280,18,J.RVB(0.34f,0.36f,0.26f),0.6f,4),
        (250,-3895,20,J.RVB(0.45f,0.4f,0.32f),0.7f,1),
        (540,-4300,36,J.RVB(0.42f,0.38f,0.3f),0.8f,1),
        (-260,-4260,12,J.RVB(0.36f,0.34f,0.3f),0.6f,5),
        (-40,-4726,30,J.RVB(0.44f,0.38f,0.28f),0.7f,1),
        (-520,-5110,40,J.RVB(0.38f,0.32f,0.24f),0.8f,1),
        (220,-4960,28,J.RVB(0.38f,0.33f,0.26f),0.8f,1),
        (-650,-4880,18,J.RVB(0.4f,0.34f,0.26f),0.7f,1),
        (-320,-4930,22,J.RVB(0.18f,0.16f,0.14f),0.75f,6),
        (-560,-4780,34,J.RVB(0.5f,0.46f,0.38f),0.6f,1),
        (40,-5010,50,J.RVB(0.36f,0.32f,0.26f),0.6f,6)
    };

    // cours pavées : (x, z, demi-côté, couleur)
    static readonly (float,float,float,v3)[] COURS={
        (40,-2640,52,J.RVB(0.5f,0.48f,0.44f)),
        (300,-3060,46,J.RVB(0.52f,0.48f,0.42f)),
        (110,-3470,30,J.RVB(0.4f,0.39f,0.4f)),
        (-300,-3540,30,J.RVB(0.38f,0.36f,0.4f)),
        (-560,-4090,30,J.RVB(0.5f,0.45f,0.4f)),
        (180,-4250,48,J.RVB(0.66f,0.64f,0.58f)),
        (380,-4840,44,J.RVB(0.6f,0.58f,0.52f)),
        (40,-5010,20,J.RVB(0.66f,0.64f,0.6f))
    };
}
