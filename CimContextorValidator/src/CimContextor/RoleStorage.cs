/*
 * Tracks role names for one target and reports duplicates: AddRole returns false only when a
 * non-empty name is already stored, and otherwise stores it and returns true.
 */
using EA;

namespace CimContextor
{
    class RoleStorage
    {
        System.Collections.ArrayList RoleName = new System.Collections.ArrayList();
        private string TargetName;

        public RoleStorage(string NewTargeName)
        {
            TargetName = NewTargeName;
        }

        public bool AddRole(string FullName)
        {
            // Empty names are accepted without being stored, so they never count as duplicates.
            if (!FullName.Equals(""))
            {
                if (RoleName.Contains(FullName))
                {
                    return false;
                }
                else
                {
                    RoleName.Add(FullName);
                    return true;
                }

            }
            else
            {
                return true;
            }

        }

        public string GetTargetName()
        {
            return TargetName;
        }

    }
}
