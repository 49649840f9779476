/*
 * Builds a flat mesh with one quad for each true entry of CellMap, laid out on a grid centred on
 * the object, with UVs spreading the whole grid over 0 to 1 of the texture. Awake clamps the grid
 * size and allocates an all-false CellMap, so callers fill CellMap after Awake and then call
 * CreateMesh. CreateMesh can be called again to rebuild the same mesh.
 */
using UnityEngine;

public class SpriteGridMesh : MonoBehaviour
{
	public Sprite sprite;
	public int sortingOrder;
	public MeshFilter Mf;
	public MeshRenderer Mr;
	public Vector2 CellSize;
	public int GridSizeX;
	public int GridSizeY;
	public bool[,] CellMap;

	Vector2[] uv;
	Vector2 MeshSize = new Vector2();
	Mesh mesh;

	void Awake ()
	{
        if (Mf == null)
		{
			Mf = GetComponent<MeshFilter>();
		}

		if (Mr == null)
		{
			Mr = GetComponent<MeshRenderer>();
		}

        GridSizeX = Mathf.Max(1, GridSizeX);
        GridSizeY = Mathf.Max(1, GridSizeY);
        MeshSize.x = GridSizeX * CellSize.x;
		MeshSize.y = GridSizeY * CellSize.y;

		CellMap = new bool[GridSizeX, GridSizeY];
	}

	void OnDestroy()
	{
		if (mesh != null)
		{
			Destroy(mesh);
		}
	}

	public Vector2 GetOffsetInUnits(int x, int y)
	{
        var scale = transform.localScale;
		var meshCenter = new Vector2(MeshSize.x * 0.5f * scale.x, MeshSize.y * 0.5f * scale.y);
		var cellCenter = new Vector2((x * CellSize.x + CellSize.x * 0.5f) * scale.x, (y * CellSize.y + CellSize.y * 0.5f) * scale.y);
        var diff = meshCenter - cellCenter;
		return diff;
	}    

    public void SetSprite(Sprite sprite)
    {
        Mr.material.SetTexture("_MainTex", sprite.texture);
        Mr.material.SetTextureOffset("_MainTex", new Vector2(sprite.textureRect.x / sprite.texture.width, sprite.textureRect.y / sprite.texture.height));
		Mr.sortingOrder = sortingOrder;
	}

	public void CreateMesh()
	{
		if (mesh == null)
		{
			// The mesh is created once and reused on later rebuilds, and the hide flags keep it
			// out of the hierarchy and out of saved data.
			mesh = Mf.mesh = new Mesh();            
			mesh.name = "Grid mesh";
			mesh.hideFlags = HideFlags.HideAndDontSave;
        }

		// Cells are counted first so the arrays hold exactly four vertices and six indices per
		// active cell.
		int cellCount = 0;
		foreach (var cell in CellMap)
		{
			if (cell)
			{
				cellCount++;
			}
		}

		var vertices = new Vector3[cellCount*4];
		var triangles = new int[cellCount*6];
		uv = new Vector2[cellCount*4];

		// Shifting by half the mesh size centres the grid on the object's origin.
		var deltaPos = new Vector3(-MeshSize.x / 2, -MeshSize.y / 2, 0);
		int j = 0;
		int k = 0;

		for (int i = 0; i < GridSizeX; i++)
		{
			for (int l = 0; l < GridSizeY; l++)
			{
				if (CellMap[i,l])
				{
					vertices[j] = new Vector3(CellSize.x * i, CellSize.y * l, 0) + deltaPos;
					vertices[j + 1] = new Vector3(CellSize.x * (i + 1), CellSize.y * l, 0) + deltaPos;
					vertices[j + 2] = new Vector3(CellSize.x * i, CellSize.y * (l + 1), 0) + deltaPos;
					vertices[j + 3] = new Vector3(CellSize.x * (i + 1), CellSize.y * (l + 1), 0) + deltaPos;
					// Each quad is two triangles, (0,2,1) and (2,3,1), with the corners ordered
					// bottom-left, bottom-right, top-left, top-right.
					triangles[k] = j;
					triangles[k + 1] = 2 + j;
					triangles[k + 2] = 1 + j;
					triangles[k + 3] = 2 + j;
					triangles[k + 4] = 3 + j;
					triangles[k + 5] = 1 + j;
					// UV example: in a 4-wide grid, cell 1 spans u from 0.25 to 0.5.
					uv[j] = new Vector2((float)i/GridSizeX, (float)l/GridSizeY);
					uv[j + 1] = new Vector2((float)(i + 1)/GridSizeX, (float)l / GridSizeY);
					uv[j + 2] = new Vector2((float)i/GridSizeX, (float)(l + 1) / GridSizeY);
					uv[j + 3] = new Vector2((float)(i + 1) / GridSizeX, (float)(l + 1) / GridSizeY);
					j += 4;
					k += 6;
				}
            }
        }

		mesh.Clear();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uv;
		mesh.RecalculateNormals();
	}
}
