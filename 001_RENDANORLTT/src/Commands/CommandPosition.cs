/*
 * Fixed integer sort keys for menu placement; items with lower values sort earlier.
 */
using System;

namespace RENDANOR.LTT.Commands
{
    public abstract class CommandPosition
    {
        public const int TOP = int.MinValue;
        public const int DEFAULT = Int32.MaxValue / 2;
        public const int BOTTOM = Int32.MaxValue;
    }
}
