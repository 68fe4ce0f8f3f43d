// Stand-in for the MySQL EF6 provider (MySql.Data.EntityFramework): the provider manifest that maps
// EDM types to MySQL store types and back.
using System;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Xml;

namespace MySql.Data.MySqlClient
{
    public class MySqlProviderManifest : DbXmlEnabledProviderManifest
    {
        public MySqlProviderManifest()
            : base(XmlReader.Create(typeof(MySqlProviderManifest).Assembly.GetManifestResourceStream("MySql.Data.EntityFramework.ProviderManifest.xml")))
        {
        }

        /// <summary>
        /// Throws for every information type, unlike the real manifest, which returns its store
        /// schema definition and mapping.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new NotSupportedException(informationType);
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var kind = ((PrimitiveType)storeType.EdmType).PrimitiveTypeKind;
            var edm = PrimitiveType.GetEdmPrimitiveType(kind);
            Facet f;
            switch (kind)
            {
                case PrimitiveTypeKind.String:
                    if (storeType.EdmType.Name == "varchar" && storeType.Facets.TryGetValue("MaxLength", false, out f) && f.Value is int)
                        return TypeUsage.CreateStringTypeUsage(edm, true, false, (int)f.Value);
                    return TypeUsage.CreateStringTypeUsage(edm, true, false);
                case PrimitiveTypeKind.Decimal:
                    byte p = 18, s = 2;
                    if (storeType.Facets.TryGetValue("Precision", false, out f) && f.Value is byte) p = (byte)f.Value;
                    if (storeType.Facets.TryGetValue("Scale", false, out f) && f.Value is byte) s = (byte)f.Value;
                    return TypeUsage.CreateDecimalTypeUsage(edm, p, s);
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(edm, null);
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(edm, false);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            var types = StoreTypeNameToStorePrimitiveType;
            Facet f;
            switch (kind)
            {
                case PrimitiveTypeKind.Boolean: return TypeUsage.CreateDefaultTypeUsage(types["bool"]);
                case PrimitiveTypeKind.SByte: return TypeUsage.CreateDefaultTypeUsage(types["tinyint"]);
                case PrimitiveTypeKind.Byte: return TypeUsage.CreateDefaultTypeUsage(types["utinyint"]);
                case PrimitiveTypeKind.Int16: return TypeUsage.CreateDefaultTypeUsage(types["smallint"]);
                case PrimitiveTypeKind.Int32: return TypeUsage.CreateDefaultTypeUsage(types["int"]);
                case PrimitiveTypeKind.Int64: return TypeUsage.CreateDefaultTypeUsage(types["bigint"]);
                case PrimitiveTypeKind.Single: return TypeUsage.CreateDefaultTypeUsage(types["float"]);
                case PrimitiveTypeKind.Double: return TypeUsage.CreateDefaultTypeUsage(types["double"]);
                case PrimitiveTypeKind.Decimal:
                    byte p = 18, s = 2;
                    if (edmType.Facets.TryGetValue("Precision", false, out f) && f.Value is byte) p = (byte)f.Value;
                    if (edmType.Facets.TryGetValue("Scale", false, out f) && f.Value is byte) s = (byte)f.Value;
                    return TypeUsage.CreateDecimalTypeUsage(types["decimal"], p, s);
                case PrimitiveTypeKind.DateTime: return TypeUsage.CreateDateTimeTypeUsage(types["datetime"], null);
                case PrimitiveTypeKind.Binary: return TypeUsage.CreateBinaryTypeUsage(types["longblob"], false);
                case PrimitiveTypeKind.String:
                    if (edmType.Facets.TryGetValue("MaxLength", false, out f) && f.Value is int && (int)f.Value <= 65535)
                        return TypeUsage.CreateStringTypeUsage(types["varchar"], true, false, (int)f.Value);
                    return TypeUsage.CreateStringTypeUsage(types["longtext"], true, false);
                default:
                    // Guid and Time throw here, unlike the real manifest, which maps both to MySQL
                    // store types.
                    throw new NotSupportedException("No MySQL store type for " + kind);
            }
        }
    }
}
