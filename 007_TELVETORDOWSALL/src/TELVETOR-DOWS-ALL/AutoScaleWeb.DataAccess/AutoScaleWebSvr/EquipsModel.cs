/*
 * Describes one piece of equipment: company, code, name, machine type, the machine it is tied to
 * and that machine's IP, plus flags for online manual weighing and validity. Every member is a
 * plain get/set over a private field with no checks, so values pass through exactly as assigned.
 */
namespace AutoScaleWeb.Model
{
    public class EquipsModel
    {
        private int _id;
        private string _corp;
        private string _equipcode;
        private string _equipname;
        private int _machinetype;
        private bool _isOnLinemanualScale;
        private int _machineid;
        private string _machineip;
        /// <summary>
        /// Nullable, so IsValid has three states: true, false, and null for not known. Callers must
        /// handle null separately, since `if (IsValid)` does not compile on bool?.
        /// </summary>
        private bool? _isvalid;

        /// <summary>
        /// The property is named `id` in lower case, so code that looks it up by exact name must
        /// match that spelling.
        /// </summary>
        public int id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string Corp
        {
            get
            {
                return _corp;
            }
            set
            {
                _corp = value;
            }
        }

        public string EquipCode
        {
            get
            {
                return _equipcode;
            }
            set
            {
                _equipcode = value;
            }
        }

        public string EquipName
        {
            get
            {
                return _equipname;
            }
            set
            {
                _equipname = value;
            }
        }

        public int MachineType
        {
            get
            {
                return _machinetype;
            }

            set
            {
                _machinetype = value;
            }
        }
        public bool IsOnLineManualScale
        {
            get
            {
                return _isOnLinemanualScale;
            }

            set
            {
                _isOnLinemanualScale = value;
            }
        }

        public int MachineID
        {
            get
            {
                return _machineid;
            }
            set
            {
                _machineid = value;
            }
        }

        /// <summary>
        /// Stored as a plain string with no format check.
        /// </summary>
        public string MachineIP
        {
            get
            {
                return _machineip;
            }

            set
            {
                _machineip = value;
            }
        }

        public bool? IsValid
        {
            get
            {
                return _isvalid;
            }
            set
            {
                _isvalid = value;
            }
        }       
    }
}
