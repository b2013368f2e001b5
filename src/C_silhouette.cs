/*
 * Builds procedural meshes for a stylised human figure and assembles them into a Modele node tree.
 * Lofted profiles are shaped by angular relief functions, and there are parametric grids for a
 * cape and a front torso panel, a smoothed finger tube and a shoe. Meshes that do not depend on
 * the figure (shoe, fingers, hands per side and grip step) are uploaded once into static fields or
 * dictionaries. Uploads made through those caches suspend collection and then restore its previous
 * state. mo_silhouette reads a Silhouette, resets the SilhouetteNoeuds and builds pelvis, feet,
 * bust, neck, head, arms, hands and cape in that order, storing the key node indices in s.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static J;

using u8=System.Byte; using u32=System.UInt32; using u64=System.UInt64;
using i32=System.Int32;
using f32=System.Single;

public static class C_silhouette
{
// graine du générateur
static uint graine_globale = 12345u;

static float[,] MAIN_LONG = {
	{ 0.042f, 0.026f, 0.021f },		// index
	{ 0.047f, 0.029f, 0.022f },		// majeur
	{ 0.044f, 0.027f, 0.021f },		// annulaire
	{ 0.035f, 0.021f, 0.018f } };		// auriculaire

static float[] MAIN_RAYON = { 0.0098f, 0.0101f, 0.0095f, 0.0084f };
static float[] MAIN_JOINTURE = { -0.071f, -0.074f, -0.072f, -0.067f };
static Dictionary<string,Maillage> main_doigts_cache = new Dictionary<string,Maillage>();
static Dictionary<string,Maillage> main_sdf_cache = new Dictionary<string,Maillage>();
/// <summary>
/// Keeps the low 24 bits and divides by 2^24, giving a float in [0,1) on exact steps; 0xffffff
/// gives 0.99999994, never 1.
/// </summary>
static float hasard() { return (f32)(hasard_u32(ref graine_globale)&0xffffff)/16777216f; }
static float hasard_entre(float a,float b) { return a+(b-a)*hasard(); }
/// <summary>
/// Compares angles by their points on the unit circle, so the bump wraps across 2π: 1 at u=u0, and
/// directly opposite the squared chord is 4, so with width 0.42 it drops to about exp(-22.7).
/// </summary>
static float bosse(float u,float u0,float largeur)
{
	float du=sinf_(u)-sinf_(u0), dv=cosf_(u)-cosf_(u0);
	return expf_(-(du*du+dv*dv)/(largeur*largeur));
}
// cles du corps
static float[,] rayons_corps_K={ {0,0.25f,0.27f},{0.05f,0.242f,0.262f},{0.30f,0.20f,0.228f},
	{0.60f,0.155f,0.195f},{0.85f,0.120f,0.170f},{0.98f,0.106f,0.158f},
	{1.10f,0.096f,0.145f},{1.22f,0.112f,0.160f},{1.34f,0.130f,0.188f},
	{1.45f,0.130f,0.207f},{1.53f,0.112f,0.210f},{1.58f,0.096f,0.208f},
	{1.62f,0.082f,0.186f},{1.66f,0.070f,0.124f} };
/// <summary>
/// Passed as the boxed d of relief_torse, so the torso relief only ever sees 0 or 1, never the
/// continuous femme value.
/// </summary>
static float mo_silhouette_HOMME=0f, mo_silhouette_FEMME=1f;
/// <summary>
/// Returns a radial multiplier near 1 for height y and angle u; d is unboxed as float, so anything
/// other than a boxed float throws.
/// </summary>
public static float relief_torse(float y,float u,object d)
{
	float f=(float)d; float r=1f;
	// s=0 and s=1 mirror each bump to -angle and +angle.
	for(i32 s=0;s<2;s++)
	{
		float sg=s!=0?1f:-1f;
		// Front chest bump shrinks with f: 0.060 at f=0, 0.010 at f=1.
		r += (0.060f-0.05f*f)*bosse(u,sg*0.62f,0.42f)*gauss((y-0.45f)/0.08f);
		r += 0.045f*bosse(u,PI+sg*0.62f,0.40f)*gauss((y-0.47f)/0.09f);
		r += 0.030f*bosse(u,sg*1.35f,0.35f)*gauss((y-0.30f)/0.10f);
	}
	// Groove at u=π; the second lisser has reversed bounds, so the groove fades in near the bottom
	// and out again between 0.50 and 0.62.
	r -= 0.025f*bosse(u,PI,0.22f)*lisser(0f,0.15f,y)*lisser(0.62f,0.50f,y);
	r -= 0.015f*bosse(u,0f,0.20f)*gauss((y-0.44f)/0.07f);
	// Bump at u=π centred at y=-0.05 that grows with f, from 0.020 to 0.070.
	r += (0.020f+0.050f*f)*bosse(u,PI,0.70f)*gauss((y+0.05f)/0.08f);
	return r;
}
// bras
public static float relief_bras(float y,float u,object d)
{
	// d is ignored; four bumps centred near y=-0.13, -0.10 and 0 (two at ±π/2).
	return 1f+0.060f*bosse(u,0.25f,0.60f)*gauss((y+0.13f)/0.06f)
	        +0.050f*bosse(u,PI,0.60f)*gauss((y+0.10f)/0.08f)
	        +0.040f*bosse(u,PI*0.5f,0.80f)*gauss((y+0f)/0.05f)
	        +0.040f*bosse(u,-PI*0.5f,0.80f)*gauss((y+0f)/0.05f);
}
public static float relief_jambe(float y,float u,object d)
{
	// d below 0.5 selects the first bump set, anything else the second; d must be a boxed float.
	if((float)d<0.5f)
		return 1f+0.05f*bosse(u,0.10f,0.60f)*gauss((y+0.20f)/0.12f)
			+0.06f*bosse(u,-1f,0.50f)*gauss((y+0.38f)/0.06f);
	return 1f+0.07f*bosse(u,PI+0.5f,0.45f)*gauss((y+0.13f)/0.07f)
		+0.05f*bosse(u,PI-0.5f,0.45f)*gauss((y+0.15f)/0.06f)
		-0.04f*bosse(u,0f,0.30f)*gauss((y+0.25f)/0.12f);
}
// CAPE : s'evase vers le bas, ondulation douce qui grandit vers le bord libre.
public static v3 cape_point(float l,float h,float u,float t)
{
	// Width runs from -l/2 to l/2 at the top and widens 22% at the hem (t=1).
	float x=u*l*0.5f*(1f+0.22f*t);
	// Curves back by 0.110 at the edges (u=±1), reduced to a quarter once t reaches 0.55.
	float z=0.110f*u*u*(1f-0.75f*lisser(0f,0.55f,t));
	// Weights 0.62 and 0.38 sum to 1, so onde lies in [-1,1] and ondulation in [0,1].
	float onde=0.62f*sinf_(u*PI*2.5f+0.6f)+0.38f*sinf_(u*PI*5.3f+1.7f);
	float ondulation=0.5f+0.5f*onde;
	z-=(0.008f+0.030f*t)*ondulation*lisser(0.05f,0.6f,t);
	z-=0.060f*lisser(0.3f,1f,t);
	// The t^4 term makes the hem sag only near the free edge: 0.022 at t=1 but about 0.001 at
	// t=0.5.
	float y=-h*t-0.022f*t*t*t*t*ondulation;
	return V3(x,y,z);
}
/// <summary>
/// Builds a (nu+1)×(nt+1) = 41×31 vertex grid, row by row over t; normals come from central
/// differences with step e, which samples just outside [-1,1] and [0,1] because the formula is
/// continuous there.
/// </summary>
public static Construction c_cape(float l,float h)
{
	Construction c=new Construction();
	i32 nu=40,nt=30;
	for(i32 it=0;it<=nt;it++) for(i32 iu=0;iu<=nu;iu++)
	{
		float u=-1f+2f*iu/nu, t=(float)it/nt;
		float e=0.010f;
		v3 p=cape_point(l,h,u,t);
		v3 n=cross3(sub3(cape_point(l,h,u+e,t),cape_point(l,h,u-e,t)),
			sub3(cape_point(l,h,u,t-e),cape_point(l,h,u,t+e)));
		// Forces every normal to face -z, whatever the order of the cross product.
		if(n.z>0) n=mul3(n,-1f);
		c_sommet(c,p,norm3(n),RVB(1f,1f,1f));
	}
	for(i32 it=0;it<nt;it++) for(i32 iu=0;iu<nu;iu++)
	{
		// a is the grid vertex and b the same column one row down; for it=0, iu=0 that is a=0,
		// b=41, giving two triangles per quad.
		u32 a=(u32)(it*(nu+1)+iu), b=(u32)(a+nu+1);
		c_tri(c,a,b,a+1); c_tri(c,a+1,b,b+1);
	}
	c_corriger(c);
	return c;
}

static Maillage main_paume;
static Maillage main_thenar;
static Maillage pied_chausse_m;
// doigt lisse : axe courbe aux plis, lisse, tube renfle aux jointures et bout
// arrondi. 'enfonce' prolonge la base vers l'interieur de la paume.
static Construction c_doigt_lisse(float[] longueurs,float[] plis,float r0,float fin,float enfonce)
{
	// Axis starts at (0,enfonce,0), then the origin, then six samples per segment; plis
	// accumulates a bend about x, and dir=(0,-cos,sin) points down -y at angle 0, so plis needs at
	// least as many entries as longueurs.
	List<v3> axe=new List<v3>();
	v3 p=V3(0,enfonce,0); float angle=0f;
	axe.Add(p);
	p=V3(0,0,0); axe.Add(p);
	for(i32 i=0;i<longueurs.Length;i++)
	{
		angle+=plis[i];
		v3 dir=V3(0,-cosf_(angle),sinf_(angle));
		for(i32 k=1;k<=6;k++) axe.Add(add3(p,mul3(dir,longueurs[i]*k/6f)));
		p=add3(p,mul3(dir,longueurs[i]));
	}
	// lissage de l'axe
	for(i32 passe=0;passe<3;passe++)
	{
		// Each pass reads the copy's source so updates do not cascade; interior points become half
		// themselves plus a quarter of each neighbour, and both ends stay fixed.
		List<v3> lisse=new List<v3>(axe);
		for(i32 n=1;n<axe.Count-1;n++)
			lisse[n]=add3(mul3(axe[n],0.5f),mul3(add3(axe[n-1],axe[n+1]),0.25f));
		axe=lisse;
	}
	// abscisse le long de l'axe et position des jointures
	float cumul=0f; float[] abscisse=new float[axe.Count];
	// abscisse holds cumulative arc length, 0 at the first axis point.
	for(i32 n=1;n<axe.Count;n++){ cumul+=len3(sub3(axe[n],axe[n-1])); abscisse[n]=cumul; }
	float[] jointures=new float[longueurs.Length+1];
	jointures[0]=-enfonce;
	for(i32 i=0;i<longueurs.Length;i++) jointures[i+1]=jointures[i]+longueurs[i];
	Construction c=new Construction();
	i32 na=axe.Count;
	for(i32 q=0;q<na;q++)
	{
		// One-sided differences at the ends, central ones inside.
		v3 tg=norm3(q==0?sub3(axe[1],axe[0]):q==na-1?sub3(axe[q],axe[q-1]):sub3(axe[q+1],axe[q-1]));
		v3 bx=V3(1,0,0);
		// Every axis point has x=0, so the tangent lies in the y-z plane and its cross product
		// with the fixed x axis is nonzero unless two samples coincide.
		v3 by=norm3(cross3(tg,bx));
		float t=abscisse[q]+jointures[0];
		float f=clampf(t/jointures[jointures.Length-1],0,1);
		// Radius tapers linearly from 1.04·r0 to fin·r0 along the finger.
		float r=r0*lerpf(1.04f,fin,f);
		// Each interior joint adds a Gaussian bulge of up to 6%: at the joint r×1.06, 0.006 away
		// r×(1+0.06/e) ≈ r×1.022.
		for(i32 w=1;w<jointures.Length-1;w++){ float x=(t-jointures[w])/0.006f; r*=1f+0.06f*expf_(-x*x); }
		if(q==0) r*=1.12f;
		// 13 vertices per ring, the seam duplicated (iu=0 and 12), so ring q starts at index q*13.
		for(i32 iu=0;iu<=12;iu++)
		{
			float a=2f*PI*iu/12f;
			v3 n=add3(mul3(bx,cosf_(a)),mul3(by,sinf_(a)));
			// Only the position is flattened to 88% in z; the normal stays circular.
			v3 e=V3(n.x,n.y,n.z*0.88f);
			c_sommet(c,add3(axe[q],mul3(e,r)),n,RVB(1f,1f,1f));
		}
	}
	for(i32 q=0;q<na-1;q++) for(i32 iu=0;iu<12;iu++)
	{
		u32 a=(u32)(q*13+iu), b=a+13;
		c_tri(c,a,b,a+1); c_tri(c,a+1,b,b+1);
	}
	// bout arrondi
	v3 bout=norm3(sub3(axe[na-1],axe[na-2]));
	v3 cx=V3(1,0,0);
	v3 cy=norm3(cross3(bout,cx));
	float rb=r0*fin;
	u32 debut=(u32)c.s.n;
	for(i32 anneau=1;anneau<=4;anneau++)
	{
		float phi=PI*0.5f*anneau/4f, cphi=cosf_(phi), sphi=sinf_(phi);
		for(i32 iu=0;iu<=12;iu++)
		{
			float a=2f*PI*iu/12f;
			v3 n=add3(mul3(cx,cosf_(a)*cphi),add3(mul3(cy,sinf_(a)*cphi),mul3(bout,sphi)));
			c_sommet(c,add3(axe[na-1],V3(n.x*rb,n.y*rb,n.z*rb*(anneau==4?1f:0.94f))),n,RVB(1f,1f,1f));
		}
	}
	// Stitching starts from the last tube ring and then walks each cap ring, using the same
	// 13-stride as the tube.
	u32 prec=(u32)((na-1)*13);
	for(i32 anneau=0;anneau<4;anneau++)
	{
		u32 cour=debut+(u32)(anneau*13);
		for(i32 iu=0;iu<12;iu++)
		{
			u32 k=(u32)iu;
			c_tri(c,prec+k,cour+k,prec+k+1); c_tri(c,prec+k+1,cour+k,cour+k+1);
		}
		prec=cour;
	}
	c_corriger(c);
	return c;
}
/// <summary>
/// faire runs only on a cache miss; the mesh is then shared by every caller using cle.
/// </summary>
static Maillage doigt_partage(string cle,Func<Construction> faire)
{
	Maillage m; if(main_doigts_cache.TryGetValue(cle,out m)) return m;
	bool prev=collecte_suspendre(true); m=envoyer(faire()); collecte_suspendre(prev);
	main_doigts_cache[cle]=m; return m;
}
/// <summary>
/// serre is clamped and rounded to 11 steps: 0.34 → 3.4+0.5 → 3, s=0.3, key "d3" for cote&gt;0 and
/// "g3" otherwise (cote 0 counts as left). Returns main, not the piece; the piece index goes to
/// pieces when it is non-null.
/// </summary>
public static i32 mo_main_pieces(Modele mo,i32 main,float cote,float serre,Materiau peau,List<i32> pieces)
{
	i32 serre_cran=(i32)(clampf(serre,0f,1f)*10+0.5f); float s=serre_cran/10f;
	string cle=(cote>0?"d":"g")+serre_cran;
	Maillage mbr; if(!main_sdf_cache.TryGetValue(cle,out mbr))
	{
		bool prev=collecte_suspendre(true);
		mbr=envoyer(sd_construire_main(cote>0?1:-1,s,0.9f)); collecte_suspendre(prev);
		main_sdf_cache[cle]=mbr;
	}
	i32 np=mo_piece(mo,main,mbr,peau,V3(0,0,0));
	if(pieces!=null)pieces.Add(np); return main;
}
// pivot du poignet, puis pieces de la main
public static i32 mo_main(Modele mo,int parent,v3 poignet,float cote,float serre,float tourne,Materiau peau)
{
	// Uniform 1.05 scale and the y rotation tourne sit on the wrist pivot, so they affect all hand
	// pieces.
	i32 m=mo_pivot(mo,parent,poignet); N(mo,m).ech=V3(1.05f,1.05f,1.05f); N(mo,m).rot.y=tourne;
	mo_main_pieces(mo,m,cote,serre,peau,null); return m;
}
static Maillage pied_chausse()
{
	// Built on first use only; later calls return the same mesh.
	if(pied_chausse_m==null){ bool prev=collecte_suspendre(true);
		pied_chausse_m=envoyer(PROFIL(32,6,new float[][]{
			K(-0.075f,0.020f,0.024f,0.018f),K(-0.060f,0.032f,0.036f,0.034f),
			K(-0.030f,0.036f,0.040f,0.048f),K( 0.020f,0.040f,0.038f,0.046f),
			K( 0.070f,0.046f,0.039f,0.032f),K( 0.110f,0.050f,0.040f,0.025f),
			K( 0.150f,0.046f,0.039f,0.020f),K( 0.175f,0.034f,0.036f,0.016f),
			K( 0.185f,0.012f,0.022f,0.008f) })); collecte_suspendre(prev); }
	return pied_chausse_m;
}

// panneau avant du torse, pose sur les rayons du corps
static void rayons_corps(float y,float ampleur,
	ref float devant,ref float large)
{
	// i stops at n-2 and ty is clamped, so y below the first key or above the last returns that
	// end key's radii. Example: y=0.5 falls between 0.30 and 0.60, ty=0.667, devant=0.170,
	// large=0.206 before ampleur.
	int n=rayons_corps_K.GetLength(0),i=0;
	while(i<n-2 && y>rayons_corps_K[i+1,0]) i++;
	float ty=clampf((y-rayons_corps_K[i,0])/(rayons_corps_K[i+1,0]-rayons_corps_K[i,0]),0,1);
	// ampleur is added in full at y=0 and fades out by y=0.30.
	float encore=1f-lisser(0f,0.30f,y);
	devant=lerpf(rayons_corps_K[i,1],rayons_corps_K[i+1,1],ty)+ampleur*encore;
	large =lerpf(rayons_corps_K[i,2],rayons_corps_K[i+1,2],ty)+ampleur*encore;
}
/// <summary>
/// Builds an (nu+1)×(nh+1) sheet from y_haut to y_bas that follows the body radii from
/// rayons_corps, pushed forward by decollement and a belly bulge.
/// </summary>
public static Construction c_panneau_avant(float largeur,float y_haut,
	float y_bas,float ampleur,float decollement,float ventre)
{
	Construction c=new Construction();
	i32 nu=10,nh=24;
	for(i32 ih=0;ih<=nh;ih++)
	{
		float yl=lerpf(y_haut,y_bas,(float)ih/nh);
		float devant=0,large=0;
		rayons_corps(yl,ampleur,ref devant,ref large);
		for(i32 iu=0;iu<=nu;iu++)
		{
			// Panel width grows 15% from the top row to the bottom row.
			float xl=largeur*(1f+0.15f*ih/nh)*0.5f*(-1f+2f*iu/nu);
			// Clamping to ±0.95 keeps sqrt(1-arg²) at least 0.312, so the edges never reach zero
			// depth.
			float arg=clampf(xl/(large+0.01f),-0.95f,0.95f);
			// Belly term peaks at yl=1.08 and falls to 1/e at about ±0.245.
			float zf=(devant+decollement
				+ventre*expf_(-(yl-1.08f)*(yl-1.08f)/0.06f))*sqrtf_(1-arg*arg);
			c_sommet(c,V3(xl,yl,zf),norm3(V3(arg*0.6f,0,sqrtf_(1-arg*arg))),
				RVB(1f,1f,1f));
		}
	}
	for(i32 ih=0;ih<nh;ih++) for(i32 iu=0;iu<nu;iu++)
	{
		u32 a=(u32)(ih*(nu+1)+iu),b=(u32)(a+nu+1);
		c_tri(c,a,b,a+1); c_tri(c,a+1,b,b+1);
	}
	c_corriger(c);
	return c;
}
public static v3 silhouette_poing(Modele mo,SilhouetteNoeuds s,i32 k,ref v3 axe)
{
	// World matrices are recomputed first so the fist point reflects the current joint rotations.
	mo_calculer(mo,m4_id());
	UnityEngine.Matrix4x4 m=N(mo,s.main[k]).monde;
	// Offset is in the hand's local space, below and in front of the wrist pivot.
	v3 poing=m4_point(m,V3(0,-0.06f,0.022f));
	axe=norm3(V3(m[0],m[1],m[2]));        // axe de la main = colonne x monde
	return poing;
}
public static void mo_silhouette(Modele mo,i32 parent,Silhouette sil,SilhouetteNoeuds s)
{
	float femme=sil.femme,corpulence=sil.corpulence,ampleur=sil.ampleur;
	raz(s);
	Materiau mpeau=mat_simple(sil.peau); mpeau.enveloppe=0.6f;mpeau.peau=true;Materiau peau=nouveau_mat(mpeau);
	// Sleeves fall back to the robe material when none is given.
	Materiau robe=sil.robe,manche=sil.manches!=null?sil.manches:sil.robe;
	s.racine=mo_pivot(mo,parent,V3(0,0,0));
	if(femme>0.5f) N(mo,s.racine).ech=V3(0.96f,0.96f,0.96f);

	// pelvis
	mo_piece(mo,s.racine,envoyer(PROFIL(56,8,new float[][]{
		K(0.000f,0.270f+ampleur,0.250f+ampleur,0.280f+ampleur),
		K(0.050f,0.262f+ampleur,0.242f+ampleur,0.270f+ampleur),
		K(0.300f,0.228f+0.5f*ampleur,0.200f+0.5f*ampleur,0.225f+0.5f*ampleur),
		K(0.600f,0.195f+0.02f*femme,0.155f,0.180f+0.02f*femme),
		K(0.850f,0.170f+0.015f*femme,0.120f+0.06f*corpulence,0.140f+0.01f*femme),
		K(0.980f,0.158f+0.010f*femme,0.106f+0.08f*corpulence,0.122f,0f) })),
		robe,V3(0,0,0));
	// Two shoes mirrored at x=±0.09, turned π/2 about x and toed out by ±0.12.
	for(i32 cote=0;cote<2;cote++)
	{
		i32 pied=mo_piece(mo,s.racine,pied_chausse(),
			sil.chaussures!=null?sil.chaussures:robe,
			V3(cote!=0?-0.09f:0.09f,0.040f,0.100f));
		N(mo,pied).rot=V3(PI*0.5f,cote!=0?-0.12f:0.12f,0f);
	}

	// buste
	s.buste=mo_pivot(mo,s.racine,V3(0,0.98f,0));
	i32 buste=mo_piece(mo,s.buste,envoyer(PROFIL_RELIEF(new ReliefProfil(relief_torse),femme>0.5f?mo_silhouette_FEMME:mo_silhouette_HOMME,56,8,new float[][]{
		K(-0.100f,0.155f,0.100f,0.115f),K(0.000f,0.163f,0.105f,0.120f),
		K(0.120f,0.142f,0.092f,0.098f),K(0.240f,0.158f,0.108f,0.104f,0.005f),
		K(0.360f,0.182f,0.124f,0.110f,0.010f),K(0.470f,0.196f,0.122f,0.110f,0.008f),
		K(0.550f,0.198f,0.108f,0.100f),K(0.600f,0.198f,0.094f,0.090f),
		K(0.640f,0.178f,0.080f,0.080f),K(0.680f,0.122f,0.068f,0.068f),
		K(0.720f,0.074f,0.058f,0.058f),K(0.745f,0.060f,0.054f,0.054f) })),
		robe,V3(0,0,0));
	// Example: femme=1, corpulence=0 gives width 0.90 and depth 0.97.
	N(mo,buste).ech=V3(1f-0.10f*femme+0.08f*corpulence,
		1f,1f-0.03f*femme+0.06f*corpulence);
	if(femme>0.5f) mo_piece(mo,s.buste,envoyer(c_ellipsoide(0.135f,0.075f,0.05f,28)),
		robe,V3(0,0.43f,0.082f));                             // seins
	// The belly is only added when corpulence is positive; its depth scale runs from 0.4 to 1.0.
	if(corpulence>0) // ventre
	{
		i32 ventre=mo_piece(mo,s.buste,envoyer(c_ellipsoide(0.17f,0.2f,0.14f,28)),robe,
			V3(0,0.2f,0.035f));
		N(mo,ventre).ech=V3(1,1,0.4f+0.6f*corpulence);
	}
	// ceinture
	if(sil.ceinture!=null)
	{
		i32 cn=mo_piece(mo,s.buste,envoyer(PROFIL(40,2,new float[][]{
			K(0.080f,0.157f,0.106f,0.112f),K(0.150f,0.154f,0.103f,0.106f) })),
			sil.ceinture,V3(0,0,0));
		// Extra depth of 0.3·corpulence applies only when corpulence is positive: 0.5 gives
		// 1.04+0.03+0.15 = 1.22.
		N(mo,cn).ech=V3(1.03f-0.1f*femme+0.08f*corpulence,1f,
			1.04f+0.06f*corpulence+(corpulence>0?0.3f*corpulence:0));
	}
	// collier
	i32 collier=mo_piece(mo,s.buste,envoyer(PROFIL(36,6,new float[][]{
		K(0.655f,0.158f,0.08f,0.08f),K(0.690f,0.118f,0.071f,0.071f),K(0.718f,0.082f,0.063f,0.064f) })),
		robe,V3(0,0,0));
	N(mo,collier).ech=V3(1.020f,1f,1.030f);
	// cou
	i32 cou=mo_piece(mo,s.buste,envoyer(PROFIL(32,6,new float[][]{
		K(0.620f,0.080f,0.068f,0.072f),K(0.690f,0.060f,0.056f,0.060f),
		K(0.740f,0.054f,0.056f,0.051f,0.004f),K(0.818f,0.051f,0.053f,0.049f,0.008f) })),
		peau,V3(0,0,0));
	N(mo,cou).ech=V3(1f-0.13f*femme,1,1f-0.13f*femme);
	// tête
	s.visage.peau=sil.peau;s.visage.poil=sil.poil;s.visage.iris=sil.iris;
	// Beard is forced to 0 when femme exceeds 0.5.
	s.visage.femme=femme;s.visage.barbe=femme>0.5f?0:sil.barbe;
	s.visage.marque=0f;
	s.tete=mo_tete(mo,s.buste,s.visage);
	// Position and scale are set after mo_tete and replace whatever it assigned.
	N(mo,s.tete).pos=V3(0,0.868f,0.018f);N(mo,s.tete).ech=V3(1.12f,1.12f,1.12f);
	s.cheveux=mo_chevelure(mo,s.tete,sil.poil,sil.cheveux_long);
	// bras & mains
	Maillage bras=envoyer(PROFIL_RELIEF(new ReliefProfil(relief_bras),null,48,8,new float[][]{
		K(-0.310f,0.046f,0.046f,0.044f),K(-0.250f,0.050f,0.054f,0.051f),
		K(-0.150f,0.056f,0.062f,0.058f),K(-0.060f,0.062f,0.061f,0.060f),
		K(0.000f,0.062f,0.059f,0.059f),K(0.035f,0.054f,0.052f,0.052f),
		K(0.058f,0.035f,0.034f,0.034f),K(0.070f,0.006f,0.006f,0.006f) }));
	// Sleeve flare widens only the three wrist-end keys, at 100%, 70% and 20%.
	float manche_evasee=sil.manche_evasee;
	Maillage avant=envoyer(PROFIL(40,8,new float[][]{
		K(-0.265f,0.034f+manche_evasee,0.030f+manche_evasee,0.030f+manche_evasee),
		K(-0.235f,0.034f+0.7f*manche_evasee,0.029f+0.7f*manche_evasee,0.029f+0.7f*manche_evasee),
		K(-0.140f,0.044f+0.2f*manche_evasee,0.037f+0.2f*manche_evasee,0.037f+0.2f*manche_evasee),
		K(-0.070f,0.052f,0.046f,0.044f), K(-0.020f,0.052f,0.048f,0.046f), K( 0.030f,0.046f,0.046f,0.046f) }));
	// Upper arm, forearm and elbow meshes are uploaded once per call and shared by both sides.
	Maillage coude=envoyer(c_ellipsoide(0.048f,0.049f,0.048f,16));
	for(i32 cote=0;cote<2;cote++)
	{
		// cote 0 is the +x side (sg=+1); sg is also passed as the hand's cote, so cote 0 uses the
		// "d" hand mesh.
		float sg=cote!=0?-1f:1f;
		i32 ep=mo_pivot(mo,s.buste,V3((0.236f-0.028f*femme+0.02f*corpulence)*sg,0.572f,-0.005f));
		N(mo,ep).rot=sil.epaule[cote];
		i32 rb=mo_piece(mo,ep,bras,manche,V3(0,0,0));
		N(mo,rb).ech=V3(1f-0.12f*femme,1f,1f-0.12f*femme);
		// Elbow pivot sits 0.300 below the shoulder pivot; the hand pivot sits 0.275 below the
		// elbow.
		i32 co=mo_pivot(mo,ep,V3(0,-0.300f,0));N(mo,co).rot=sil.coude[cote];
		mo_piece(mo,co,coude,manche,V3(0,0,0));
		i32 ar=mo_piece(mo,co,avant,manche,V3(0,0,0));
		N(mo,ar).ech=V3(1f-0.10f*femme,1,1f-0.10f*femme);
		s.epaule[cote]=ep;s.coude[cote]=co;
		mo_articuler(mo,ep,co,0.06f);
		s.main[cote]=mo_main(mo,co,V3(0,-0.275f,0.004f),sg,
			sil.serre[cote],sil.tourne[cote],sil.gants!=null?sil.gants:peau);
	}
	// cape
	if(sil.cape!=null)
	{
		// Cape width 0.46 narrows to 0.42 at femme=1; length defaults to 1.3 when cape_longueur is
		// not positive.
		s.cape=mo_piece(mo,s.buste,envoyer(c_cape(0.46f-0.04f*femme,
			sil.cape_longueur>0?sil.cape_longueur:1.3f)),sil.cape,V3(0,0.66f,-0.125f));
		mo_piece(mo,s.buste,envoyer(c_ellipsoide(0.145f,0.040f,0.05f,28)),
			sil.cape,V3(0,0.664f,-0.092f));
	}
}
}
