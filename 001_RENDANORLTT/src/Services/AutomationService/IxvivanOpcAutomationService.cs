using System;
using System.Collections.Generic;
using System.IO;
using RENDANOR.IXVIVAN.GenX_Inverter.OPC;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Services.DialogService;

namespace RENDANOR.LTT.Services.AutomationService
{
    /// <summary>
    /// This service is used to connect to the OPC server and to subscribe to the OPC tags
    /// </summary>
    public class IxvivanOpcAutomationService : IAutomationService
    {
        private OpcConfig _config;
        private IOpcClient _opcClient;
        private IxvivanOpcTags _opcTags;
        private Dictionary<string, Action<string, object>> nodeChangedActions;
        ICommandRegistry cmdService;

        /// <summary>
        /// Is true until the test run actually has been started
        /// </summary>
        private bool ready;
        public bool Ready
        {
            get => ready;
            set
            {
                // Writing true reports the stopped state to the server, while false writes null.
                // Nothing is written until Start has created the client.
                ready = value;
                // In this case set OPC_CurrentState to Stop
                if (_opcClient != null)
                    _opcClient.Write(_config.ContainerName, _opcTags.OPC_CurrentState, ready ? _opcTags.Enum_State_Stopped : null);
            }
        }

        public IxvivanOpcAutomationService()
        {
            var opcTmp = new IxvivanOpcTags();
            _opcTags = opcTmp.PopulateOpcTagsArray();

            // When no config file is named or the file is missing, _config and cmdService stay
            // null, and Start then fails on _config.OpcServerUrl and shows the error message.
            if (!String.IsNullOrEmpty(GlobalConfig.MainConfig.OpcSettings.OpcConfigFile))
            {
                var pathCfg = Path.Combine(GlobalConfig.ConfigPath, GlobalConfig.MainConfig.OpcSettings.OpcConfigFile);
                if (File.Exists(pathCfg))
                {
                    cmdService = ServiceLocator.Resolve<ICommandRegistry>();
                    // The command registry is resolved only together with a readable config, so
                    // every action handler depends on this branch having run.
                    _config = OpcConfig.ReadConfig(pathCfg);
                    Bootstrap.AppLog.Info("initialized successfully");
                }
            }

        }

        /// <summary>
        /// Start listening for commands from the OPC client
        /// </summary>
        public void Start()
        {
            // A second call while connected does nothing. After a failed connect the client stays
            // set, so later calls also return here; a retry needs Stop first or a restart of the
            // application.
            if (_opcClient != null) return;
            try
            {
                _opcClient = new TraegerOpcClient(LttApp.AppTitle);
                _opcClient.Connect(_config.OpcServerUrl);
                // The table must exist before NodeChanged is hooked, because the handler looks up
                // every change in it.
                BuildNodeChangedActionTable();
                _opcClient.NodeChanged += OpcClient_NodeChanged;

                // Without a container name the client connects but subscribes to nothing, so no
                // commands ever arrive.
                if (!String.IsNullOrEmpty(_config.ContainerName))
                    _opcClient.Subscribe(_config.ContainerName, _opcTags.TagList);

                Bootstrap.AppLog.Info("started");
            }
            catch (Exception ex)
            {
                Bootstrap.AppLog.Error("could not connect to OPC server: " + ex.Message);
                var uiService = ServiceLocator.Resolve<IDialogService>();
                uiService.ShowErrorMessage($"You have the option 'EnableOpcAutomation' enabled in ltt_main_config.xml\n" +
                                $"but the OPC server '{_config?.OpcServerUrl}' cannot be reached.\n" +
                                "\n" +
                                $"Make sure that the OPC server is running before you start the LTT GUI.\n" +
                                $"Restart LTT GUI to try again.");
            }
        }

        /// <summary>
        /// Stop listening for commands from the OPC client
        /// </summary>
        public void Stop()
        {
            if (_opcClient != null)
            {
                _opcClient.Disconnect();
                // Clearing the client lets Start connect again, and it stops later Ready changes
                // from writing to a disconnected client.
                _opcClient = null;
                Bootstrap.AppLog.Info("stopped");
            }
        }

        /// <summary>
        /// Called when a node has changed in the OPC client
        /// </summary>
        private void OpcClient_NodeChanged(object sender, NodeChangedEventArg e)
        {
            // Labels with no entry in the table are ignored. The table is built in Start before
            // the handler is attached, so it is never null when a change arrives.
            if (nodeChangedActions.TryGetValue(e.Node.Label, out Action<string, object> action))
                action(e.Node.ParentNodeName, e.Node.Value.Value);
        }
        /// <summary>
        /// Add all all table entries here.
        /// Key: Variable name to be subscribed
        /// Value: Action to be taken when the variable changes
        /// </summary>
        private void BuildNodeChangedActionTable()
        {
            // The keys are the tag names from _opcTags. Duplicate tag names would make this
            // initializer throw an ArgumentException when Start runs.
            nodeChangedActions = new Dictionary<string, Action<string, object>>
            {
                { _opcTags.OPC_IsMaster,         (parent, value) => DummyAction(parent, value) },
                { _opcTags.OPC_Profile,          (parent, value) => DummyAction(parent, value) },
                { _opcTags.OPC_ProfileIndex,     (parent, value) => DummyAction(parent, value) },
                { _opcTags.OPC_ClimaTargetTemp,  (parent, value) => DummyAction(parent, value) },
                { _opcTags.OPC_ClimaTargetHum,   (parent, value) => DummyAction(parent, value) },
                { _opcTags.OPC_ClimaActualTemp,  (parent, value) => DummyAction(parent, value) },
                { _opcTags.OPC_ClimaActualHum,   (parent, value) => DummyAction(parent, value) },
                { _opcTags.OPC_MediumTargetTemp, (parent, value) => DummyAction(parent, value) },
                { _opcTags.OPC_MediumTargetFlow, (parent, value) => DummyAction(parent, value) },
                { _opcTags.OPC_MediumActualTemp, (parent, value) => DummyAction(parent, value) },
                { _opcTags.OPC_MediumActualFlow, (parent, value) => DummyAction(parent, value) },
                { _opcTags.OPC_TargetRuntime,    (parent, value) => DummyAction(parent, value) },
                { _opcTags.OPC_ElapsedRuntime,   (parent, value) => DummyAction(parent, value) },
                { _opcTags.OPC_TargetOpMode,     (parent, value) => DummyAction(parent, value) },
                { _opcTags.OPC_CurrentOpMode,    (parent, value) => DummyAction(parent, value) },
                { _opcTags.OPC_TargetState,      (parent, value) => TargetStateChangedAction(parent, value) },
                { _opcTags.OPC_CurrentState,     (parent, value) => CurrentStateChangedAction(parent, value) },
                { _opcTags.OPC_Shutdown,         (parent, value) => ShutdownStateChangedAction(parent, value) },
            };
        }

        /// <summary>
        /// Dummy Action. Does nothing.
        /// </summary>
        private void DummyAction(string container, object value)
        {
        }

        /// <summary>
        /// Called when the TargetState is changed.
        /// </summary>
        private void TargetStateChangedAction(string container, object value)
        {
            Bootstrap.AppLog.Debug($"'{container}.{_opcTags.OPC_TargetState}' changed to {value}");

            // Notifications from any container other than the configured one are logged but never
            // act on the test runs.
            if (container != _config.ContainerName)
                return;

            // Only the exact running value starts all runs; any other value, including null or an
            // unknown state, stops them. A value that is not a string throws an
            // InvalidCastException here.
            if ((string)value == _opcTags.Enum_State_Running)
            {
                Bootstrap.AppLog.Info("execute start command");
                cmdService["CMD_START_ALL"].Command.Execute(null);
            }
            else
            {
                Bootstrap.AppLog.Info("execute stop command");
                cmdService["CMD_STOP_ALL"].Command.Execute(null);
            }
        }

        /// <summary>
        /// Called when the CurrentState is changed.
        /// </summary>
        private void CurrentStateChangedAction(string container, object value)
        {
            Bootstrap.AppLog.Debug($"'{container}.{_opcTags.OPC_CurrentState}' changed to {value}");
        }

        /// <summary>
        /// When gets true close LTT
        /// </summary>
        private void ShutdownStateChangedAction(string container, object value)
        {
            Bootstrap.AppLog.Debug($"'{container}.{_opcTags.OPC_Shutdown}' changed to {value}");
            // The unboxing cast throws if the value is null or not a bool, so only a real true
            // closes the application.
            if ((bool)value)
            {
                Bootstrap.AppLog.Info("execute exit command");
                cmdService["CMD_EXIT"].Command.Execute(null);
            }
        }
    }
}
