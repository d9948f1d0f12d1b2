// Stand-in for the Bmob cloud tables: each table is persistentDataPath/bmob/<table>.json, a reply {"results":[rows]}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using engine.utils.bmob;
using UnityEngine;

namespace engine.utils.bmob
{
	public static class BmobTable
	{
		public static IEnumerable<JsonObject> Rows(string table)
		{
			return JsonNode.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "bmob", table + ".json")))["results"].AsArray().Select(r => r.AsObject());
		}

		public static string Reply(IEnumerable<JsonNode> rows)
		{
			return "{\"results\":[" + string.Join(",", rows.Select(r => r.ToJsonString())) + "]}";
		}
	}
}

namespace engine.utils.bmob.utils
{
	public static class BmobUtils
	{
		// where: field conditions, {"$gt": n} or a value; query: order=-a,b; at most 100 rows, the service's page size.
		public static IEnumerator Find(string table, string where, string query, Action<string, string> callback)
		{
			return Answer(() =>
			{
				var conditions = JsonNode.Parse(where).AsObject();
				var rows = BmobTable.Rows(table).Where(r => conditions.All(c => c.Value is JsonObject o ? Compare(r[c.Key], o["$gt"]) > 0 : Compare(r[c.Key], c.Value) == 0)).ToList();
				var order = Regex.Match(query, "order=([^&]*)").Groups[1].Value.Split(',', StringSplitOptions.RemoveEmptyEntries);
				rows.Sort((a, b) => order.Select(k => k.StartsWith("-") ? Compare(b[k.Substring(1)], a[k.Substring(1)]) : Compare(a[k], b[k])).FirstOrDefault(c => c != 0));
				return BmobTable.Reply(rows.Take(100));
			}, callback);
		}

		// The given form: select cols from table where field='value'.
		public static IEnumerator Sql(string bql, string values, Action<string, string> callback)
		{
			return Answer(() =>
			{
				var m = Regex.Match(bql, "^select ([\\w,]+) from (\\w+) where (\\w+)='([^']*)'$");
				// Any other form reaches the callback as an error here, though the Bmob service
				// accepts a wider BQL.
				if (!m.Success) throw new FormatException("BQL not understood: " + bql);
				var columns = m.Groups[1].Value.Split(',');
				var rows = BmobTable.Rows(m.Groups[2].Value).Where(r => r[m.Groups[3].Value]?.ToString() == m.Groups[4].Value);
				return BmobTable.Reply(rows.Select(r => new JsonObject(columns.Select(c => KeyValuePair.Create(c, r[c]?.DeepClone())))));
			}, callback);
		}

		static IEnumerator Answer(Func<string> reply, Action<string, string> callback)
		{
			string txt = "", err = "";
			try
			{
				txt = reply();
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			callback(txt, err);
			yield break;
		}

		static int Compare(JsonNode a, JsonNode b)
		{
			return a is JsonValue x && x.TryGetValue(out double m) && b is JsonValue y && y.TryGetValue(out double n) ? m.CompareTo(n) : string.CompareOrdinal(a?.ToString(), b?.ToString());
		}
	}
}
