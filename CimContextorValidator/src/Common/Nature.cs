/*
 * Named nature constants, CIM and IEC61850, each printing as its name, with two arrays that list
 * both.
 */
namespace CimContextor.Validator.Common
{
    public class Nature
    {
        private string _name;

        public Nature(string name)
        {
            _name = name;
        }

        public static Nature CIM = new Nature("CIM");
        public static Nature IEC61850 = new Nature("IEC61850");
        /// <summary>
        /// These arrays must stay below CIM and IEC61850: static initializers run in textual order,
        /// so placing them earlier would fill them with nulls.
        /// </summary>
        public static Nature[] values = new Nature[] { CIM, IEC61850 };
        public static Nature[] natures = new Nature[] { CIM, IEC61850 };

        public override string ToString()
        {
            return _name;
        }
    }
}
