/*
 * Pairs a Guid with a display name. A new instance starts with Guid.Empty and an empty string, and
 * both properties can be set freely.
 */
using System;

namespace A {
    public class NamedId {
        private Guid id;
        private string name;

		public NamedId () {
            name = string.Empty;
            id = Guid.Empty;
        }

        public Guid Id {
			get {
				return id;
            }
			set {
				id = value;
            }
        }
        
        public string Name {
			get {
				return name;
            }
			set {
				name = value;
            }
        }

		/// <summary>
		/// The name, as a combo box shows it.
		/// </summary>
		public override string ToString () {
			return name;
		}
    }
}
