/*
 * A limit for a signal and dut type: an error number, two optional numbers, a string value, unit,
 * type and external flag, linked to its GlobalError and Signal2DutType.
 */
namespace RENDANOR.LTT.Model.EF
{
    using System;

    public class Limit
    {
        public int LimitId { get; set; }

        public int DutTypeId { get; set; }
        public int SignalId { get; set; }
        public string Name { get; set; }

        public int ErrorNumber { get; set; }

        public double? NumVal1 { get; set; }

        public double? NumVal2 { get; set; }

        public string StringVal { get; set; }

        public string Unit { get; set; }

        public string Type { get; set; }

        public bool External { get; set; }

        public virtual GlobalError GlobalError { get; set; }

        public virtual Signal2DutType Signal2DutType { get; set;}

        public Limit()
        {

        }

        /// <summary>
        /// Every scalar, LimitId included, is copied, while GlobalError and Signal2DutType are the
        /// same object references as in the source, so changes made through them show in both.
        /// </summary>
        public Limit(Limit limit)
        {
            DutTypeId = limit.DutTypeId;
            ErrorNumber = limit.ErrorNumber;
            External = limit.External;
            GlobalError = limit.GlobalError;
            LimitId = limit.LimitId;
            Name = limit.Name;
            NumVal1 = limit.NumVal1;
            NumVal2 = limit.NumVal2;
            Signal2DutType = limit.Signal2DutType;
            SignalId = limit.SignalId;
            StringVal = limit.StringVal;
            Type = limit.Type;
            Unit = limit.Unit;
        }
    }
}
