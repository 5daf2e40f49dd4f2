/*
 * Colors the Image on its GameObject, or the Text if there is no Image, with the palette color
 * named by nameFromPalette. Start caches MaterialsManager and finds the target. The first Update
 * while enabled registers this component with the manager, and OnDisable unregisters it, so
 * enabling it again registers it again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ElriNex.Palettes {
	public class PaletteDepend : MonoBehaviour, System.IEquatable<PaletteDepend>{

		[SerializeField]private string nameFromPalette;

		private Type type;
		private Image image;
		private Text text;

		private MaterialsManager manager;

		private int id;

		private bool wasEnabled;
		
		public string NameFromPalette{
			get{ 
				return nameFromPalette;
			}
			set{
				// Setting the name recolors at once through the manager.
				nameFromPalette = value;
				ApplyColorByName();
			}			
		}

		void Start () {
			this.manager = MaterialsManager.Instance;
			this.Init();
		}
		
		private void Init() {
			// Equality compares only this random id, not the name or the GameObject. With neither
			// an Image nor a Text, the component disables itself.
			this.id = UnityEngine.Random.Range(0, int.MaxValue);
			if(gameObject.GetComponent<Image>() != null) {
				this.type = Type.Image;
				this.image = gameObject.GetComponent<Image>();
				ScreenDebug.Instance.Print("PaletteDepend.cs: Init " + this.nameFromPalette);
			} else if(gameObject.GetComponent<Text>() != null) {
				this.type = Type.Text;
				this.text = gameObject.GetComponent<Text>();
			} else {
				this.enabled = false;
			}
		}
		
		public void ApplyColor(Color color) {
			// Runs Init lazily, so a color applied before Start still finds its target.
			if(this.image == null && this.text == null) {
				this.Init();
			}
			if(this.type == Type.Image && this.image != null) {
				image.color = color;
			} else if(this.type == Type.Text) {
				text.color = color;
			} 
		}
		
		public void ApplyColorByName() {
			if(manager == null) {
				manager = MaterialsManager.Instance;
			}
			ApplyColor(manager.GetColorByName(this.nameFromPalette));
		}
		
		public void ApplyFromPalette(PaletteData palette) {
			ApplyColor(palette.GetColor(nameFromPalette));
		}

		public bool Equals(PaletteDepend other) {
			if(other == null) {
				return false;
			} 
			return this.id == other.id;
		}

		void Update () {
			if(this.enabled && !this.wasEnabled) {
				this.manager.AddPaletteDepend(this);
				this.wasEnabled = true;
			}
		}

		void OnDisable () {
			if(this.manager != null) {
				this.manager.RemovePaletteDepend(this);
			}
			this.wasEnabled = false;
		}
		
		
	}
}
