/*
 * Backs an export options dialog by reading and writing a shared HistoryConversionInfo directly,
 * so choices made here are seen by any other holder of the same object. The constructor takes the
 * info's current date range as both the allowed bounds and the initial selection. It also turns
 * the error overview on by default.
 */
using RENDANOR.LTT.HistoryConverter.Converter;
using RENDANOR.LTT.HistoryConverter.Views;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RENDANOR.LTT.HistoryConverter.ViewModels
{
   public class ExcelPreViewModel : ViewModelBase
   {
      public HistoryConversionInfo info;

      public DateTime MaxDate { get; set; }
      public DateTime MinDate { get; set; }
      public DateTime StartDate
      {
         get
         {
            return _startDate;
         }
         set
         {
            _startDate = value;
            // Writes through to the conversion info, then raises Rows so the displayed row count
            // is read again from the info after the range changes.
            info.FromDate = value;
            OnPropertyChanged("EndDate");
            OnPropertyChanged("Rows");
         }
      }
      public DateTime EndDate
      {
         get
         {
            return _endDate;
         }
         set
         {
            _endDate = value;
            info.ToDate = value;
            OnPropertyChanged("EndDate");
            OnPropertyChanged("Rows");
         }
      }
      public string Rows
      {
         get
         {
            // Read from the info on every access, so it reflects the current FromDate and ToDate
            // only when Rows is raised.
            return info.TotalNumberOfRows.ToString();
         }
      }
      public bool GenerateOverView
      {
         get
         {
            return info.GenErrorOverView;
         }
         set
         {
            info.GenErrorOverView = value;
         }
      }
      public bool TimeInSeconds
      {
         get
         {
            return info.TimeInSeconds;
         }
         set
         {
            info.TimeInSeconds = value;
         }
      }
      private DateTime _startDate { get; set; }
      private DateTime _endDate { get; set; }

      /// <summary>
      /// First character of the culture's decimal separator, e.g. ',' under a culture that writes
      /// 1,5.
      /// </summary>
      public char DecDelimiter {get;set;} = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];

      public List<char> Seperators {get;set;} = new List<char>() { '.' , ','};
    

      public ExcelPreViewModel(
         HistoryConversionInfo conInfo)
      {
         // info must be assigned first, because the date setters below dereference it.
         info = conInfo;

         info.GenErrorOverView = true;
         MinDate = info.FromDate;
         MaxDate = info.ToDate;
         StartDate = MinDate;
         EndDate = MaxDate;
      }
   }
}
