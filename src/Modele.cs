/*
 * Holds plain data for a node hierarchy and a face. Each Noeud has a local transform, mesh,
 * material, world matrix and optional Souplesse weights tied to two partner bones.
 */
using UnityEngine;

public class Souplesse
{
	public int nb; // nb de poids non nuls
	public float[] poids;
	public int nb_sommets;
	// les deux bones partenaires

	public int[] partenaire=new int[2];
	public Matrix4x4[] relatif=new Matrix4x4[2];
}


public class Noeud
{
	public int parent;
	public v3 pos,rot,ech;
	public bool visible,libre;
	public Matrix4x4 basem;

	// état courant
	public Maillage m;
	public Materiau mat;
	public v3 teinte;

	public Matrix4x4 monde;
	public bool vis_monde;

	public Souplesse souple;
	public Maillage dyn;


	
	/// <summary>
	/// Mesh, material and souple stay shared with the original; only dyn is cleared, so the copy
	/// does not share it.
	/// </summary>
	public Noeud Clone()
	{
		Noeud n=(Noeud)MemberwiseClone();
		n.dyn=null;
		return n;
	}	
}


public class Modele
{
	public Tab<Noeud> n=new Tab<Noeud>();	
}


public class Visage
{
	public v3 peau,poil,iris;
	public float femme;
	public int barbe;
	public float marque;
	public int tete;
	public float grand;

	public int[] paup_haut=new int[2];
	public int[] cils=new int[2];
	public int[] sourcils=new int[2];
	public v3[] centre_oeil=new v3[2];


	/// <summary>
	/// Each two-slot array is copied, so changing the clone's values leaves the source face
	/// unchanged.
	/// </summary>
	public Visage Clone()
	{
		Visage vis=(Visage)MemberwiseClone();
		vis.paup_haut=(int[])paup_haut.Clone();
		vis.cils=(int[])cils.Clone();
		vis.sourcils=(int[])sourcils.Clone();
		vis.centre_oeil=(v3[])centre_oeil.Clone();
		return vis;
	}
}
