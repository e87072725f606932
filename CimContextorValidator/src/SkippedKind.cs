/*
 * Defines a fixed set of element and connector kinds, each with a value, a label, a tag and a
 * description, and maps a value string back to its kind. Instances exist only as the static fields
 * here because the constructor is private. FindForValue scans the skippedKinds array and falls
 * back to OTHER.
 */
namespace CimContextor.Validator
{
    public class SkippedKind : UmlKind
    {
        /// <summary>
        /// The value strings sit above the instances that use them because static fields are
        /// initialised in text order.
        /// </summary>
        public static string EA_STATE_MACHINE = "StateMachine";
        public static string EA_NOTE = "Note";
        public static string EA_TEXT = "Text";
        public static string EA_BOUNDARY = "Boundary";
        public static string EA_STATE = "State";
        public static string EA_STATE_NODE = "StateNode";
        public static string EA_PROCESS = "Process";
        public static string EA_NOTE_LINK = "NoteLink";
        /// <summary>
        /// For every kind except OTHER the tag equals the value; OTHER has the value "other" and
        /// the tag "Other".
        /// </summary>
        public static SkippedKind STATE_MACHINE = new SkippedKind(EA_STATE_MACHINE, "state machine", "StateMachine", "state machine element");
        public static SkippedKind NOTE = new SkippedKind(EA_NOTE, "note", "Note", "note element");
        public static SkippedKind TEXT = new SkippedKind(EA_TEXT, "text", "Text", "text element");
        public static SkippedKind BOUNDARY = new SkippedKind(EA_BOUNDARY, "boundary", "Boundary", "boundary element");
        public static SkippedKind STATE = new SkippedKind(EA_STATE, "state", "State", "state element");
        public static SkippedKind STATE_NODE = new SkippedKind(EA_STATE_NODE, "state node", "StateNode", "state node element");
        public static SkippedKind NOTE_LINK = new SkippedKind(EA_NOTE_LINK, "note link", "NoteLink", "note link connector");
        public static SkippedKind PROCESS = new SkippedKind(EA_PROCESS, "process", "Process", "process element");
        public static SkippedKind OTHER = new SkippedKind("other", "other", "Other", "other element or connector");

        /// <summary>
        /// Must stay below the kinds it lists; declared earlier, it would be filled while those
        /// fields were still null.
        /// </summary>
        public static SkippedKind[] skippedKinds = new SkippedKind[] {STATE_MACHINE, NOTE, TEXT, BOUNDARY, STATE, STATE_NODE, NOTE_LINK, PROCESS, OTHER};

        private string _value;
        private string _label;
        private string _tag;
        private string _desc;

        private SkippedKind(string value, string label, string tag, string desc)
        {
            this._value = value;
            this._label = label;
            this._tag = tag;
            this._desc = desc;
        }

        public string GetValue()
        {
            return this._value;
        }

        public string GetLabel()
        {
            return this._label;
        }

        public string GetTag()
        {
            return this._tag;
        }

        public string GetDesc()
        {
            return this._desc;
        }

        /// <summary>
        /// Compares case-sensitively, so "note" does not find NOTE. No match, a null value
        /// included, gives OTHER, while "other" itself is found inside the loop.
        /// </summary>
        public static SkippedKind FindForValue(string value)
        {
            foreach (SkippedKind k in SkippedKind.skippedKinds)
            {
                if (k.GetValue().Equals(value))
                {
                    return k;
                }
            }

            return SkippedKind.OTHER;
        }
    }
}
