using System;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.MesDat;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public partial class ErrorStatisticsViewModel
    {
        /// <summary>
        /// Reads the measurement database this station records to, LttMeas_Machine_Project on the
        /// configuration database server, as ReadInCSV reads a folder. A missing database fails
        /// with "Database does not exist.".
        /// </summary>
        void ReadInDB()
        {
            DialogService.SetBusyState();

            var db = GlobalConfig.MainConfig.DbSettings;
            model?.Dispose();
            model = new MesDatDbModel(db.ConfigDbServer, db.ConfigDbUser, db.ConfigDbPass);
            model.Initialize($"LttMeas_{Environment.MachineName}_{GlobalConfig.MainConfig.LttSettings.ProjectName}", ModelDirection.Reader);

            TestOrders = model.TestContainerList;

            OnPropertyChanged("TestOrders");
        }
    }
}
