// Stand-in for the EntityFramework6.Npgsql package: turns Entity Framework command trees into PostgreSQL.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;
using NpgsqlTypes;

namespace Npgsql
{
    internal class SqlGenerator
    {
        private class Relation
        {
            public string Sql;
            public Dictionary<string, string> Columns = new Dictionary<string, string>();
            public List<string[]> Order = new List<string[]>();
        }

        private class Binding
        {
            public string Alias;
            public Relation Relation;
        }

        /// <summary>
        /// Only five kinds have a parameter type here, so DbTypeOf throws for any other kind, such
        /// as decimal or Guid, which the real provider handles.
        /// </summary>
        private static readonly Dictionary<PrimitiveTypeKind, NpgsqlDbType> DbTypes = new Dictionary<PrimitiveTypeKind, NpgsqlDbType>
        {
            { PrimitiveTypeKind.Int32, NpgsqlDbType.Integer },
            { PrimitiveTypeKind.Boolean, NpgsqlDbType.Boolean },
            { PrimitiveTypeKind.String, NpgsqlDbType.Text },
            { PrimitiveTypeKind.Binary, NpgsqlDbType.Bytea },
            { PrimitiveTypeKind.DateTime, NpgsqlDbType.Timestamp }
        };

        private static readonly Dictionary<DbExpressionKind, string> Operators = new Dictionary<DbExpressionKind, string>
        {
            { DbExpressionKind.Equals, " = " },
            { DbExpressionKind.NotEquals, " <> " },
            { DbExpressionKind.LessThan, " < " },
            { DbExpressionKind.LessThanOrEquals, " <= " },
            { DbExpressionKind.GreaterThan, " > " },
            { DbExpressionKind.GreaterThanOrEquals, " >= " },
            { DbExpressionKind.And, " AND " },
            { DbExpressionKind.Or, " OR " },
            { DbExpressionKind.Plus, " + " },
            { DbExpressionKind.Minus, " - " },
            { DbExpressionKind.Multiply, " * " },
            { DbExpressionKind.Divide, " / " },
            { DbExpressionKind.Modulo, " % " }
        };

        private readonly NpgsqlCommand command;
        private readonly DbProviderManifest manifest;
        private readonly Dictionary<string, Binding> scope = new Dictionary<string, Binding>();
        private int names;

        public SqlGenerator(NpgsqlCommand command, DbProviderManifest manifest)
        {
            this.command = command;
            this.manifest = manifest;
        }

        public string Generate(DbCommandTree tree)
        {
            foreach (var parameter in tree.Parameters)
            {
                command.Parameters.Add(new NpgsqlParameter(parameter.Key, DbTypeOf(parameter.Value)));
            }

            switch (tree.CommandTreeKind)
            {
                case DbCommandTreeKind.Query:
                    return Query(((DbQueryCommandTree)tree).Query);
                case DbCommandTreeKind.Insert:
                    return Insert((DbInsertCommandTree)tree);
                case DbCommandTreeKind.Update:
                    return Update((DbUpdateCommandTree)tree);
                case DbCommandTreeKind.Delete:
                    return Delete((DbDeleteCommandTree)tree);
                default:
                    throw new NotSupportedException("Command tree " + tree.CommandTreeKind);
            }
        }

        private string Query(DbExpression query)
        {
            var relation = ToRelation(query);
            var alias = NewName("t");
            var columns = TypeLeaves(ElementType(query.ResultType), "").Select(leaf => alias + "." + Quote(relation.Columns[leaf]));
            return "SELECT " + string.Join(", ", columns) + " FROM " + relation.Sql + " AS " + alias + OrderBy(relation, alias);
        }

        private string Insert(DbInsertCommandTree tree)
        {
            var alias = Bind(tree.Target.VariableName, ToRelation(tree.Target.Expression));
            var clauses = tree.SetClauses.Cast<DbSetClause>().ToList();
            var sql = "INSERT INTO " + scope[tree.Target.VariableName].Relation.Sql + " AS " + alias;
            sql += clauses.Count == 0
                ? " DEFAULT VALUES"
                : " (" + string.Join(", ", clauses.Select(c => Quote(ColumnName(c.Property)))) + ") VALUES (" + string.Join(", ", clauses.Select(c => Scalar(c.Value))) + ")";
            return sql + Returning(tree.Returning);
        }

        private string Update(DbUpdateCommandTree tree)
        {
            var alias = Bind(tree.Target.VariableName, ToRelation(tree.Target.Expression));
            var clauses = tree.SetClauses.Cast<DbSetClause>().ToList();
            var sets = clauses.Select(c => Quote(ColumnName(c.Property)) + " = " + Scalar(c.Value)).ToList();
            if (sets.Count == 0)
            {
                var key = ((EntityType)((DbScanExpression)tree.Target.Expression).Target.ElementType).KeyMembers[0].Name;
                sets.Add(Quote(key) + " = " + alias + "." + Quote(key));
            }
            return "UPDATE " + scope[tree.Target.VariableName].Relation.Sql + " AS " + alias + " SET " + string.Join(", ", sets)
                + " WHERE " + Scalar(tree.Predicate) + Returning(tree.Returning);
        }

        private string Delete(DbDeleteCommandTree tree)
        {
            var alias = Bind(tree.Target.VariableName, ToRelation(tree.Target.Expression));
            return "DELETE FROM " + scope[tree.Target.VariableName].Relation.Sql + " AS " + alias + " WHERE " + Scalar(tree.Predicate);
        }

        private string Returning(DbExpression returning)
        {
            if (returning == null)
            {
                return "";
            }
            var row = (DbNewInstanceExpression)returning;
            var properties = ((RowType)row.ResultType.EdmType).Properties;
            return " RETURNING " + string.Join(", ", row.Arguments.Select((argument, i) => Scalar(argument) + " AS " + Quote(properties[i].Name)));
        }

        private static string ColumnName(DbExpression property)
        {
            return ((DbPropertyExpression)property).Property.Name;
        }

        private Relation ToRelation(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    return Scan((DbScanExpression)e);
                case DbExpressionKind.Filter:
                    {
                        var filter = (DbFilterExpression)e;
                        var input = ToRelation(filter.Input.Expression);
                        var alias = Bind(filter.Input.VariableName, input);
                        return Pass(input, alias, "SELECT " + alias + ".* FROM " + input.Sql + " AS " + alias + " WHERE " + Scalar(filter.Predicate));
                    }
                case DbExpressionKind.Project:
                    return Project((DbProjectExpression)e);
                case DbExpressionKind.Sort:
                    {
                        var sort = (DbSortExpression)e;
                        var input = ToRelation(sort.Input.Expression);
                        var alias = Bind(sort.Input.VariableName, input);
                        return Sorted(input, alias, sort.SortOrder, "");
                    }
                case DbExpressionKind.Skip:
                    {
                        var skip = (DbSkipExpression)e;
                        var input = ToRelation(skip.Input.Expression);
                        var alias = Bind(skip.Input.VariableName, input);
                        return Sorted(input, alias, skip.SortOrder, " OFFSET " + Scalar(skip.Count));
                    }
                case DbExpressionKind.Limit:
                    {
                        var limit = (DbLimitExpression)e;
                        var input = ToRelation(limit.Argument);
                        var alias = NewName("a");
                        var count = Scalar(limit.Limit);
                        var sql = "SELECT " + alias + ".* FROM " + input.Sql + " AS " + alias + OrderBy(input, alias)
                            + (limit.WithTies ? " FETCH FIRST (" + count + ") ROWS WITH TIES" : " LIMIT " + count);
                        return new Relation { Sql = "(" + sql + ")", Columns = input.Columns, Order = input.Order };
                    }
                case DbExpressionKind.Distinct:
                    {
                        var input = ToRelation(((DbDistinctExpression)e).Argument);
                        var alias = NewName("a");
                        var columns = input.Columns.Values.Distinct().Select(c => alias + "." + Quote(c) + " AS " + Quote(c));
                        return new Relation { Sql = "(SELECT DISTINCT " + string.Join(", ", columns) + " FROM " + input.Sql + " AS " + alias + ")", Columns = input.Columns };
                    }
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                case DbExpressionKind.FullOuterJoin:
                    {
                        var join = (DbJoinExpression)e;
                        var kind = e.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN " : e.ExpressionKind == DbExpressionKind.LeftOuterJoin ? " LEFT JOIN " : " FULL JOIN ";
                        return Combine(new[] { join.Left, join.Right }, (from, i) => i == 0 ? from : kind + from + " ON " + Scalar(join.JoinCondition));
                    }
                case DbExpressionKind.CrossJoin:
                    return Combine(((DbCrossJoinExpression)e).Inputs, (from, i) => i == 0 ? from : " CROSS JOIN " + from);
                case DbExpressionKind.CrossApply:
                case DbExpressionKind.OuterApply:
                    {
                        var apply = (DbApplyExpression)e;
                        var outer = e.ExpressionKind == DbExpressionKind.OuterApply;
                        return Combine(new[] { apply.Input, apply.Apply }, (from, i) => i == 0 ? from
                            : (outer ? " LEFT JOIN " : " CROSS JOIN ") + (from.StartsWith("(") ? "LATERAL " : "") + from + (outer ? " ON TRUE" : ""));
                    }
                case DbExpressionKind.GroupBy:
                    return GroupBy((DbGroupByExpression)e);
                case DbExpressionKind.UnionAll:
                case DbExpressionKind.Except:
                case DbExpressionKind.Intersect:
                    {
                        var set = (DbBinaryExpression)e;
                        var op = e.ExpressionKind == DbExpressionKind.UnionAll ? " UNION ALL " : e.ExpressionKind == DbExpressionKind.Except ? " EXCEPT " : " INTERSECT ";
                        var leaves = TypeLeaves(ElementType(e.ResultType), "");
                        var result = new Relation();
                        foreach (var leaf in leaves)
                        {
                            result.Columns[leaf] = NewName("c");
                        }
                        var selects = new[] { set.Left, set.Right }.Select(side =>
                        {
                            var input = ToRelation(side);
                            var alias = NewName("a");
                            return "SELECT " + string.Join(", ", leaves.Select(leaf => alias + "." + Quote(input.Columns[leaf]) + " AS " + Quote(result.Columns[leaf])))
                                + " FROM " + input.Sql + " AS " + alias;
                        });
                        result.Sql = "(" + string.Join(op, selects) + ")";
                        return result;
                    }
                case DbExpressionKind.NewInstance:
                    {
                        var rows = ((DbNewInstanceExpression)e).Arguments;
                        var result = new Relation();
                        var selects = rows.Select(row => "SELECT " + string.Join(", ", Leaves(row).Select(leaf =>
                        {
                            if (!result.Columns.ContainsKey(leaf.Key))
                            {
                                result.Columns[leaf.Key] = NewName("c");
                            }
                            return leaf.Value + " AS " + Quote(result.Columns[leaf.Key]);
                        }))).ToList();
                        result.Sql = "(" + string.Join(" UNION ALL ", selects) + ")";
                        return result;
                    }
                default:
                    throw new NotSupportedException("Relational expression " + e.ExpressionKind);
            }
        }

        private Relation Scan(DbScanExpression scan)
        {
            var set = scan.Target;
            var table = set.Table ?? set.Name;
            var relation = new Relation { Sql = (set.Schema != null ? Quote(set.Schema) + "." : "") + Quote(table) };
            foreach (var property in set.ElementType.Members.OfType<EdmProperty>())
            {
                relation.Columns[property.Name] = property.Name;
            }
            // Every scan carries its key as a default order, which later steps repeat as ORDER BY,
            // so results come back sorted by key; the real provider adds no ordering the query did
            // not ask for.
            relation.Order.AddRange(set.ElementType.KeyMembers.Select(key => new[] { key.Name, "ASC" }));
            return relation;
        }

        private Relation Project(DbProjectExpression project)
        {
            var input = ToRelation(project.Input.Expression);
            var alias = Bind(project.Input.VariableName, input);
            var result = new Relation { Order = input.Order };
            var columns = new List<string>();
            foreach (var leaf in Leaves(project.Projection))
            {
                result.Columns[leaf.Key] = NewName("c");
                columns.Add(leaf.Value + " AS " + Quote(result.Columns[leaf.Key]));
            }
            columns.AddRange(input.Order.Select(o => alias + "." + Quote(o[0]) + " AS " + Quote(o[0])));
            result.Sql = "(SELECT " + string.Join(", ", columns) + " FROM " + input.Sql + " AS " + alias + OrderBy(input, alias) + ")";
            return result;
        }

        private Relation Sorted(Relation input, string alias, IList<DbSortClause> keys, string tail)
        {
            var result = new Relation { Columns = input.Columns };
            var columns = new List<string> { alias + ".*" };
            foreach (var key in keys)
            {
                var name = NewName("s");
                columns.Add(Scalar(key.Expression) + " AS " + Quote(name));
                result.Order.Add(new[] { name, key.Ascending ? "ASC" : "DESC" });
            }
            var sql = "SELECT " + string.Join(", ", columns) + " FROM " + input.Sql + " AS " + alias;
            result.Sql = "(" + sql + " ORDER BY " + string.Join(", ", result.Order.Select(o => Quote(o[0]) + " " + o[1])) + tail + ")";
            return result;
        }

        private Relation GroupBy(DbGroupByExpression group)
        {
            var input = ToRelation(group.Input.Expression);
            var alias = Bind(group.Input.VariableName, input);
            scope[group.Input.GroupVariableName] = scope[group.Input.VariableName];
            var properties = ((RowType)ElementType(group.ResultType).EdmType).Properties;
            var result = new Relation();
            var columns = new List<string>();
            var keys = group.Keys.Select(Scalar).ToList();
            var values = keys.Concat(group.Aggregates.Select(Aggregate)).ToList();
            for (int i = 0; i < values.Count; i++)
            {
                result.Columns[properties[i].Name] = NewName("c");
                columns.Add(values[i] + " AS " + Quote(result.Columns[properties[i].Name]));
            }
            result.Sql = "(SELECT " + string.Join(", ", columns) + " FROM " + input.Sql + " AS " + alias
                + (keys.Count > 0 ? " GROUP BY " + string.Join(", ", keys) : "") + ")";
            return result;
        }

        private string Aggregate(DbAggregate aggregate)
        {
            var function = aggregate as DbFunctionAggregate;
            if (function == null)
            {
                throw new NotSupportedException("Aggregate " + aggregate.GetType().Name);
            }
            var name = function.Function.Name.ToLowerInvariant();
            name = name == "bigcount" ? "count" : name;
            var arguments = string.Join(", ", function.Arguments.Select(Scalar));
            return "CAST(" + name + "(" + (function.Distinct ? "DISTINCT " : "") + arguments + ") AS " + StoreTypeName(function.ResultType) + ")";
        }

        private Relation Combine(IList<DbExpressionBinding> inputs, Func<string, int, string> joinClause)
        {
            var result = new Relation();
            var columns = new List<string>();
            var from = "";
            for (int i = 0; i < inputs.Count; i++)
            {
                var input = ToRelation(inputs[i].Expression);
                var alias = Bind(inputs[i].VariableName, input);
                foreach (var column in input.Columns)
                {
                    var name = NewName("c");
                    result.Columns[inputs[i].VariableName + "." + column.Key] = name;
                    columns.Add(alias + "." + Quote(column.Value) + " AS " + Quote(name));
                }
                from += joinClause(input.Sql + " AS " + alias, i);
            }
            result.Sql = "(SELECT " + string.Join(", ", columns) + " FROM " + from + ")";
            return result;
        }

        private Relation Pass(Relation input, string alias, string sql)
        {
            return new Relation { Sql = "(" + sql + OrderBy(input, alias) + ")", Columns = input.Columns, Order = input.Order };
        }

        private string OrderBy(Relation relation, string alias)
        {
            return relation.Order.Count == 0 ? "" : " ORDER BY " + string.Join(", ", relation.Order.Select(o => alias + "." + Quote(o[0]) + " " + o[1]));
        }

        private string Bind(string variable, Relation relation)
        {
            var alias = NewName("a");
            scope[variable] = new Binding { Alias = alias, Relation = relation };
            return alias;
        }

        private List<KeyValuePair<string, string>> Leaves(DbExpression e)
        {
            if (e.ResultType.EdmType is PrimitiveType)
            {
                return new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("", Scalar(e)) };
            }
            return TypeLeaves(e.ResultType, "").Select(path => new KeyValuePair<string, string>(path, Resolve(e, path))).ToList();
        }

        private string Resolve(DbExpression e, string path)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.VariableReference:
                    {
                        var binding = scope[((DbVariableReferenceExpression)e).VariableName];
                        return binding.Alias + "." + Quote(binding.Relation.Columns[path]);
                    }
                case DbExpressionKind.Property:
                    {
                        var property = (DbPropertyExpression)e;
                        return Resolve(property.Instance, Join(property.Property.Name, path));
                    }
                case DbExpressionKind.Treat:
                    return Resolve(((DbTreatExpression)e).Argument, path);
                case DbExpressionKind.NewInstance:
                    {
                        var instance = (DbNewInstanceExpression)e;
                        var dot = path.IndexOf('.');
                        var name = dot < 0 ? path : path.Substring(0, dot);
                        var members = ((StructuralType)e.ResultType.EdmType).Members.OfType<EdmProperty>().ToList();
                        var argument = instance.Arguments[members.FindIndex(m => m.Name == name)];
                        return dot < 0 ? Scalar(argument) : Resolve(argument, path.Substring(dot + 1));
                    }
                case DbExpressionKind.Null:
                    return path.Length == 0 ? Scalar(e) : "NULL";
                case DbExpressionKind.Case:
                    {
                        var caseExpression = (DbCaseExpression)e;
                        var whens = caseExpression.When.Select((when, i) => " WHEN " + Scalar(when) + " THEN " + Resolve(caseExpression.Then[i], path));
                        return "(CASE" + string.Concat(whens) + " ELSE " + Resolve(caseExpression.Else, path) + " END)";
                    }
                case DbExpressionKind.Element:
                    {
                        var input = ToRelation(((DbElementExpression)e).Argument);
                        var alias = NewName("a");
                        return "(SELECT " + alias + "." + Quote(input.Columns[path]) + " FROM " + input.Sql + " AS " + alias + OrderBy(input, alias) + " LIMIT 1)";
                    }
                default:
                    if (path.Length == 0)
                    {
                        return Scalar(e);
                    }
                    throw new NotSupportedException("Structured expression " + e.ExpressionKind);
            }
        }

        private string Scalar(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    return AddParameter(((DbConstantExpression)e).Value, e.ResultType);
                case DbExpressionKind.Null:
                    return "CAST(NULL AS " + StoreTypeName(e.ResultType) + ")";
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Property:
                case DbExpressionKind.VariableReference:
                case DbExpressionKind.Element:
                    return Resolve(e, "");
                case DbExpressionKind.Equals:
                case DbExpressionKind.NotEquals:
                case DbExpressionKind.LessThan:
                case DbExpressionKind.LessThanOrEquals:
                case DbExpressionKind.GreaterThan:
                case DbExpressionKind.GreaterThanOrEquals:
                case DbExpressionKind.And:
                case DbExpressionKind.Or:
                case DbExpressionKind.Plus:
                case DbExpressionKind.Minus:
                case DbExpressionKind.Multiply:
                case DbExpressionKind.Divide:
                case DbExpressionKind.Modulo:
                    {
                        var binary = (DbBinaryExpression)e;
                        return "(" + Scalar(binary.Left) + Operators[e.ExpressionKind] + Scalar(binary.Right) + ")";
                    }
                case DbExpressionKind.Not:
                    return "(NOT " + Scalar(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.UnaryMinus:
                    return "(-" + Scalar(((DbArithmeticExpression)e).Arguments[0]) + ")";
                case DbExpressionKind.IsNull:
                    {
                        var argument = ((DbIsNullExpression)e).Argument;
                        return "(" + Leaves(argument)[0].Value + " IS NULL)";
                    }
                case DbExpressionKind.Like:
                    {
                        var like = (DbLikeExpression)e;
                        var escape = like.Escape.ExpressionKind == DbExpressionKind.Null ? "" : " ESCAPE " + Scalar(like.Escape);
                        return "(" + Scalar(like.Argument) + " LIKE " + Scalar(like.Pattern) + escape + ")";
                    }
                case DbExpressionKind.Case:
                    return Resolve(e, "");
                case DbExpressionKind.Cast:
                    return "CAST(" + Scalar(((DbCastExpression)e).Argument) + " AS " + StoreTypeName(e.ResultType) + ")";
                case DbExpressionKind.In:
                    {
                        var inExpression = (DbInExpression)e;
                        return "(" + Scalar(inExpression.Item) + " IN (" + string.Join(", ", inExpression.List.Select(Scalar)) + "))";
                    }
                case DbExpressionKind.IsEmpty:
                    {
                        var input = ToRelation(((DbIsEmptyExpression)e).Argument);
                        return "(NOT EXISTS (SELECT 1 FROM " + input.Sql + " AS " + NewName("a") + "))";
                    }
                case DbExpressionKind.Any:
                case DbExpressionKind.All:
                    {
                        var quantifier = (DbQuantifierExpression)e;
                        var input = ToRelation(quantifier.Input.Expression);
                        var alias = Bind(quantifier.Input.VariableName, input);
                        var any = e.ExpressionKind == DbExpressionKind.Any;
                        return "(" + (any ? "" : "NOT ") + "EXISTS (SELECT 1 FROM " + input.Sql + " AS " + alias
                            + " WHERE " + (any ? "" : "NOT ") + Scalar(quantifier.Predicate) + "))";
                    }
                case DbExpressionKind.Function:
                    return Function((DbFunctionExpression)e);
                default:
                    throw new NotSupportedException("Scalar expression " + e.ExpressionKind);
            }
        }

        private string Function(DbFunctionExpression e)
        {
            var a = e.Arguments.Select(Scalar).ToList();
            // Only four canonical functions are translated and any other throws
            // NotSupportedException; the real provider covers many more, such as ToUpper, Trim,
            // Length and Substring.
            switch (e.Function.Name)
            {
                case "ToLower":
                    return "lower(" + a[0] + ")";
                case "Contains":
                    return "(strpos(" + a[0] + ", " + a[1] + ") > 0)";
                case "StartsWith":
                    return "(left(" + a[0] + ", char_length(" + a[1] + ")) = " + a[1] + ")";
                case "IndexOf":
                    return "strpos(" + a[1] + ", " + a[0] + ")";
                default:
                    throw new NotSupportedException("Function " + e.Function.FullName);
            }
        }

        private string AddParameter(object value, TypeUsage type)
        {
            var name = NewName("p");
            command.Parameters.Add(new NpgsqlParameter(name, DbTypeOf(type)) { Value = value ?? DBNull.Value });
            return "@" + name;
        }

        private static NpgsqlDbType DbTypeOf(TypeUsage type)
        {
            return DbTypes[((PrimitiveType)type.EdmType).PrimitiveTypeKind];
        }

        private string StoreTypeName(TypeUsage type)
        {
            var primitive = (PrimitiveType)type.EdmType;
            if (primitive.NamespaceName == "Edm")
            {
                primitive = (PrimitiveType)manifest.GetStoreType(type).EdmType;
            }
            return primitive.Name;
        }

        private static TypeUsage ElementType(TypeUsage collection)
        {
            return ((CollectionType)collection.EdmType).TypeUsage;
        }

        private static List<string> TypeLeaves(TypeUsage type, string prefix)
        {
            if (type.EdmType is PrimitiveType)
            {
                return new List<string> { prefix };
            }
            return ((StructuralType)type.EdmType).Members.OfType<EdmProperty>()
                .SelectMany(p => TypeLeaves(p.TypeUsage, Join(prefix, p.Name))).ToList();
        }

        private static string Join(string prefix, string name)
        {
            return prefix.Length == 0 ? name : name.Length == 0 ? prefix : prefix + "." + name;
        }

        private string NewName(string prefix)
        {
            return prefix + (names++);
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
