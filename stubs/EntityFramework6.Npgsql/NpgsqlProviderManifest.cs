// Stand-in for the EntityFramework6.Npgsql package: maps Entity Framework types to PostgreSQL store types.
using System.Collections.Generic;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Xml;

namespace Npgsql
{
    public class NpgsqlProviderManifest : DbXmlEnabledProviderManifest
    {
        private static readonly Dictionary<PrimitiveTypeKind, string> StoreTypeNames = new Dictionary<PrimitiveTypeKind, string>
        {
            { PrimitiveTypeKind.Int32, "int4" },
            { PrimitiveTypeKind.Boolean, "bool" },
            { PrimitiveTypeKind.String, "text" },
            { PrimitiveTypeKind.Binary, "bytea" },
            { PrimitiveTypeKind.DateTime, "timestamp" }
        };

        public NpgsqlProviderManifest()
            : base(XmlReader.Create(typeof(NpgsqlProviderManifest).Assembly.GetManifestResourceStream("NpgsqlProviderManifest.xml")))
        {
        }

        public override bool SupportsInExpression()
        {
            return true;
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // Gives null for every information type; the real provider returns its store schema
            // definition and mapping XML.
            return null;
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            return Usage(PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind));
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            string name;
            // Only five kinds map here and the rest throw; the real provider maps many more, such
            // as decimal and Guid.
            if (!StoreTypeNames.TryGetValue(kind, out name))
            {
                throw new System.NotSupportedException("No PostgreSQL store type for " + kind);
            }
            return Usage(StoreTypeNameToStorePrimitiveType[name]);
        }

        private static TypeUsage Usage(PrimitiveType type)
        {
            switch (type.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    return TypeUsage.CreateStringTypeUsage(type, true, false);
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(type, false);
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(type, null);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(type);
            }
        }
    }
}
