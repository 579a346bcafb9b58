// Part of a stand-in EF6 provider for PostgreSQL (standing in for SQL Server's), written for this
// project's queries.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Text;
using System.Xml;
using NpgsqlTypes;

namespace AlriLio.EF6Npgsql
{
    /// <summary>
    /// The store types (ProviderManifest.xml) and how the model's EDM types map to them: text for
    /// strings without a length, varchar(n) with one, numeric(p,s) for decimals (18,4 unless the
    /// model says otherwise), timestamp without time zone for DateTime.
    /// </summary>
    internal sealed class NpgsqlProviderManifest : DbXmlEnabledProviderManifest
    {
        public static readonly NpgsqlProviderManifest Instance = new NpgsqlProviderManifest();

        /// <summary>The PostgreSQL type name and Npgsql parameter type for each EDM type the model uses.</summary>
        static readonly Dictionary<PrimitiveTypeKind, KeyValuePair<string, NpgsqlDbType>> Types =
            new Dictionary<PrimitiveTypeKind, KeyValuePair<string, NpgsqlDbType>>
            {
                { PrimitiveTypeKind.Boolean, Pair("bool", NpgsqlDbType.Boolean) },
                { PrimitiveTypeKind.Int16, Pair("int2", NpgsqlDbType.Smallint) },
                { PrimitiveTypeKind.Int32, Pair("int4", NpgsqlDbType.Integer) },
                { PrimitiveTypeKind.Int64, Pair("int8", NpgsqlDbType.Bigint) },
                { PrimitiveTypeKind.Single, Pair("float4", NpgsqlDbType.Real) },
                { PrimitiveTypeKind.Double, Pair("float8", NpgsqlDbType.Double) },
                { PrimitiveTypeKind.Decimal, Pair("numeric", NpgsqlDbType.Numeric) },
                { PrimitiveTypeKind.String, Pair("text", NpgsqlDbType.Text) },
                { PrimitiveTypeKind.DateTime, Pair("timestamp", NpgsqlDbType.Timestamp) },
                { PrimitiveTypeKind.Binary, Pair("bytea", NpgsqlDbType.Bytea) },
                { PrimitiveTypeKind.Guid, Pair("uuid", NpgsqlDbType.Uuid) },
            };

        NpgsqlProviderManifest()
            : base(XmlReader.Create(typeof(NpgsqlProviderManifest).Assembly.GetManifestResourceStream(
                "AlriLio.EF6Npgsql.ProviderManifest.xml")))
        {
        }

        /// <summary>The PostgreSQL type name of an EDM or store primitive type, as written in CAST.</summary>
        public static string StoreTypeName(TypeUsage type) => Lookup(type).Key;

        /// <summary>The Npgsql parameter type for a value of an EDM or store primitive type.</summary>
        public static NpgsqlDbType ParameterType(TypeUsage type) => Lookup(type).Value;

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = Kind(edmType);
            switch (kind)
            {
                case PrimitiveTypeKind.Decimal:
                    return TypeUsage.CreateDecimalTypeUsage(StoreType("numeric"),
                        Facet(edmType, "Precision") as byte? ?? 18, Facet(edmType, "Scale") as byte? ?? 4);
                case PrimitiveTypeKind.String:
                    return Facet(edmType, "MaxLength") is int maxLength
                        ? TypeUsage.CreateStringTypeUsage(StoreType("varchar"), true, false, maxLength)
                        : TypeUsage.CreateStringTypeUsage(StoreType("text"), true, false);
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(StoreType("bytea"), false);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(StoreType(Lookup(edmType).Key));
            }
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var edmType = PrimitiveType.GetEdmPrimitiveType(Kind(storeType));
            switch (edmType.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Decimal:
                    return TypeUsage.CreateDecimalTypeUsage(edmType,
                        (byte)Facet(storeType, "Precision"), (byte)Facet(storeType, "Scale"));
                case PrimitiveTypeKind.String:
                    return storeType.EdmType.Name == "varchar"
                        ? TypeUsage.CreateStringTypeUsage(edmType, true, false, (int)Facet(storeType, "MaxLength"))
                        : TypeUsage.CreateStringTypeUsage(edmType, true, false);
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(edmType, false);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edmType);
            }
        }

        /// <summary>The schema information EF's designer asks for; code-first never needs it.</summary>
        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new ProviderIncompatibleException(
                "The PostgreSQL stand-in provider has no " + informationType + ".");
        }

        /// <summary>
        /// With this, EF writes string.Contains/StartsWith/EndsWith of a constant as LIKE, the
        /// pattern escaped by EscapeLikeArgument.
        /// </summary>
        public override bool SupportsEscapingLikeArgument(out char escapeCharacter)
        {
            escapeCharacter = '\\';
            return true;
        }

        public override string EscapeLikeArgument(string argument)
        {
            var escaped = new StringBuilder(argument.Length);
            foreach (var c in argument)
            {
                if (c == '\\' || c == '%' || c == '_')
                    escaped.Append('\\');
                escaped.Append(c);
            }
            return escaped.ToString();
        }

        /// <summary>Lets EF send list.Contains(x) as one IN (...) rather than a chain of ORs.</summary>
        public override bool SupportsInExpression() => true;

        static KeyValuePair<string, NpgsqlDbType> Pair(string name, NpgsqlDbType type) =>
            new KeyValuePair<string, NpgsqlDbType>(name, type);

        static PrimitiveTypeKind Kind(TypeUsage type) =>
            (type.EdmType as PrimitiveType)?.PrimitiveTypeKind
            ?? throw new NotSupportedException("The PostgreSQL stand-in provider has no type for " + type + ".");

        static KeyValuePair<string, NpgsqlDbType> Lookup(TypeUsage type)
        {
            if (Types.TryGetValue(Kind(type), out var pair))
                return pair;
            throw new NotSupportedException("The PostgreSQL stand-in provider has no type for " + type + ".");
        }

        PrimitiveType StoreType(string name) => StoreTypeNameToStorePrimitiveType[name];

        /// <summary>A facet's value, or null when the type leaves it unset or unbounded.</summary>
        static object Facet(TypeUsage type, string name) =>
            type.Facets.TryGetValue(name, false, out var facet) && !facet.IsUnbounded ? facet.Value : null;
    }
}
