/*
 * Pairs a colour name with a material so each EColor can get a material set in the inspector.
 * CreateArray gives one entry per EColor name, in declaration order. The material starts null and
 * is filled in later.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CColorMaterial {

	public string name;
	public Material material;

	public static CColorMaterial[] CreateArray() {
		// Array con todos los colores definidos en EColor
		string[] names = Enum.GetNames(typeof(EColor));
		CColorMaterial[] colors = new CColorMaterial[names.Length];

		for (int i = 0; i < names.Length; i++) {
			colors[i] = new CColorMaterial();
			colors[i].name = names[i];
			colors[i].material = null;
		}

		return colors;
	}
}
