/*
 * Builds SQL text from raw fragments kept in separate clause buffers, and joins them in GetQuery
 * in a layout chosen by the statement kind. Each select, insert, update, delete or SetQuery call
 * sets the kind, and the last such call wins. Buffers from other kinds are kept but ignored.
 * Fragments are never quoted or escaped. After the clauses are joined, GetQuery replaces
 * $$$name$$$ markers from the query parts first, then :name placeholders from the parameter
 * values. Names that are not registered are left as they are. GetQuery clears nothing, so later
 * appends keep adding to the same state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace AlraRel.Tools.Common
{
    public class DBQueryBuilder
    {
        public bool UseNewLine
        {
            get{ return _UseNewLine; }
            set { _UseNewLine = value; }
        }

        /// <summary>
        /// AppendGroupBy and AppendOrderBy read this when they are called, so it must be set before
        /// them. Select and join lists read it only inside GetQuery.
        /// </summary>
        private bool _UseNewLine=false;

        List<String> sb_select = new List<String>();
        StringBuilder sb_from = new StringBuilder();
        List<String> sb_join = new List<String>();
        StringBuilder sb_where = new StringBuilder();
        StringBuilder sb_orderby = new StringBuilder();
        StringBuilder sb_groupby = new StringBuilder();
        Dictionary<string, string> with_clause =new Dictionary<string, string>();
        StringBuilder sb_insert = new StringBuilder();
        StringBuilder sb_values = new StringBuilder();
        Dictionary<string, String> update_values = new Dictionary<string, String>();
        String update_table = "";
        String delete_table = "";
        /// <summary>
        /// This defaults to SELECT, the first enum member, so a builder that only gets AppendFrom
        /// and AppendWhere still produces a SELECT.
        /// </summary>
        private DBQUERY_TYPE TYP;
        /// <summary>
        /// Limit and offset are emitted only when greater than zero, and only for SELECT.
        /// </summary>
        private int _Limit =0;
        private int _Offset = 0;

        public void AppendSelect(string s)
        {
            TYP = DBQUERY_TYPE.SELECT;
            sb_select.Add(s);
        }
        public void AppendSelectFields(List<string> fields)
        {
            TYP = DBQUERY_TYPE.SELECT;
            sb_select.AddRange(fields);
        }

        /// <summary>
        /// Each field is qualified and aliased. For example, fields ["id"], tablename "t" and
        /// prefix "t_" add "t.id as t_id".
        /// </summary>
        public void AppendSelectFields(List<string> fields,string tablename,string prefix)
        {
            TYP = DBQUERY_TYPE.SELECT;
            foreach (var item in fields)
            {
                sb_select.Add(tablename+"."+item+ " as "+prefix+item);
            }
        }
        /// <summary>
        /// This discards every select entry added before.
        /// </summary>
        public void SetSelect(string s)
        {
            TYP = DBQUERY_TYPE.SELECT;
            sb_select = new List<string>() { s };
        }
        /// <summary>
        /// Text is joined with no separator, so the caller must supply any commas or spaces between
        /// table sources.
        /// </summary>
        public void AppendFrom(string s)
        {
            sb_from.Append(s);
        }

        public void SetLimit(int limit)
        {
            _Limit = limit;
        }

        public void SetOffset(int offset)
        {
            _Offset = offset;
        }
        public void PrependJoin(string s)
        {
            InsertJoin(0,s);
        }

        /// <summary>
        /// An index equal to or past the current count appends at the end instead of throwing.
        /// </summary>
        public void InsertJoin(int index, string s)
        {
            if (sb_join.Count> index)
            {
                sb_join.Insert(index, s);
            }
            else { 
                sb_join.Add(s);
            }
        }

        public void AppendJoin(string s)
        {
            sb_join.Add(s);
        }

        /// <summary>
        /// " , " goes before every item but the first. With UseNewLine, a line break also goes
        /// before each item, including the first. For example, "a" then "b" gives "a , b".
        /// </summary>
        public void AppendGroupBy(String s)
        {
            if (sb_groupby.Length>0)
            {
                sb_groupby.Append(" , ");
            }
            if (UseNewLine)
            {
                sb_groupby.AppendLine();
            }
            sb_groupby.Append(s);
        }


        public void AppendOrderBy(String s)
        {
            if (sb_orderby.Length > 0)
            {
                sb_orderby.Append(" , ");
            }
            if (UseNewLine)
            {
                sb_orderby.AppendLine();
            }

            sb_orderby.Append(s);
        }
        /// <summary>
        /// The text follows INSERT INTO directly, usually a table and column list. AppendValues
        /// supplies the text after VALUES.
        /// </summary>
        public void AppendInsert(string s)
        {
            TYP = DBQUERY_TYPE.INSERT;
            sb_insert.Append(s);
        }
        public void AppendValues(String s)
        {
            sb_values.Append(s);
        }

        public void SetUpdateTable(string tableName)
        {
            TYP = DBQUERY_TYPE.UPDATE;
            update_table = tableName;
        }
        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate field. The value is placed as raw
        /// SQL, so string literals need their own quotes or a :param placeholder.
        /// </summary>
        public void AddUpdateValue(string field, string value)
        {
            update_values.Add(field, value);
        }

        public void SetDeleteTable(string tableName)
        {
            TYP = DBQUERY_TYPE.DELETE;
            delete_table = tableName;
        }

        /// <summary>
        /// A duplicate name throws, because this uses Dictionary.Add. WITH entries are emitted only
        /// for SELECT.
        /// </summary>
        public void AddWith(string name,string sql)
        {
            with_clause.Add(name, sql);
        }
        private String userdefined = "";

        /// <summary>
        /// The text replaces all assembled clauses, but GetQuery still applies part and parameter
        /// substitution to it.
        /// </summary>
        public void SetQuery(string query)
        {
            TYP = DBQUERY_TYPE.USER_DEFINED;
            userdefined = query;
        }
        /// <summary>
        /// Each condition is wrapped in parentheses and ANDed, so OR inside one condition keeps its
        /// grouping. For example, "a=1" then "b=2 OR c=3" gives "(a=1) AND (b=2 OR c=3)". SELECT,
        /// UPDATE and DELETE share this buffer.
        /// </summary>
        public void AppendWhere(string s)
        {
            if (sb_where.Length>0)
            sb_where.Append(" AND ");

            sb_where.Append("(");
            sb_where.Append(s);
            sb_where.Append(")");
        }

        /// <summary>
        /// Keys are placeholder names without the colon. Values are the literal text that replaces
        /// them.
        /// </summary>
        Dictionary<string, String> _QueryParams = new Dictionary<string, String>();
        /// <summary>
        /// Keys are the names between the $$$ markers.
        /// </summary>
        Dictionary<string, String> _QueryParts = new Dictionary<string, String>();

        /// <summary>
        /// This overwrites any earlier value. The value is inserted verbatim, so quoting is up to
        /// the caller.
        /// </summary>
        public void SetParamValue(string name, string value)
        {
            if (_QueryParams.ContainsKey(name))
            {
                _QueryParams[name] = value;
            }
            else
            {
                _QueryParams.Add(name, value);
            }
        }

        /// <summary>
        /// DBNull is stored as the literal text null.
        /// </summary>
        public void SetParamValue(string name, DBNull value)
        {
            if (_QueryParams.ContainsKey(name))
            {
                _QueryParams[name] = "null";
            }
            else
            {
                _QueryParams.Add(name, "null");
            }
        }

        /// <summary>
        /// This registers the name with the text null only if it is absent, so unlike SetParamValue
        /// it never overwrites.
        /// </summary>
        public void AddParamName(string name)
        {
            if (!_QueryParams.ContainsKey(name))
            {
                AddParamName(name,"null");
            }
            
        }
        public void AddParamName(string name, string value)
        {
            if (!_QueryParams.ContainsKey(name))
            {
                _QueryParams.Add(name,value);
            }

        }

        public void SetQueryPart(string name, string value)
        {
            if (_QueryParts.ContainsKey(name))
            {
                _QueryParts[name] = value;
            }else
            {
                _QueryParts.Add(name, value);
            }
        }

        /// <summary>
        /// Every listed name gets the same value.
        /// </summary>
        public void SetQueryParts(List<string> names, string value)
        {
            foreach (var item in names)
            {
                SetQueryPart(item,value);
            }
        }

        /// <summary>
        /// With count true, the select list becomes COUNT(*) and ORDER BY and OFFSET are dropped,
        /// but LIMIT is still emitted.
        /// </summary>
        public string GetQuery(bool count = false)
        {
            StringBuilder query = new StringBuilder();
            string file;
            switch (TYP)
            {
                case DBQUERY_TYPE.SELECT:
                    // WITH is always the first text appended, so an empty buffer marks the first
                    // entry. For example, entries a and b give "WITH a AS ( … ), b AS ( … ) ".
                    if (with_clause.Count>0) {
                        foreach (var item in with_clause)
                        {
                            query.Append(query.Length == 0 ? "WITH " : ", ");
                            query.Append(item.Key);
                            query.Append(" AS ( ");
                            query.Append(item.Value);
                            query.Append(" )");
                        }
                        query.Append(" ");
                    }
                    
                    if (count)
                    {
                        query.Append("SELECT COUNT(*) ");
                    }
                    else
                    {
                        // An empty select list falls back to SELECT *.
                        if (sb_select.Count > 0)
                        {
                            query.Append("SELECT ");
                            if(this.UseNewLine)
                                 query.Append(String.Join("," + System.Environment.NewLine, sb_select.ToArray()));
                            else
                                 query.Append(String.Join(",", sb_select.ToArray()));
                        }
                        else
                        {
                            query.Append("SELECT ");
                            query.Append(" * ");
                        }
                    }
                    if (sb_from.Length>0)
                    {
                        query.Append(" FROM ");
                        query.Append(sb_from.ToString());
                    }
                    // The join text is padded with spaces on both sides because AppendFrom text
                    // carries no trailing space.
                    if (sb_join.Count>0)
                    {
                        query.Append(" ");
                        if (this.UseNewLine)
                            query.Append(String.Join(" " + System.Environment.NewLine, sb_join.ToArray()));
                        else
                            query.Append(String.Join(" ", sb_join.ToArray()));
                        query.Append(" ");
                    }
                    if (sb_where.Length>0)
                    {
                        query.Append(" WHERE ");
                        query.Append(sb_where.ToString());
                    }
                    if (sb_groupby.Length>0)
                    {
                        query.Append(" GROUP BY ");
                        query.Append(sb_groupby.ToString());
                    }
                    if (!count)
                        if (sb_orderby.Length > 0) {
                            query.Append(" ORDER BY ");
                            query.Append(sb_orderby.ToString());
                        }
                    if (_Limit>0)
                    {
                        query.Append(" LIMIT "+_Limit);
                    }
                    if (!count && _Offset > 0)
                    {
                        query.Append(" OFFSET " + _Offset);
                    }
                    break;
                case DBQUERY_TYPE.INSERT:
                    query.Append(" INSERT INTO ");
                    query.Append(sb_insert.ToString());
                    query.Append(" VALUES ");
                    query.Append(sb_values.ToString());
                    break;
                case DBQUERY_TYPE.UPDATE:
                    query.Append("UPDATE "); 
                    query.Append(update_table);
                    query.Append(" SET ");
                    // Pairs come out in dictionary enumeration order. If no values were added, the
                    // text ends at "SET ".
                    List<String> l = new List<String>();
                    foreach (var item in update_values)
                    {
                        l.Add(item.Key+" = "+item.Value);
                    }
                    query.Append(String.Join(",", l.ToArray()));
                    if (sb_where.Length > 0)
                    {
                        query.Append(" WHERE ");
                        query.Append(sb_where.ToString());
                    }
                    break;
                case DBQUERY_TYPE.DELETE:
                    query.Append("DELETE FROM "); 
                    query.Append( delete_table);
                    if (sb_where.Length > 0)
                    {
                        query.Append(" WHERE ");
                        query.Append(sb_where.ToString());
                    }
                    break;
                case DBQUERY_TYPE.USER_DEFINED:
                    query.Append(userdefined);
                    break;
            }
            file = query.ToString();

            // Parts are replaced before parameters, so a part's text may itself contain :name
            // placeholders that the next pass fills in.
            var S = new Regex(@"((\$\$\$(?<name>([\w\.]+))\$\$\$))");
            MatchEvaluator MS = new MatchEvaluator(this.PodmienQueryPart);
            file = S.Replace(file, MS);

            // A placeholder is a colon plus word characters or dots, followed by a comma,
            // whitespace, ')' or the end of the text. For example, ":id" in "x = :id)" matches,
            // but ":id;" does not.
            var r = new Regex(@"((:(?<name>([\w\.]*)))(?=([,\s\)]|$)))");
            MatchEvaluator m = new MatchEvaluator(this.PodmienParam);
            file = r.Replace(file, m);

            return file;
        }
        /// <summary>
        /// Unregistered names return the matched text unchanged, so the placeholder stays for later
        /// binding.
        /// </summary>
        public String PodmienParam(Match M)
        {
            var id = M.Groups["name"].Value;
            if (this._QueryParams.ContainsKey(id))
            {
                return this._QueryParams[id];
            }
            return M.Value;
        }
        /// <summary>
        /// An unregistered part name leaves the $$$name$$$ marker in place.
        /// </summary>
        public String PodmienQueryPart(Match M)
        {
            var id = M.Groups["name"].Value;
            if (this._QueryParts.ContainsKey(id))
            {
                return this._QueryParts[id];
            }
            return M.Value;
        }
    }
}
