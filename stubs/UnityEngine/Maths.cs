// Stand-in du moteur Unity (ce n'est pas Unity) : les types de valeur, calculés pour de vrai.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public float magnitude => MathF.Sqrt(x * x + y * y);
		public override string ToString() => $"({x:0.00}, {y:0.00})";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public float sqrMagnitude => x * x + y * y + z * z;
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z));
		public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z));
		// Angle en degrés entre deux directions.
		public static float Angle(Vector3 a, Vector3 b)
		{
			float d = MathF.Sqrt(a.sqrMagnitude * b.sqrMagnitude);
			if (d < 1e-15f) return 0f;
			return MathF.Acos(Mathf.Clamp(Dot(a, b) / d, -1f, 1f)) * Mathf.Rad2Deg;
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float s) => new Vector3(a.x * s, a.y * s, a.z * s);
		public static Vector3 operator /(Vector3 a, float s) => new Vector3(a.x / s, a.y / s, a.z / s);
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Vector4 zero => new Vector4(0, 0, 0, 0);
		public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0);
		public static implicit operator Vector3(Vector4 v) => new Vector3(v.x, v.y, v.z);
		public static Vector4 operator +(Vector4 a, Vector4 b) => new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
		public static Vector4 operator -(Vector4 a, Vector4 b) => new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00}, {w:0.00})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}
		// Rotation qui amène +z sur « avant » et +y au plus près de « haut ».
		public static Quaternion LookRotation(Vector3 avant, Vector3 haut)
		{
			Vector3 f = avant.normalized;
			// A forward shorter than about 1e-5 collapses to zero in normalized, and identity
			// comes back silently. Unity also returns identity for a zero viewing vector, but it
			// logs a "Look rotation viewing vector is zero" message first.
			if (f.sqrMagnitude < 1e-12f) return identity;
			Vector3 r = Vector3.Cross(haut, f);
			if (r.sqrMagnitude < 1e-12f) r = Vector3.Cross(MathF.Abs(f.y) < 0.99f ? Vector3.up : new Vector3(1, 0, 0), f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			Matrix4x4 m = Matrix4x4.identity;
			m.m00 = r.x; m.m10 = r.y; m.m20 = r.z;
			m.m01 = u.x; m.m11 = u.y; m.m21 = u.z;
			m.m02 = f.x; m.m12 = f.y; m.m22 = f.z;
			return m.rotation;
		}
		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
	}

	// Matrice 4×4 rangée par colonnes, comme dans Unity : [i] = m(i % 4, i / 4).
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

		public float this[int i]
		{
			get
			{
				switch (i)
				{
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Matrix4x4 : indice " + i);
				}
			}
			set
			{
				switch (i)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Matrix4x4 : indice " + i);
				}
			}
		}
		public float this[int ligne, int colonne] { get => this[ligne + colonne * 4]; set => this[ligne + colonne * 4] = value; }

		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };
		public static Matrix4x4 zero => new Matrix4x4();

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int l = 0; l < 4; l++)
				for (int c = 0; c < 4; c++)
				{
					float s = 0;
					for (int k = 0; k < 4; k++) s += a[l, k] * b[k, c];
					r[l, c] = s;
				}
			return r;
		}
		public static Vector4 operator *(Matrix4x4 m, Vector4 v) => new Vector4(
			m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
			m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
			m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
			m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);

		public Vector4 GetColumn(int c) => new Vector4(this[0, c], this[1, c], this[2, c], this[3, c]);
		public Vector4 GetRow(int l) => new Vector4(this[l, 0], this[l, 1], this[l, 2], this[l, 3]);

		public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
			m00 * p.x + m01 * p.y + m02 * p.z + m03,
			m10 * p.x + m11 * p.y + m12 * p.z + m13,
			m20 * p.x + m21 * p.y + m22 * p.z + m23);
		public Vector3 MultiplyPoint(Vector3 p)
		{
			Vector3 r = MultiplyPoint3x4(p);
			float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
			// Unity's MultiplyPoint always divides by w, so a w near zero gives infinite or NaN
			// components there. Here, when |w| is at most 1e-12, the undivided 3×4 product is
			// returned instead. For example, a projection that sends p to w = 0 yields finite
			// values here.
			return Mathf.Abs(w) > 1e-12f ? r / w : r;
		}

		public static float Determinant(Matrix4x4 m)
		{
			float d = 0;
			for (int c = 0; c < 4; c++) d += ((c & 1) == 0 ? 1 : -1) * m[0, c] * Mineur(m, 0, c);
			return d;
		}
		static float Mineur(Matrix4x4 m, int l0, int c0)
		{
			Span<float> t = stackalloc float[9]; int k = 0;
			for (int l = 0; l < 4; l++) { if (l == l0) continue; for (int c = 0; c < 4; c++) { if (c == c0) continue; t[k++] = m[l, c]; } }
			return t[0] * (t[4] * t[8] - t[5] * t[7]) - t[1] * (t[3] * t[8] - t[5] * t[6]) + t[2] * (t[3] * t[7] - t[4] * t[6]);
		}
		// Inverse générale par les cofacteurs ; matrice nulle si singulière.
		public Matrix4x4 inverse
		{
			get
			{
				float d = Determinant(this);
				if (MathF.Abs(d) < 1e-30f) return zero;
				Matrix4x4 r = new Matrix4x4();
				for (int l = 0; l < 4; l++)
					for (int c = 0; c < 4; c++)
						r[c, l] = (((l + c) & 1) == 0 ? 1 : -1) * Mineur(this, l, c) / d;
				return r;
			}
		}
		public static Matrix4x4 Translate(Vector3 t) { Matrix4x4 m = identity; m.m03 = t.x; m.m13 = t.y; m.m23 = t.z; return m; }
		public static Matrix4x4 Scale(Vector3 s) { Matrix4x4 m = identity; m.m00 = s.x; m.m11 = s.y; m.m22 = s.z; return m; }
		public static Matrix4x4 Rotate(Quaternion q)
		{
			float x = q.x * 2, y = q.y * 2, z = q.z * 2;
			float xx = q.x * x, yy = q.y * y, zz = q.z * z, xy = q.x * y, xz = q.x * z, yz = q.y * z;
			float wx = q.w * x, wy = q.w * y, wz = q.w * z;
			Matrix4x4 m = identity;
			m.m00 = 1 - (yy + zz); m.m10 = xy + wz; m.m20 = xz - wy;
			m.m01 = xy - wz; m.m11 = 1 - (xx + zz); m.m21 = yz + wx;
			m.m02 = xz + wy; m.m12 = yz - wx; m.m22 = 1 - (xx + yy);
			return m;
		}
		public static Matrix4x4 TRS(Vector3 t, Quaternion r, Vector3 s) => Translate(t) * Rotate(r) * Scale(s);
		public static Matrix4x4 Perspective(float fov, float aspect, float pres, float loin)
		{
			float f = 1f / MathF.Tan(fov * Mathf.Deg2Rad * 0.5f);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = f / aspect; m.m11 = f;
			m.m22 = -(loin + pres) / (loin - pres); m.m23 = -2f * loin * pres / (loin - pres);
			m.m32 = -1f;
			return m;
		}
		// La rotation d'une matrice orthonormée.
		public Quaternion rotation
		{
			get
			{
				float tr = m00 + m11 + m22;
				Quaternion q;
				if (tr > 0) { float s = MathF.Sqrt(tr + 1f) * 2; q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s); }
				else if (m00 > m11 && m00 > m22) { float s = MathF.Sqrt(1f + m00 - m11 - m22) * 2; q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s); }
				else if (m11 > m22) { float s = MathF.Sqrt(1f + m11 - m00 - m22) * 2; q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s); }
				else { float s = MathF.Sqrt(1f + m22 - m00 - m11) * 2; q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s); }
				return q;
			}
		}
		/// <summary>
		/// Unity's Matrix4x4.ToString prints four tab-separated rows on separate lines with five
		/// decimals. This stub prints all sixteen entries on one line, row by row with semicolons
		/// between rows, and rounds to two decimals. Text compared against Unity's output will not
		/// match.
		/// </summary>
		public override string ToString() => $"[{m00:0.00} {m01:0.00} {m02:0.00} {m03:0.00}; {m10:0.00} {m11:0.00} {m12:0.00} {m13:0.00}; {m20:0.00} {m21:0.00} {m22:0.00} {m23:0.00}; {m30:0.00} {m31:0.00} {m32:0.00} {m33:0.00}]";
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }
		public static Color black => new Color(0, 0, 0, 1);
		public static Color white => new Color(1, 1, 1, 1);
		static float vers_srgb(float c) => c <= 0.0031308f ? 12.92f * c : 1.055f * MathF.Pow(c, 1f / 2.4f) - 0.055f;
		public Color gamma => new Color(vers_srgb(r), vers_srgb(g), vers_srgb(b), a);
		public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";
	}

	public static class Mathf
	{
		public const float PI = MathF.PI;
		public const float Deg2Rad = MathF.PI / 180f;
		public const float Rad2Deg = 180f / MathF.PI;
		public static float Sqrt(float x) => MathF.Sqrt(x);
		public static float Abs(float x) => MathF.Abs(x);
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Clamp(float x, float a, float b) => x < a ? a : x > b ? b : x;
		public static float Clamp01(float x) => Clamp(x, 0f, 1f);
		public static float Sin(float x) => MathF.Sin(x);
		public static float Cos(float x) => MathF.Cos(x);
		public static float Log(float x, float b) => MathF.Log(x) / MathF.Log(b);
		public static float Ceil(float x) => MathF.Ceiling(x);
		public static int FloorToInt(float x) => (int)MathF.Floor(x);
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 centre, Vector3 taille) { center = centre; extents = taille * 0.5f; }
		public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		public void SetMinMax(Vector3 a, Vector3 b) { extents = (b - a) * 0.5f; center = a + extents; }
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;
		public float GetDistanceToPoint(Vector3 p) => Vector3.Dot(normal, p) + distance;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 o, Vector3 d) { origin = o; direction = d.normalized; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float l, float h) { this.x = x; this.y = y; width = l; height = h; }
	}

	public static class GeometryUtility
	{
		// Les six plans du champ d'une caméra (normales vers l'intérieur), tirés de projection × vue.
		public static void CalculateFrustumPlanes(Camera c, Plane[] plans)
		{
			Matrix4x4 m = c.projectionMatrix * c.worldToCameraMatrix;
			Vector4 l0 = m.GetRow(0), l1 = m.GetRow(1), l2 = m.GetRow(2), l3 = m.GetRow(3);
			Vector4[] p = { l3 + l0, l3 - l0, l3 + l1, l3 - l1, l3 + l2, l3 - l2 };
			// Unity throws an ArgumentException unless the array holds exactly six planes. Here a
			// shorter array is filled only up to its length, and extra slots in a longer one are
			// left untouched, with no error either way.
			for (int k = 0; k < 6 && k < plans.Length; k++)
			{
				Vector3 n = p[k];
				float lg = n.magnitude;
				plans[k] = new Plane { normal = n / lg, distance = p[k].w / lg };
			}
		}
	}
}
