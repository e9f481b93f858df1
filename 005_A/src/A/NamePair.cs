/*
 * Holds two NamedId values, each starting as a new empty NamedId, so neither property is null
 * unless a caller assigns null.
 */
namespace A {
	public class NamePair {
        private NamedId first;
        private NamedId second;

		public NamePair () {
            first = new NamedId ();
            second = new NamedId ();
        }
        
        public NamedId First {
			get {
				return first;
            }
			set {
				first = value;
            }
        }
        
        public NamedId Second {
			get {
				return second;
            }
			set {
				second = value;
            }
        }
    }
}
