using System.Collections.Generic;

namespace RENDANOR.IXVIVAN.GenX_Inverter.OPC
{
    /// <summary>
    /// Names of the tags in a station's container on the GenX inverter bench's OPC server, and the
    /// values of its state tags (OPC_TargetState, OPC_CurrentState).
    /// </summary>
    public class IxvivanOpcTags
    {
        public string OPC_IsMaster { get; } = "IsMaster";
        public string OPC_Profile { get; } = "Profile";
        public string OPC_ProfileIndex { get; } = "ProfileIndex";
        public string OPC_ClimaTargetTemp { get; } = "ClimaTargetTemp";
        public string OPC_ClimaTargetHum { get; } = "ClimaTargetHum";
        public string OPC_ClimaActualTemp { get; } = "ClimaActualTemp";
        public string OPC_ClimaActualHum { get; } = "ClimaActualHum";
        public string OPC_MediumTargetTemp { get; } = "MediumTargetTemp";
        public string OPC_MediumTargetFlow { get; } = "MediumTargetFlow";
        public string OPC_MediumActualTemp { get; } = "MediumActualTemp";
        public string OPC_MediumActualFlow { get; } = "MediumActualFlow";
        public string OPC_TargetRuntime { get; } = "TargetRuntime";
        public string OPC_ElapsedRuntime { get; } = "ElapsedRuntime";
        public string OPC_TargetOpMode { get; } = "TargetOpMode";
        public string OPC_CurrentOpMode { get; } = "CurrentOpMode";
        public string OPC_TargetState { get; } = "TargetState";
        public string OPC_CurrentState { get; } = "CurrentState";
        public string OPC_Shutdown { get; } = "Shutdown";

        public string Enum_State_Stopped { get; } = "Stopped";
        public string Enum_State_Running { get; } = "Running";

        /// <summary>
        /// All tag names, filled by PopulateOpcTagsArray.
        /// </summary>
        public List<string> TagList { get; private set; } = new List<string>();

        /// <summary>
        /// Fills TagList with every tag name and returns these tags.
        /// </summary>
        public IxvivanOpcTags PopulateOpcTagsArray()
        {
            TagList = new List<string>
            {
                OPC_IsMaster, OPC_Profile, OPC_ProfileIndex,
                OPC_ClimaTargetTemp, OPC_ClimaTargetHum, OPC_ClimaActualTemp, OPC_ClimaActualHum,
                OPC_MediumTargetTemp, OPC_MediumTargetFlow, OPC_MediumActualTemp, OPC_MediumActualFlow,
                OPC_TargetRuntime, OPC_ElapsedRuntime, OPC_TargetOpMode, OPC_CurrentOpMode,
                OPC_TargetState, OPC_CurrentState, OPC_Shutdown
            };
            return this;
        }
    }
}
