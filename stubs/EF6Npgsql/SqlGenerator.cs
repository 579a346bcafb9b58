// Part of a stand-in EF6 provider for PostgreSQL (standing in for SQL Server's), written for this
// project's queries.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;
using Npgsql;

namespace AlriLio.EF6Npgsql
{
    /// <summary>
    /// Writes the PostgreSQL SQL of an EF command tree into an NpgsqlCommand.
    /// <para>
    /// Each relational node becomes its own "(SELECT ... FROM ... AS alias)" subquery; PostgreSQL
    /// flattens them. A value with members (an entity, the pair a join yields, a projected row) is
    /// carried as a <see cref="Row"/> down to its columns and flattened into uniquely named columns
    /// where a SELECT outputs it. Identifiers are always double-quoted; every constant is sent as a
    /// parameter. A sort is not written where EF puts it but by its consumer (the SELECT that
    /// projects, limits or filters the sorted rows, and the outermost SELECT), so the order holds
    /// where the rows are read. Nulls sort as on SQL Server: first ascending, last descending.
    /// </para>
    /// </summary>
    internal sealed class SqlGenerator
    {
        /// <summary>A value with members, in order: each a SQL expression (string) or a nested Row.</summary>
        sealed class Row : List<KeyValuePair<string, object>>
        {
            public void Add(string name, object value) => Add(new KeyValuePair<string, object>(name, value));

            public object Member(string name) => this.First(m => m.Key == name).Value;
        }

        /// <summary>
        /// A relation: what to write after FROM (a table or a parenthesised query), the shape of its
        /// rows (a column name, or a Row of shapes), and the sort still to apply to it (sort keys
        /// over the variable OrderVariable, which stands for one of its rows).
        /// </summary>
        sealed class Relation
        {
            public string From;
            public object Shape;
            public IList<DbSortClause> Order;
            public string OrderVariable;

            public Relation WithFrom(string from) =>
                new Relation { From = from, Shape = Shape, Order = Order, OrderVariable = OrderVariable };
        }

        readonly NpgsqlCommand command;
        readonly Dictionary<string, object> variables = new Dictionary<string, object>();
        int aliasCount;

        SqlGenerator(NpgsqlCommand command)
        {
            this.command = command;
        }

        /// <summary>
        /// Sets the command's text and its constants' parameters. Returns the CLR types of the
        /// columns EF reads back (null when it reads none).
        /// </summary>
        public static Type[] Generate(DbCommandTree tree, NpgsqlCommand command)
        {
            var generator = new SqlGenerator(command);
            switch (tree)
            {
                case DbQueryCommandTree query:
                    command.CommandText = generator.Query(query.Query);
                    return ColumnTypes(((CollectionType)query.Query.ResultType.EdmType).TypeUsage);
                case DbInsertCommandTree insert:
                {
                    var target = generator.Bind(insert.Target);
                    var sets = insert.SetClauses.Cast<DbSetClause>().ToList();
                    command.CommandText = sets.Count == 0
                        ? "INSERT INTO " + target + " DEFAULT VALUES"
                        : "INSERT INTO " + target + " (" + string.Join(", ", sets.Select(s => Column(s.Property))) +
                          ") VALUES (" + string.Join(", ", sets.Select(s => generator.Scalar(s.Value))) + ")";
                    return generator.Returning(insert.Returning);
                }
                case DbUpdateCommandTree update:
                {
                    var target = generator.Bind(update.Target);
                    var sets = update.SetClauses.Cast<DbSetClause>().ToList();
                    // This throws where SQL Server's generator writes a dummy assignment to a
                    // declared variable (set @p = 0), so that an UPDATE with no changed column
                    // still runs against the row.
                    if (sets.Count == 0)
                        throw new NotSupportedException("The PostgreSQL stand-in provider cannot write an UPDATE that sets no column.");
                    command.CommandText = "UPDATE " + target + " SET " +
                        string.Join(", ", sets.Select(s => Column(s.Property) + " = " + generator.Scalar(s.Value))) +
                        " WHERE " + generator.Scalar(update.Predicate);
                    return generator.Returning(update.Returning);
                }
                case DbDeleteCommandTree delete:
                    command.CommandText = "DELETE FROM " + generator.Bind(delete.Target) +
                        " WHERE " + generator.Scalar(delete.Predicate);
                    return null;
                default:
                    throw new NotSupportedException("The PostgreSQL stand-in provider cannot run a " + tree.GetType().Name + ".");
            }
        }

        /// <summary>An Npgsql parameter for a value of the given EDM or store type.</summary>
        public static NpgsqlParameter CreateParameter(string name, TypeUsage type, object value)
        {
            return new NpgsqlParameter(name, NpgsqlProviderManifest.ParameterType(type)) { Value = value ?? DBNull.Value };
        }

        string Query(DbExpression expression)
        {
            var relation = ToRelation(expression);
            // A projection (what EF puts on top) selects EF's columns in order: its SELECT is the
            // query, so its ORDER BY is the outermost one.
            if (expression is DbProjectExpression)
                return relation.From.Substring(1, relation.From.Length - 2);
            var from = Bind(null, relation, out var row);
            return "SELECT " + string.Join(", ", Leaves(row)) + " FROM " + from + OrderBy(relation);
        }

        /// <summary>Appends RETURNING for the row EF wants back (store-generated keys), named like its members.</summary>
        Type[] Returning(DbExpression returning)
        {
            if (returning == null)
                return null;
            var columns = new List<string>();
            Flatten(Value(returning), columns, new HashSet<string>(), "Value");
            command.CommandText += " RETURNING " + string.Join(", ", columns);
            return ColumnTypes(returning.ResultType);
        }

        Relation ToRelation(DbExpression expression)
        {
            switch (expression)
            {
                case DbScanExpression scan:
                {
                    var shape = new Row();
                    foreach (var property in ((EntityType)scan.Target.ElementType).Properties)
                        shape.Add(property.Name, property.Name);
                    var table = Quote(scan.Target.Table ?? scan.Target.Name);
                    return new Relation
                    {
                        From = string.IsNullOrEmpty(scan.Target.Schema) ? table : Quote(scan.Target.Schema) + "." + table,
                        Shape = shape,
                    };
                }
                case DbFilterExpression filter:
                {
                    var input = ToRelation(filter.Input.Expression);
                    var from = Bind(filter.Input.VariableName, input, out _);
                    return input.WithFrom("(SELECT * FROM " + from + " WHERE " + Scalar(filter.Predicate) + ")");
                }
                case DbProjectExpression project:
                {
                    var input = ToRelation(project.Input.Expression);
                    var from = Bind(project.Input.VariableName, input, out _);
                    return Select(Value(project.Projection), from + OrderBy(input));
                }
                case DbSortExpression sort:
                {
                    var input = ToRelation(sort.Input.Expression);
                    return new Relation { From = input.From, Shape = input.Shape, Order = sort.SortOrder, OrderVariable = sort.Input.VariableName };
                }
                case DbSkipExpression skip:
                {
                    var input = ToRelation(skip.Input.Expression);
                    var sorted = new Relation { From = input.From, Shape = input.Shape, Order = skip.SortOrder, OrderVariable = skip.Input.VariableName };
                    var from = Bind(null, sorted, out _);
                    return sorted.WithFrom("(SELECT * FROM " + from + OrderBy(sorted) + " OFFSET " + Scalar(skip.Count) + ")");
                }
                case DbLimitExpression limit:
                {
                    var input = ToRelation(limit.Argument);
                    var from = Bind(null, input, out _);
                    var clause = limit.WithTies
                        ? " FETCH FIRST (" + Scalar(limit.Limit) + ") ROWS WITH TIES"
                        : " LIMIT " + Scalar(limit.Limit);
                    return input.WithFrom("(SELECT * FROM " + from + OrderBy(input) + clause + ")");
                }
                case DbDistinctExpression distinct:
                {
                    var input = ToRelation(distinct.Argument);
                    return new Relation { From = "(SELECT DISTINCT * FROM " + Bind(null, input, out _) + ")", Shape = input.Shape };
                }
                case DbJoinExpression join:
                {
                    var left = Bind(join.Left, out var leftRow);
                    var right = Bind(join.Right, out var rightRow);
                    var kind = join.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN "
                        : join.ExpressionKind == DbExpressionKind.LeftOuterJoin ? " LEFT JOIN " : " FULL JOIN ";
                    return Select(new Row { { join.Left.VariableName, leftRow }, { join.Right.VariableName, rightRow } },
                        left + kind + right + " ON " + Scalar(join.JoinCondition));
                }
                case DbCrossJoinExpression crossJoin:
                {
                    var row = new Row();
                    var froms = new List<string>();
                    foreach (var input in crossJoin.Inputs)
                    {
                        froms.Add(Bind(input, out var inputRow));
                        row.Add(input.VariableName, inputRow);
                    }
                    return Select(row, string.Join(" CROSS JOIN ", froms));
                }
                case DbApplyExpression apply:
                {
                    var input = Bind(apply.Input, out var inputRow);
                    var applied = ToRelation(apply.Apply.Expression);
                    // SQL Server's generator writes CROSS APPLY or OUTER APPLY; PostgreSQL's
                    // LATERAL takes a subquery or a function but not a bare table name, so a plain
                    // table is wrapped as SELECT * first.
                    if (!applied.From.StartsWith("("))
                        applied = applied.WithFrom("(SELECT * FROM " + applied.From + ")");
                    var lateral = Bind(apply.Apply.VariableName, applied, out var appliedRow);
                    var row = new Row { { apply.Input.VariableName, inputRow }, { apply.Apply.VariableName, appliedRow } };
                    return Select(row, apply.ExpressionKind == DbExpressionKind.CrossApply
                        ? input + " CROSS JOIN LATERAL " + lateral
                        : input + " LEFT JOIN LATERAL " + lateral + " ON TRUE");
                }
                case DbGroupByExpression groupBy:
                {
                    var from = Bind(groupBy.Input.VariableName, ToRelation(groupBy.Input.Expression), out var inputRow);
                    variables[groupBy.Input.GroupVariableName] = inputRow;
                    var members = ((RowType)((CollectionType)groupBy.ResultType.EdmType).TypeUsage.EdmType).Properties;
                    var row = new Row();
                    foreach (var key in groupBy.Keys)
                        row.Add(members[row.Count].Name, Scalar(key));
                    foreach (var aggregate in groupBy.Aggregates)
                        row.Add(members[row.Count].Name, Aggregate(aggregate));
                    // Keys are grouped by position: a key holding a parameter would not match itself by text.
                    return Select(row, from + (groupBy.Keys.Count == 0 ? ""
                        : " GROUP BY " + string.Join(", ", Enumerable.Range(1, groupBy.Keys.Count))));
                }
                case DbNewInstanceExpression rows when rows.ResultType.EdmType is CollectionType && rows.Arguments.Count > 0:
                {
                    // A collection of given rows, such as EF's one-row table behind Any() and Count().
                    object shape = null;
                    var selects = rows.Arguments.Select(row =>
                    {
                        var columns = new List<string>();
                        shape = Flatten(Value(row), columns, new HashSet<string>(), "Value");
                        return "SELECT " + string.Join(", ", columns);
                    }).ToList();
                    return new Relation { From = "(" + string.Join(" UNION ALL ", selects) + ")", Shape = shape };
                }
                case DbUnionAllExpression union:
                {
                    var left = Bind(null, ToRelation(union.Left), out var leftRow);
                    var right = Bind(null, ToRelation(union.Right), out var rightRow);
                    var columns = new List<string>();
                    var shape = Flatten(leftRow, columns, new HashSet<string>(), "Value");
                    var rightColumns = Leaves(rightRow).Zip(Leaves(shape), (value, name) => value + " AS " + Quote(name));
                    return new Relation
                    {
                        From = "(SELECT " + string.Join(", ", columns) + " FROM " + left +
                               " UNION ALL SELECT " + string.Join(", ", rightColumns) + " FROM " + right + ")",
                        Shape = shape,
                    };
                }
                default:
                    throw Unsupported(expression);
            }
        }

        /// <summary>A relation selecting the given value (flattened into columns) from the given FROM clause.</summary>
        Relation Select(object value, string from)
        {
            var columns = new List<string>();
            var shape = Flatten(value, columns, new HashSet<string>(), "Value");
            return new Relation { From = "(SELECT " + string.Join(", ", columns) + " FROM " + from + ")", Shape = shape };
        }

        /// <summary>
        /// Gives the relation a fresh alias, binds the variable (and the relation's sort variable) to
        /// its row, and returns "from AS alias".
        /// </summary>
        string Bind(string variable, Relation relation, out object row)
        {
            var alias = Quote("t" + aliasCount++);
            row = Columns(alias, relation.Shape);
            if (variable != null)
                variables[variable] = row;
            if (relation.Order != null)
                variables[relation.OrderVariable] = row;
            return relation.From + " AS " + alias;
        }

        string Bind(DbExpressionBinding binding, out object row) =>
            Bind(binding.VariableName, ToRelation(binding.Expression), out row);

        string Bind(DbExpressionBinding binding) => Bind(binding, out _);

        static object Columns(string alias, object shape)
        {
            if (!(shape is Row members))
                return alias + "." + Quote((string)shape);
            var row = new Row();
            foreach (var member in members)
                row.Add(member.Key, Columns(alias, member.Value));
            return row;
        }

        /// <summary>" ORDER BY ..." for the relation's pending sort, or "" (Bind it first).</summary>
        string OrderBy(Relation relation) =>
            relation.Order == null ? "" : " ORDER BY " + string.Join(", ", relation.Order.Select(clause =>
                Scalar(clause.Expression) + (clause.Ascending ? " ASC NULLS FIRST" : " DESC NULLS LAST")));

        /// <summary>
        /// Adds "expression AS name" for each column of the value, names made unique within the
        /// SELECT (a member's own name where free), and returns the value's shape.
        /// </summary>
        static object Flatten(object value, List<string> columns, HashSet<string> names, string name)
        {
            if (value is Row row)
            {
                var shape = new Row();
                foreach (var member in row)
                    shape.Add(member.Key, Flatten(member.Value, columns, names, member.Key));
                return shape;
            }
            // PostgreSQL cuts identifiers at 63 bytes, so two long names could end up the same;
            // the 55-character stem leaves room for the counter suffix, e.g. a second use of a
            // 60-character name becomes its first 55 characters plus "1".
            var stem = name.Length > 55 ? name.Substring(0, 55) : name;
            var unique = stem;
            for (var i = 1; !names.Add(unique); i++)
                unique = stem + i;
            columns.Add(value + " AS " + Quote(unique));
            return unique;
        }

        static IEnumerable<string> Leaves(object value) =>
            value is Row row ? row.SelectMany(m => Leaves(m.Value)) : new[] { (string)value };

        static Type[] ColumnTypes(TypeUsage type) => ClrTypes(type).ToArray();

        static IEnumerable<Type> ClrTypes(TypeUsage type) =>
            type.EdmType is RowType row
                ? row.Properties.SelectMany(p => ClrTypes(p.TypeUsage))
                : new[] { ((PrimitiveType)type.EdmType).ClrEquivalentType };

        string Scalar(DbExpression expression) =>
            Value(expression) as string
            ?? throw new NotSupportedException("The PostgreSQL stand-in provider needs a single column here: " + expression.ExpressionKind + ".");

        /// <summary>A scalar expression's SQL, or the Row of a value with members.</summary>
        object Value(DbExpression expression)
        {
            switch (expression)
            {
                case DbVariableReferenceExpression variable:
                    return variables[variable.VariableName];
                case DbPropertyExpression property:
                    return ((Row)Value(property.Instance)).Member(property.Property.Name);
                case DbNewInstanceExpression newInstance when newInstance.ResultType.EdmType is RowType rowType:
                {
                    var row = new Row();
                    for (var i = 0; i < rowType.Properties.Count; i++)
                        row.Add(rowType.Properties[i].Name, Value(newInstance.Arguments[i]));
                    return row;
                }
                case DbElementExpression element:
                {
                    // A scalar subquery: one row, each column its own subquery.
                    var relation = ToRelation(element.Argument);
                    var from = Bind(null, relation, out var row);
                    var order = OrderBy(relation);
                    return Map(row, column => "(SELECT " + column + " FROM " + from + order + ")");
                }
                case DbConstantExpression constant:
                {
                    var name = "c" + command.Parameters.Count;
                    // SQL Server's generator writes most constants into the text as literals; here
                    // each constant becomes a new parameter named c plus the count so far (c0, c1,
                    // ...), so the same constant used twice gives two parameters.
                    command.Parameters.Add(CreateParameter(name, constant.ResultType, constant.Value));
                    return "@" + name;
                }
                case DbParameterReferenceExpression parameter:
                    return "@" + parameter.ParameterName;
                case DbNullExpression _:
                    return "CAST(NULL AS " + NpgsqlProviderManifest.StoreTypeName(expression.ResultType) + ")";
                case DbCastExpression cast:
                    return "CAST(" + Scalar(cast.Argument) + " AS " + NpgsqlProviderManifest.StoreTypeName(cast.ResultType) + ")";
                case DbComparisonExpression comparison:
                    return "(" + Scalar(comparison.Left) + " " + Operator(comparison.ExpressionKind) + " " + Scalar(comparison.Right) + ")";
                case DbAndExpression and:
                    return "(" + Scalar(and.Left) + " AND " + Scalar(and.Right) + ")";
                case DbOrExpression or:
                    return "(" + Scalar(or.Left) + " OR " + Scalar(or.Right) + ")";
                case DbNotExpression not when not.Argument is DbIsEmptyExpression isEmpty:
                    return Exists(isEmpty.Argument);
                case DbNotExpression not:
                    return "(NOT " + Scalar(not.Argument) + ")";
                case DbIsEmptyExpression isEmpty:
                    return "(NOT " + Exists(isEmpty.Argument) + ")";
                case DbIsNullExpression isNull:
                    return "(" + Scalar(isNull.Argument) + " IS NULL)";
                case DbArithmeticExpression arithmetic:
                    return arithmetic.ExpressionKind == DbExpressionKind.UnaryMinus
                        ? "(-" + Scalar(arithmetic.Arguments[0]) + ")"
                        : "(" + Scalar(arithmetic.Arguments[0]) + " " + Operator(arithmetic.ExpressionKind) + " " + Scalar(arithmetic.Arguments[1]) + ")";
                case DbCaseExpression @case:
                    return "CASE" + string.Concat(@case.When.Select((when, i) => " WHEN " + Scalar(when) + " THEN " + Scalar(@case.Then[i]))) +
                           " ELSE " + Scalar(@case.Else) + " END";
                case DbLikeExpression like:
                    return "(" + Scalar(like.Argument) + " LIKE " + Scalar(like.Pattern) +
                           " ESCAPE " + (like.Escape is DbNullExpression ? "''" : Scalar(like.Escape)) + ")";
                case DbInExpression @in:
                    return @in.List.Count == 0 ? "FALSE"
                        : "(" + Scalar(@in.Item) + " IN (" + string.Join(", ", @in.List.Select(Scalar)) + "))";
                case DbFunctionExpression function when function.Function.NamespaceName == "Edm":
                    return CanonicalFunction(function.Function.Name, function.Arguments.Select(Scalar).ToArray(), expression);
                default:
                    throw Unsupported(expression);
            }
        }

        static object Map(object value, Func<string, string> map)
        {
            if (!(value is Row members))
                return map((string)value);
            var row = new Row();
            foreach (var member in members)
                row.Add(member.Key, Map(member.Value, map));
            return row;
        }

        string Exists(DbExpression relation) => "EXISTS (SELECT 1 FROM " + Bind(null, ToRelation(relation), out _) + ")";

        static string Operator(DbExpressionKind kind)
        {
            switch (kind)
            {
                case DbExpressionKind.Equals: return "=";
                case DbExpressionKind.NotEquals: return "<>";
                case DbExpressionKind.LessThan: return "<";
                case DbExpressionKind.LessThanOrEquals: return "<=";
                case DbExpressionKind.GreaterThan: return ">";
                case DbExpressionKind.GreaterThanOrEquals: return ">=";
                case DbExpressionKind.Plus: return "+";
                case DbExpressionKind.Minus: return "-";
                case DbExpressionKind.Multiply: return "*";
                case DbExpressionKind.Divide: return "/";
                case DbExpressionKind.Modulo: return "%";
                default: throw new NotSupportedException("The PostgreSQL stand-in provider has no operator for " + kind + ".");
            }
        }

        string Aggregate(DbAggregate aggregate)
        {
            var functionAggregate = aggregate as DbFunctionAggregate
                ?? throw new NotSupportedException("The PostgreSQL stand-in provider cannot nest a group in a query's result.");
            var function = functionAggregate.Function.Name;
            var argument = aggregate.Arguments[0];
            var distinct = functionAggregate.Distinct ? "DISTINCT " : "";
            switch (function)
            {
                case "Count":
                case "BigCount":
                    return distinct == "" && argument is DbConstantExpression ? "COUNT(*)" : "COUNT(" + distinct + Scalar(argument) + ")";
                case "Sum":
                case "Min":
                case "Max":
                case "Avg":
                    return function.ToUpperInvariant() + "(" + distinct + Scalar(argument) + ")";
                default:
                    throw new NotSupportedException("The PostgreSQL stand-in provider has no aggregate " + function + ".");
            }
        }

        /// <summary>EF's canonical functions (namespace Edm) that the project's queries use.</summary>
        static string CanonicalFunction(string name, string[] a, DbExpression expression)
        {
            switch (name)
            {
                // now() and LOCALTIMESTAMP give the start time of the current transaction, so
                // every call within one transaction returns the same value, and LOCALTIMESTAMP
                // uses the session's TimeZone setting; SQL Server's SysUtcDateTime() and
                // SysDateTime() are read per statement.
                case "CurrentUtcDateTime": return "(now() AT TIME ZONE 'UTC')";
                case "CurrentDateTime": return "LOCALTIMESTAMP";
                case "ToLower": return "lower(" + a[0] + ")";
                case "ToUpper": return "upper(" + a[0] + ")";
                // char_length counts trailing spaces, while SQL Server's LEN, which EF uses there,
                // ignores them: for "ab  " this gives 4 where SQL Server gives 2.
                case "Length": return "char_length(" + a[0] + ")";
                case "Trim": return "btrim(" + a[0] + ")";
                case "LTrim": return "ltrim(" + a[0] + ")";
                case "RTrim": return "rtrim(" + a[0] + ")";
                case "Concat": return "(" + a[0] + " || " + a[1] + ")";
                // string.Contains/StartsWith/EndsWith of a constant or variable come as LIKE; of a
                // column, as IndexOf(target, string) (where target starts in string, from 1, 0
                // when absent) > 0, = 1, and = 1 on the Reverse of both.
                case "IndexOf": return "strpos(" + a[1] + ", " + a[0] + ")";
                case "Reverse": return "reverse(" + a[0] + ")";
                case "Substring": return "substr(" + a[0] + ", " + a[1] + ", " + a[2] + ")";
                case "Replace": return "replace(" + a[0] + ", " + a[1] + ", " + a[2] + ")";
                case "Abs": return "abs(" + a[0] + ")";
                case "Round":
                    // For a double value, PostgreSQL's one-argument round usually sends halves to
                    // the even neighbour, whereas SQL Server's ROUND sends them away from zero.
                    // PostgreSQL has no round(double, int), so the two-argument form casts to
                    // numeric, which rounds halves away from zero.
                    return a.Length == 1 ? "round(" + a[0] + ")" : "round(CAST(" + a[0] + " AS numeric), " + a[1] + ")";
                default: throw Unsupported(expression);
            }
        }

        /// <summary>A column of the table being changed, as INSERT and UPDATE name it (unqualified).</summary>
        static string Column(DbExpression property) => Quote(((DbPropertyExpression)property).Property.Name);

        /// <summary>
        /// Double-quoted identifiers keep their case in PostgreSQL, so tables and columns must
        /// exist under the model's exact names; SQL Server's brackets match names under the
        /// database collation, often case-insensitively.
        /// </summary>
        static string Quote(string identifier) => "\"" + identifier.Replace("\"", "\"\"") + "\"";

        static NotSupportedException Unsupported(DbExpression expression) =>
            new NotSupportedException("The PostgreSQL stand-in provider cannot translate " + expression.ExpressionKind +
                (expression is DbFunctionExpression function ? " " + function.Function.FullName : "") + ".");
    }
}
