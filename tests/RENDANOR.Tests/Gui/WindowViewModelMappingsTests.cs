using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using RENDANOR.LTT.Services.AuthService;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.ViewModels.Dialogs;
using RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.GenericList;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationOverview;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationScanner;
using Xunit;

namespace RENDANOR.Tests.Gui
{
    /// <summary>
    /// The view models the code passes to DialogService.ShowDialog/ShowModelessDialog (the message and
    /// ask boxes use GenericMessageDialogViewModel) must each find a window in WindowViewModelMappings.
    /// Its constructor names the view types, whose classes hold WPF controls Mono lacks, so the table is
    /// read from the constructor's IL in the built assembly (ldtoken view model, ldtoken view) instead.
    /// </summary>
    public class WindowViewModelMappingsTests
    {
        /// <summary>
        /// Every view model a dialog is opened with belongs in this list; one without an entry in
        /// the table fails the test.
        /// </summary>
        static readonly Type[] Opened =
        {
            typeof(GenericMessageDialogViewModel), typeof(ExernalLimitImportInfoViewModel), typeof(LimitImportInfoViewModel),
            typeof(LimitGeneratorInfoViewModel), typeof(TestExecMessageViewModel), typeof(ProjectWizardViewModel),
            typeof(TestParamConfigViewModel), typeof(TestStationConfigViewModel), typeof(LimitConfigViewModel),
            typeof(ErrorConfigViewModel), typeof(ConfigManagerViewModel), typeof(AboutViewModel), typeof(ModuleConfigViewModel),
            typeof(ErrorStatisticsViewModel), typeof(ErrorTriggerConfigViewModel), typeof(DataRecordingConfigViewModel),
            typeof(TestStationSelectViewModel), typeof(ActionLogViewModel), typeof(HistoryDataViewModel),
            typeof(ErrorLiveDisplayViewModel), typeof(TestStationOverViewModel), typeof(DataTransferViewModel),
            typeof(UserManagementViewModel), typeof(FinishTestDialogViewModel), typeof(TestStationScanViewModel),
            typeof(ProjectIdsConfigViewModel), typeof(DutConfigViewModel), typeof(CableIdsConfigViewModel),
            typeof(TempChamberIdsConfigViewModel), typeof(DeleteTestDataViewModel), typeof(EditGlobalErrorConfigViewModel),
            typeof(LimitGeneratorViewModel), typeof(DutTypeParameterViewModel), typeof(AskRoleNameViewModel),
            typeof(WindowsLoginViewModel), typeof(SelectAdminViewModel),
        };

        [Fact]
        public void EveryOpenedDialogMapsToAWindowCompiledFromItsXaml()
        {
            // Read as metadata from the file, so no view type is loaded.
            using (var pe = new PEReader(File.OpenRead(typeof(WindowViewModelMappings).Assembly.Location)))
            {
                var md = pe.GetMetadataReader();
                TypeDefinition Def(EntityHandle h) => md.GetTypeDefinition((TypeDefinitionHandle)h);
                string Name(TypeDefinition t) => md.GetString(t.Namespace) + "." + md.GetString(t.Name);
                // Single: a second constructor of WindowViewModelMappings makes this throw.
                var ctor = md.MethodDefinitions.Select(md.GetMethodDefinition).Single(m => md.GetString(m.Name) == ".ctor"
                    && Name(Def(m.GetDeclaringType())) == typeof(WindowViewModelMappings).FullName);
                var il = pe.GetMethodBody(ctor.RelativeVirtualAddress).GetILBytes();
                var types = new List<TypeDefinition>();
                // ldtoken is the opcode 0xD0 followed by a four-byte token, so the call opcode
                // 0x28 sits five bytes on; the bound keeps i + 5 inside the body. Def casts each
                // token to a type definition, so a type defined in another assembly throws.
                for (int i = 0; i + 5 < il.Length; i++)
                    if (il[i] == 0xD0 && il[i + 5] == 0x28) // ldtoken T; call Type.GetTypeFromHandle
                        types.Add(Def(MetadataTokens.EntityHandle(BitConverter.ToInt32(il, i + 1))));
                var map = new Dictionary<string, TypeDefinition>();
                // The tokens come in pairs, view model then view. An odd count throws, and a view
                // model mapped twice makes Add throw.
                for (int i = 0; i < types.Count; i += 2)
                    map.Add(Name(types[i]), types[i + 1]);

                Assert.All(Opened, t => Assert.True(map.ContainsKey(t.FullName), t.FullName + " has no window"));
                foreach (var view in map.Values)
                {
                    // Made by Activator.CreateInstance and cast to Window; InitializeComponent comes from its XAML.
                    var methods = view.GetMethods().Select(md.GetMethodDefinition).ToList();
                    Assert.Contains(methods, m => md.GetString(m.Name) == "InitializeComponent");
                    Assert.Contains(methods, m => md.GetString(m.Name) == ".ctor" && m.GetParameters().Count == 0 && (m.Attributes & MethodAttributes.Public) != 0);
                    // Walks the base types defined in this assembly up to the first one from
                    // another assembly, which must be Window.
                    var b = view.BaseType;
                    while (b.Kind == HandleKind.TypeDefinition)
                        b = Def(b).BaseType;
                    var r = md.GetTypeReference((TypeReferenceHandle)b);
                    Assert.Equal("System.Windows.Window", md.GetString(r.Namespace) + "." + md.GetString(r.Name));
                }
            }
        }
    }
}
