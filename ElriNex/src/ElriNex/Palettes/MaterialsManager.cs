/*
 * Keeps a list of colour palettes loaded from the "palettes" JSON resource. It pushes the current
 * palette's colours onto matching materials and onto registered PaletteDepend elements. Init must
 * run before the other members: it fills the lists, loads the palettes, snapshots palette 0 as a
 * default and applies it. A switch happens at once through ApplyPalette or as a blend over
 * colorLerpDuration seconds driven by Update, and ApplyPalette is ignored while a blend runs. On
 * quit, palette 0 gets its snapshot colours back, and Save writes the count plus one entry per
 * index.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using ElriNex;

namespace ElriNex.Palettes
{
	public class MaterialsManager : MonoBehaviour
	{	
		private const string PATH		= "Assets/Resources/";
		private const string FILE_NAME	= "palettes";
		
		[SerializeField][Range(0.1f, 2f)]
		private float colorLerpDuration = 0.5f;
		
		private List<PaletteData>	palettes;
		
		private List<PaletteDepend>	palettedDependElements;
		private List<Material>		materials;

		/// <summary>
		/// Set by the first Awake; later instances never replace it.
		/// </summary>
		private static MaterialsManager instance;
		
		/// <summary>
		/// A new PaletteData built by every ApplyPalette call; blending writes its colours here,
		/// not into the palettes list.
		/// </summary>
		private PaletteData currentPalette;
		private PaletteData lerpStartPalette;
		private PaletteData lerpDestPalette;
		private PaletteData defaultPalette;
		
		private int currentPaletteIndex;
		private int paletteCount;
		
		private bool	lerping;
		private float	lerpT;
		private float	lerpFinishTime;
		
		private string[] colorNames;
		private int colorsCount;
		
		public int CurrentPaletteIndex
		{
			get { return currentPaletteIndex; }
		}
		
		public PaletteData CurrentPalette
		{
			get { return palettes[currentPaletteIndex]; }
		}
		
		public static MaterialsManager Instance
		{
			get { return instance; }
		}
		
		void Awake()
		{			
			if (instance == null)
			{
				instance = this;
			}	
		}
		
		public void Init(string[] colorNames)
		{
			this.colorNames	= colorNames;
			colorsCount		= colorNames.Length;
			
			palettedDependElements	= new List<PaletteDepend>();
			
			materials				= new List<Material>();
			// Only materials whose names appear in colorNames are kept, because ApplyColors looks
			// colours up by material name.
			Material[] materialsInFolder	= Resources.LoadAll<Material>("Materials");
			for (int i = 0, length = materialsInFolder.Length; i < length; i++)
			{
				if (System.Array.IndexOf(colorNames, materialsInFolder[i].name) >= 0)
					materials.Add(materialsInFolder[i]);
			}		
			
			palettes		= new List<PaletteData>();
			// gets the json file
			TextAsset file	= Resources.Load(FILE_NAME) as TextAsset;
			// if the object is not ready
			if (file == null || file.text == string.Empty)
			{
				// just add a new palette and exits
				palettes.Add(new PaletteData(colorNames, 0));
				// paletteCount starts at 0, so this makes it 1.
				paletteCount++;
			}	else
			{
				JsonData obj	= JsonMapper.ToObject(file.text);
				if (!obj.Keys.Contains("count"))
				{
					palettes.Add(new PaletteData(colorNames, 0));
					paletteCount = 1;
				}	else
				{
					// Entries are read under the string keys "0" up to count-1, the layout Save
					// writes.
					paletteCount	= (int)obj["count"];
					
					for(int i = 0; i < paletteCount; i++)
					{
						palettes.Add(new PaletteData(colorNames, obj[i.ToString()]));
					}
				}
			}
			
			// sets the defaults
			defaultPalette = new PaletteData(colorNames, -1);
			// Snapshot of palette 0, which OnApplicationQuit uses to put palette 0 back.
			defaultPalette.SetColors(palettes[0].Colors, palettes[0].Hexes);

			ApplyPalette(0);
			
			ScreenDebug.Instance.Print("MaterialsManager.cs: Inited");
						
		}

		public void AddMaterial(Material material)
		{
			if (System.Array.IndexOf(colorNames, material.name) >= 0)
				materials.Add(material);
		}
		
		public Color GetColorByName(string name)
		{
			return currentPalette.GetColor(name);
		}
		
		public void AddPaletteDepend(PaletteDepend element)
		{
			if (palettedDependElements == null)
			{
				palettedDependElements = new List<PaletteDepend>();
				return;
			}
			
			palettedDependElements.Add(element);
			
			element.ApplyFromPalette(currentPalette);
		}		
		
		public void RemovePaletteDepend(PaletteDepend element)
		{
			if (palettedDependElements == null)
			{
				palettedDependElements = new List<PaletteDepend>();
				return;
			}
			
			// List.Remove drops only the first match, so the loop repeats until every copy is
			// gone.
			while (palettedDependElements.Contains(element))
			{
				palettedDependElements.Remove(element);
			}
		}
		
		void Update()
		{
			if (lerping)
			{
				if (lerpT < 1)
				{
					// With a duration of 0.5 and a 0.02 s frame, each frame adds 0.04; Color.Lerp
					// clamps any overshoot past 1.
					lerpT += Time.deltaTime/colorLerpDuration;
				}	
						
				for(int i = 0; i < colorsCount; i++)
				{
					currentPalette.SetColor(i, Color.Lerp(lerpStartPalette.GetColor(i), lerpDestPalette.GetColor(i), lerpT));				
				}
				
				// The end is decided by elapsed time, not lerpT; ApplyPalette then rebuilds
				// currentPalette from the target so the final colours are exact.
				if (Time.time >= lerpFinishTime)
				{
					lerping = false;
					ApplyPalette(currentPaletteIndex);
										
				}	else
				{
					ApplyColors();
				}
			}
		}
		
		/// <summary>
		/// An index of -1 re-applies the current palette; an index at or above paletteCount is
		/// ignored.
		/// </summary>
		public void ApplyPalette(int index = -1)
		{
			if (lerping)
			{
				return;
			}
			
			if (index >= paletteCount)
			{
				return;
			}
			
			if (index == -1)
				index = currentPaletteIndex;
			currentPaletteIndex = index;
			
			currentPalette = new PaletteData(palettes[index]);
			ApplyColors();
		}
		
		/// <summary>
		/// May be called during a blend: the start is a copy of whatever is shown now, so the new
		/// blend begins from the mid-way colours.
		/// </summary>
		public void LerpToPalette(int index)
		{
			if (index >= paletteCount)
			{
				return;
			}
			
			if (index == -1)
				index = currentPaletteIndex;
				
			currentPaletteIndex = index;
			
			lerpStartPalette= new PaletteData(currentPalette);
			lerpDestPalette = palettes[currentPaletteIndex];
			lerping			= true;
	
			lerpFinishTime	= Time.time + colorLerpDuration;
			lerpT			= 0f;
		}

		/// <summary>
		/// An unknown name falls back to palette 0, and a name matching the current index starts no
		/// blend.
		/// </summary>
		public void LerpToPalette(string name)
		{
			// finds the index of the palette given
			int index = System.Array.IndexOf(GetPaletteNames(), name);
			// checks it
			if (index < 0)
				index = 0;
			// if it's the same palette, don't do anything
			if (index == currentPaletteIndex)
				return;
			
			// otherwise sets the palette
			LerpToPalette(index);
		}
		
		private void ApplyColors()
		{
			for(int i = 0, length = materials.Count; i < length; i++)
			{
				materials[i].color = currentPalette.GetColor(materials[i].name);
			}
			
			for(int i = 0, length = palettedDependElements.Count; i < length; i++)
			{
				palettedDependElements[i].ApplyFromPalette(currentPalette);
			}
		}

		private void OnApplicationQuit()
		{
			if (palettes == null)
				return;
			
			palettes[0].SetColors(defaultPalette.Colors, defaultPalette.Hexes);
			// a blend still running would make ApplyPalette return at once
			lerping = false;
			ApplyPalette(0);
		}
		
		/// <summary>
		/// With two palettes it toggles; with three or more it rolls again until the pick differs
		/// from the current one.
		/// </summary>
		public void SwitchToRandomPalette(bool withLerp = true)
		{
			// if it has only one palette
			if (paletteCount == 1)
				return;
				
			// storesthe next palette index to be switched
			int nextPaletteIndex;
			// if it has only two palettes
			if (paletteCount == 2)
			{
				// if we are using the palette 0
				if (currentPaletteIndex == 0)
				{
					// the next must be index 1
					nextPaletteIndex = 1;
				// otherwise the first
				}	else
					nextPaletteIndex = 0;
			}
			// otherwise
			else
			{
				nextPaletteIndex = currentPaletteIndex;
				while (nextPaletteIndex == currentPaletteIndex)
				{
					// The int overload of Random.Range excludes its maximum, so the result lies in
					// 0 to paletteCount-1.
					nextPaletteIndex = Random.Range(0, paletteCount);
				}
			}
			
			// switches to the new palette
			if (withLerp)
				LerpToPalette(nextPaletteIndex);
			else
				ApplyPalette(nextPaletteIndex);
		}
		
		public string[] GetPaletteNames()
		{
			string[]	paletteNames	= new string[paletteCount];
			for (int i = 0; i < paletteCount; i++)
			{
				paletteNames[i]	= palettes[i].Name;
			}
			
			return paletteNames;
		}
		
		public void AddNew()
		{
			// The int passed is the new palette's index, and the palette is applied immediately.
			palettes.Add(new PaletteData(colorNames, paletteCount));
			paletteCount++;
			
			ApplyPalette(paletteCount-1);
		}
		
		public void Delete(int index = -1)
		{
			if (index == -1)
				index = currentPaletteIndex;
			
			// The last remaining palette and out-of-range indexes are refused; after a removal,
			// palette 0 becomes current whichever palette was deleted.
			if (paletteCount == 1 || index >= paletteCount)
			{
				return;
			}	
			else
			{
				palettes.RemoveAt(index);
				paletteCount--;
				ApplyPalette(0);
			}
		}
		
		public void Save()
		{
			// Same layout as Init reads: the count, then one palette per index key.
			JsonData obj	= new JsonData();
			obj["count"]	= paletteCount;
			for (int i = 0; i < paletteCount; i++)
			{
				obj[i.ToString()] = palettes[i].ToJsonData;
			}
			
			string jsonString = JsonFormatter.Format(JsonMapper.ToJson(obj));
			// Written straight to the project folder relative to the working directory, while Init
			// reads the file through Resources.Load.
			System.IO.File.WriteAllText(PATH + FILE_NAME + ".json", jsonString);
		}
	}
}
