/*
 * Holds an operation mode with its TCC mappings and its parameters. Setting CurrentTestGroup
 * selects which parameters OperationModeParametersForGroup returns.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RENDANOR.LTT.Model.EF
{
    public class OperationMode
    {
        public OperationMode()
        {
            OperationModeMappings = new ObservableCollection<OperationModeMapping>();
            OperationModeParameters = new ObservableCollection<OperationModeParameter>();
        }

        public int OperationModeId { get; set; }

        public string Name { get; set; }

        public virtual ObservableCollection<OperationModeMapping> OperationModeMappings { get; set; }

        public virtual ObservableCollection<OperationModeParameter> OperationModeParameters { get; set; }

        /// <summary>
        /// Not used in the parameter lookup below when null. In that case all parameters are
        /// returned.
        /// </summary>
        public TestGroup CurrentTestGroup { get; set; }

        /// <summary>
        /// Returns a new list on each read, so adding to or removing from the result leaves
        /// OperationModeParameters unchanged.
        /// </summary>
        public IList<OperationModeParameter> OperationModeParametersForGroup
        {
            get
            {
                if (CurrentTestGroup == null)
                {
                    return OperationModeParameters.ToList();
                }
                else
                {
                    // Parameters with a null TestGroupId apply to every group and are listed
                    // with the group's own.
                    return OperationModeParameters.Where(x => x.TestGroupId == null || x.TestGroupId == CurrentTestGroup.TestGroupId).ToList();
                }
            }
        }
    }
}
