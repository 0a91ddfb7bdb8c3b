/*
 * Holds a key, display text, colour, an optional bitmap and an indentation level, none of which
 * can change after construction. ToString returns the text, so list controls show the label.
 */
using System.Drawing;
namespace PIMControls {
	public class TypedLabel {

		private string key, text;
		private Bitmap bitmap;
		private Color color;
		private byte indentation;

		public TypedLabel(string key, string text, Color color, Bitmap bitmap, byte indentation)
		{
			this.key = key;
			this.text = text;
			this.color = color;
			this.bitmap = bitmap;
			this.indentation = indentation;
		}
		/// <summary>
		/// The shorter constructors leave the bitmap null and the indentation at 0.
		/// </summary>
		public TypedLabel(string key, string text, Color color, Bitmap bitmap)
		{
			this.key = key;
			this.text = text;
			this.color = color;
			this.bitmap = bitmap; 
		}	
			
		public TypedLabel(string key, string text, Color color)
		{
			this.key = key;
			this.text = text;
			this.color = color;
		}

		public override string ToString() {
			return this.text;
		}

		public string Key {
			get {
				return this.key;
			}
		}

		public byte Indentation {
			get {
				return this.indentation;
			}
		}
		
		public string Text {
			get {
				return this.text;
			}
		}
		
		internal Bitmap Bitmap {
			get {
				return this.bitmap;
			}
		}
		
		internal Color Color {
			get {
				return this.color;
			}
		}
		
	}
}
