/*
 * Defines offer conditions and a SQLite store of sessions, offer impressions, purchases and
 * touches, and evaluates condition queries against it. Each operation opens the database file,
 * runs its statement and closes it; helpers such as GetLastInsertedId rely on the caller's
 * connection still being open. RecordStartSession inserts a Sessions row whose id later records
 * carry, and purchases attach to the last recorded offer. After any session lookup or insert
 * fails, INIT_SESSION_ERROR stays set and the recording methods that check it do nothing.
 */
using System;
using System.Collections.Generic;

// ================ Classes ================

[Serializable()]
public class ConditionItem {
	/// <summary>
	/// A condition pairs a SQL query, expected to return an integer column named result, with an
	/// operator and a target value; GetDB_Value runs the query and CheckOfferCondition compares the
	/// two. value starts at 0.
	/// </summary>
	public ConditionItem(){
		query = null;
		op = null;
	}
	public string query {
		get ;
		set ;
	}
	public string op {
		get ;
		set;
	}
	public int value {
		get ;
		set;
	}

}

[Serializable()]
public class Database {
	private SQLiteDB sqLiteDb;
	private const string FILE_NAME = "data6.db";
	
	/// <summary>
	/// Session id and start time stay -1 until RecordStartSession sets them; the start time is Unix
	/// seconds.
	/// </summary>
	private int CurrentSessionId ;
	private int CurrentSessionStartedAt ;
	/// <summary>
	/// Id of the newest Offers row inserted by this object; RecordPurchase records nothing while it
	/// is still -1.
	/// </summary>
	private int LastShowedOfferId ;
	/// <summary>
	/// Set on any failed session lookup or insert and never cleared here, so offers, purchases and
	/// touches stop being recorded afterwards.
	/// </summary>
	private bool INIT_SESSION_ERROR = false;
	
	/// <summary>
	/// Run in order by CreateTablesQuery; IF NOT EXISTS lets them run on every construction without
	/// altering existing tables or data.
	/// </summary>
	private string [] QUERY_INIT_DB_ARR  = new string [] {
			"PRAGMA foreign_keys = off;",
			
			"CREATE TABLE IF NOT EXISTS Purchases (id INTEGER PRIMARY KEY AUTOINCREMENT, session_id INTEGER REFERENCES Sessions (id), offer_id INTEGER REFERENCES Offers (id), product_id TEXT, status INTEGER DEFAULT (-1), inserted_at INTEGER DEFAULT (strftime('%s', 'now')));",
			
			"CREATE TABLE IF NOT EXISTS Touches (id INTEGER PRIMARY KEY AUTOINCREMENT, session_id INTEGER REFERENCES Sessions (id), type_id INTEGER, extra_data_1 TEXT, extra_data_2 TEXT, extra_data_3 TEXT, inserted_at INTEGER DEFAULT (strftime('%s', 'now')));",
			
			"CREATE TABLE IF NOT EXISTS Sessions (id INTEGER PRIMARY KEY AUTOINCREMENT, started_at INTEGER, ended_at INTEGER DEFAULT (0), duration INTEGER DEFAULT (0), passed_since_previous INTEGER, launch_day INTEGER, launch_num INTEGER);",
			
			"CREATE TABLE IF NOT EXISTS Offers (id INTEGER PRIMARY KEY AUTOINCREMENT, session_id INTEGER REFERENCES Sessions (id), config_id TEXT, sequence_id TEXT, category_id TEXT, location_id INTEGER, type INTEGER, price_tier INTEGER, game_balance INTEGER, user_action INTEGER DEFAULT (0), converted INTEGER DEFAULT (0), appeared_at INTEGER DEFAULT (strftime('%s', 'now')));",
			
			"CREATE INDEX IF NOT EXISTS type_id_idex ON Touches (type_id);",
			
			"PRAGMA foreign_keys = on;"
		};
	
	public Database() {
		sqLiteDb = new SQLiteDB();
		CurrentSessionId = -1;
		CurrentSessionStartedAt = -1;
		LastShowedOfferId = -1;
		Initialize();
	}
	
	public bool CheckOfferCondition(ConditionItem condition){

		bool allowed = false;
		// GetDB_Value reports a missing query or a failed read as success 0, which denies the
		// condition.
		Dictionary<string,int> res = GetDB_Value(condition);
		
		if (res["success"] == 0) {
			return allowed;
		} 
		
		allowed = OffersUtils.Compare<int>(condition.op, res["value"], condition.value);
		return allowed;
	}
	
	/// <summary>
	/// Wraps the given query in EXISTS so only whether it returns any row matters; an empty query
	/// or any failure yields false.
	/// </summary>
	public bool CheckOfferCondition(string select){
		bool allowed = false;
		if (string.IsNullOrEmpty(select)){
			Analytic.SendEvent(string.Format("ERROR: CheckOfferCondition - empty query _{0}",""));
			return allowed;
		}
			
				
		SQLiteQuery result = null;
		try{
			Open();
			// Semicolons become spaces so a trailing semicolon on the supplied query cannot end
			// the statement inside the EXISTS parentheses.
			string _select = string.Format("SELECT CASE WHEN EXISTS ({0}) THEN CAST(1 AS BIT) ELSE CAST(0 AS BIT) END AS 'allowed';",select.Replace(';',' '));

			result = new SQLiteQuery(sqLiteDb,_select);
			result.Step();
			
			// The CASE yields 1 when the subquery has a row and 0 otherwise, read back under the
			// alias allowed.
			allowed = (1 == result.GetInteger("allowed"));
			Logger.LogFormat("CheckOfferCondition - result {0}", Logger.Categories.DATABASE, allowed);
			result.Release();
		} catch (Exception ex) {
			if (result != null)
				result.Release();
			Logger.LogErrorFormat("FAILURE: CheckOfferCondition_at {0}", Logger.Categories.DATABASE, ex.Message);
			Analytic.SendEvent(string.Format("CheckOfferCondition _{0}",ex.Message));
		} finally {
			Close();
		}
		return allowed;
	}

	/// <summary>
	/// Returns an unstepped query over the newest numRows offers of the given type, or null when
	/// numRows is 0 or preparation fails; on success the connection stays open for the caller.
	/// </summary>
	public SQLiteQuery GetOffersHistory(int numRows, int type){

		SQLiteQuery result = null;
		
		if (numRows == 0){
			Analytic.SendEvent(string.Format("ERROR: GetOffersHistory - empty numRows _{0}",""));
			return result;
		}

		try{
			Open();
			// Rows inserted by the RecordOfferShow overload without a type column have NULL type,
			// so they never match this filter.
			string _query = string.Format("SELECT * FROM Offers WHERE type = ? ORDER BY id DESC LIMIT {0} ;",numRows);
			result = new SQLiteQuery(sqLiteDb,_query);
			result.Bind(type);

		}catch(Exception ex){
			Close();
			result = null;
			Logger.LogErrorFormat("FAILURE: GetOffersHistory {0}", Logger.Categories.DATABASE, ex.Message );
			Analytic.SendEvent(string.Format("GetOffersHistory _{0}",ex.Message));
		}
		
		return result;
	}
	
	/// <summary>
	/// All conditions must pass: the loop returns false at the first failing one, an empty list
	/// gives false, and a null list throws inside the try and also gives false.
	/// </summary>
	public bool IsQueriesListAllowed(List<ConditionItem> conditionItems){
		bool allowed = false;
		try {
			if (conditionItems.Count == 0){
				Analytic.SendEvent(string.Format("ERROR: IsQueriesListAllowed - empty query _{0}",""));
				return allowed;
			}
			
			foreach (var item in conditionItems) 
			{
				allowed = CheckOfferCondition(item);
				if(!allowed) 
					return allowed;
			}
			allowed = true;
		}catch(Exception ex){
			allowed = false;
			Logger.LogErrorFormat("FAILURE: IsQueriesListAllowed {0}", Logger.Categories.DATABASE, ex.Message );
			Analytic.SendEvent(string.Format("IsQueriesListAllowed _{0}",ex.Message));
		}
		return allowed;
	}

	public void RecordEndSession() {
		
		// Seconds since the Unix epoch, truncated to int, the same clock RecordStartSession uses,
		// so duration is plain subtraction: started 1000, now 1600 gives 600.
		int now = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
		int _duration = now - CurrentSessionStartedAt;
		try {
			Open();
			// Before RecordStartSession both fields are still -1, so the update targets id -1,
			// which no autoincrement key matches.
			string _query = string.Format("UPDATE Sessions SET ended_at = {0}, duration = {1} WHERE id = {2};",now,_duration, CurrentSessionId);
			SQLiteQuery sqlQuery = new SQLiteQuery(sqLiteDb,_query);
			
			sqlQuery.Step();
			sqlQuery.Release();
		} catch (Exception ex) {
			Logger.LogErrorFormat("FAILURE: RecordEndSession {0}", Logger.Categories.DATABASE, ex.Message);
			Analytic.SendEvent(string.Format("RecordEndSession _{0}",ex.Message));
		} finally {
			Close();
		}
	}
	
	/// <summary>
	/// Inserts one Offers row for the current session from an offer item and sets LastShowedOfferId
	/// to its new id, so later purchases link to this offer.
	/// </summary>
	public void RecordOfferShow(OfferItem offer, ScenarioLocation location_id, ProductInfo product, long game_balance, int user_action, int converted){

		if (INIT_SESSION_ERROR)
			return;
		try {
			Open();
			LogObject("RecordOfferShow OfferItem ", offer);
			LogObject("RecordOfferShow product ", product);
			LogObject("RecordOfferShow game_balance ", game_balance);
			LogObject("RecordOfferShow user_action ", user_action);
			LogObject("RecordOfferShow CurrentSessionId ", CurrentSessionId);
			// Price tier stays -1 when no product is given; otherwise OffersUtils.GetTierNum
			// derives it from the product's real_product_is.
			int tierNum = -1;
			if(product != null){
				tierNum = OffersUtils.GetTierNum(product.real_product_is);
				LogObject("RecordOfferShow product.real_product_is ", product.real_product_is);
			}
			LogObject("RecordOfferShow tierNum ", tierNum);

			// EscapeText keeps each text field inside its double-quoted literal, and CategoryType
			// fills the type column GetOffersHistory filters on. The unbound ? leaves id NULL, so
			// SQLite assigns the next key.
			string _query = string.Format("INSERT INTO Offers (id, session_id , config_id, sequence_id, category_id, location_id, type,  price_tier, game_balance, user_action, converted) VALUES (? , {0} , \"{1}\" , \"{2}\" , \"{3}\", {4}, {5}, {6}, {7}, {8} , {9});",
			                              CurrentSessionId,
			                              EscapeText(offer.Id), EscapeText(offer.Sequence), EscapeText(offer.Category),
			                              (int)location_id,
			                              offer.CategoryType,
			                              tierNum,
			                              game_balance,
			                              user_action,
			                              converted);
			SQLiteQuery sqlQuery = new SQLiteQuery(sqLiteDb,_query);
			
			sqlQuery.Step();
			// Read before Close, because last_insert_rowid only reports inserts made on the
			// connection that is still open.
			LastShowedOfferId = GetLastInsertedId();
			Logger.LogFormat("NOTICE: RecordOfferShow LastOfferShowed {0}", Logger.Categories.DATABASE, LastShowedOfferId );
			sqlQuery.Release();
		} catch (Exception ex) {
			Logger.LogErrorFormat("FAILURE: RecordOfferShow {0}", Logger.Categories.DATABASE, ex.Message );
			Analytic.SendEvent(string.Format("RecordOfferShow _{0}",ex.Message));
		} finally {
			Close();
		}
	}
	
	/// <summary>
	/// Like the other overload but with explicit fields and a caller-supplied price tier, and
	/// without the type column, which therefore stays NULL.
	/// </summary>
	public void RecordOfferShow(string config_id, string secuence_id, string category_id, ScenarioLocation location_id,
	                            int price_tier, long game_balance, int user_action, int converted) {
		if (INIT_SESSION_ERROR)
			return;
		try {
			Open();
			string _query = string.Format("INSERT INTO Offers (id, session_id , config_id, sequence_id, category_id, location_id, price_tier, game_balance, user_action, converted) VALUES (? , {0} , \"{1}\" , \"{2}\" , \"{3}\", {4}, {5}, {6}, {7}, {8});",
			                              CurrentSessionId,
			                              EscapeText(config_id), EscapeText(secuence_id), EscapeText(category_id),
			                              (int)location_id,
			                              price_tier,
			                              game_balance,
			                              user_action,
			                              converted);
			SQLiteQuery sqlQuery = new SQLiteQuery(sqLiteDb,_query);

			sqlQuery.Step();
			LastShowedOfferId = GetLastInsertedId();
			Logger.LogFormat("NOTICE: RecordOfferShow LastOfferShowed {0}", Logger.Categories.DATABASE, LastShowedOfferId );
			sqlQuery.Release();
		} catch (Exception ex) {
			Logger.LogErrorFormat("FAILURE: RecordOfferShow {0}", Logger.Categories.DATABASE, ex.Message );
			Analytic.SendEvent(string.Format("RecordOfferShow _{0}",ex.Message));
		} finally {
			Close();
		}
	}
	
	/// <summary>
	/// Links the purchase to the current session and the most recently recorded offer; with no
	/// offer recorded yet it is skipped.
	/// </summary>
	public void RecordPurchase(string productId, int status) {
		if (INIT_SESSION_ERROR)
			return;
		
		if (LastShowedOfferId == -1)
			return;

		try {
			Open();
			string _query = string.Format("INSERT INTO Purchases (id, session_id , offer_id, product_id, status) VALUES (? , {0} , {1} , \"{2}\" , {3});",
			                              CurrentSessionId, LastShowedOfferId, EscapeText(productId), status);
			SQLiteQuery sqlQuery = new SQLiteQuery(sqLiteDb,_query);
			
			sqlQuery.Step();
			sqlQuery.Release();
		} catch (Exception ex) {
			Logger.LogErrorFormat("FAILURE: RecordPurchase {0}", Logger.Categories.DATABASE, ex.Message );
			Analytic.SendEvent(string.Format("RecordPurchase _{0}",ex.Message));
		} finally {
			Close();
		}

	}

	/// <summary>
	/// The start time must be stamped first because GetAbsenceInterval subtracts the previous end
	/// from it; if its lookups set INIT_SESSION_ERROR, no Sessions row is inserted.
	/// </summary>
	public void RecordStartSession(int launch_day, int launch_num) {
		
		CurrentSessionStartedAt = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
		int interval = GetAbsenceInterval();
		
		if (INIT_SESSION_ERROR) {
			Logger.LogError("FAILURE: RecordStarSession:GetAbsenceInterval - no session will be recorded", Logger.Categories.DATABASE);
			Analytic.SendEvent("RecordStarSession:GetAbsenceInterval- no session will be recorded");
			return;
		}
		
		PushStartSessionRecord(CurrentSessionStartedAt,interval,launch_day,launch_num);
	}
	
	public void RecordTouch(int type){
		if (INIT_SESSION_ERROR)
			return;
		try {
			Open();
			string _query = string.Format("INSERT INTO Touches (id, session_id , type_id) VALUES (? , {0} , {1} );",CurrentSessionId, type);
			SQLiteQuery sqlQuery = new SQLiteQuery(sqLiteDb,_query);
			
			sqlQuery.Step();
			sqlQuery.Release();
		} catch (Exception ex) {
			Logger.LogErrorFormat("FAILURE: RecordTouch {0}", Logger.Categories.DATABASE, ex.Message );
			Analytic.SendEvent(string.Format("RecordTouch _{0}",ex.Message));
		} finally {
			Close();
		}
	}

	/// <summary>
	/// Each statement is stepped until Step returns false, then released. A throw here skips this
	/// Close, so Initialize closes again in its finally.
	/// </summary>
	private void CreateTablesQuery(){
		Open();
		foreach (var query in QUERY_INIT_DB_ARR) {
			SQLiteQuery sqlQuery = new SQLiteQuery(sqLiteDb,query);
			
			while(sqlQuery.Step()){
			}
			sqlQuery.Release();
		}
		Close();
	}
	
	/// <summary>
	/// Doubles each double quote so a value stays one double-quoted SQL literal: a"b becomes a""b.
	/// Null stays null, which string.Format turns into an empty literal.
	/// </summary>
	private static string EscapeText(string value) {
		if (value == null)
			return null;
		return value.Replace("\"", "\"\"");
	}
	
	/// <summary>
	/// Returns 0 on the first launch, -1 when the previous end cannot be read, otherwise the gap:
	/// start 5000 after an end of 4200 gives 800.
	/// </summary>
	private int GetAbsenceInterval() {
		
		int interval = -1;
		
		if (IsFirstSessionLaunch()){
			interval = 0;
			return interval;
		}
		
		int LastSessionEnd = GetLastSessionEnd();
		if (LastSessionEnd == -1)
			return interval;
		
		interval = CurrentSessionStartedAt - LastSessionEnd;
		
		return interval;
	}
	
	/// <summary>
	/// Runs condition.query and reads its integer column result into value, setting success to 1
	/// only when every step succeeds; otherwise both entries stay 0.
	/// </summary>
	private Dictionary<string,int> GetDB_Value(ConditionItem condition){
		Dictionary<string,int> res = new Dictionary<string,int>();
		
		res.Add("success",0);
		res.Add("value",0);
		SQLiteQuery result = null;
		try {
			if (string.IsNullOrEmpty(condition.query)){
				Analytic.SendEvent(string.Format("ERROR: CheckOfferCondition - empty query _{0}",""));
				return res;
			} 
			
			Open();
			result = new SQLiteQuery(sqLiteDb,condition.query);
			result.Step();
			res["value"] = result.GetInteger("result");
			res["success"] = 1;
			Logger.LogFormat("CheckOfferCondition - result {0}", Logger.Categories.DATABASE, res);
			result.Release();
		} catch (Exception ex) {
			if (result != null)
				result.Release();
			Logger.LogErrorFormat("FAILURE: GetDB_Value {0}", Logger.Categories.DATABASE, ex.Message );
			Analytic.SendEvent(string.Format("GetDB_Value _{0}",ex.Message));
		} finally {
			Close();
		}
		return res;
	}
	/// <summary>
	/// Uses the connection already opened by the caller and leaves it open; on failure returns -1
	/// and sets INIT_SESSION_ERROR.
	/// </summary>
	private int GetLastInsertedId() {
		int lastInserted = -1;
		try {
			string _query = "SELECT last_insert_rowid() AS id;";
			SQLiteQuery result = new SQLiteQuery(sqLiteDb,_query);
			
			result.Step();
			lastInserted = result.GetInteger("id");
			result.Release();
			
		} catch (Exception ex) {
			Logger.LogErrorFormat("FAILURE: GetLastSessionEnd {0}", Logger.Categories.DATABASE, ex.Message);
			Analytic.SendEvent(string.Format("GetLastSessionEnd_{0}",ex.Message));
			INIT_SESSION_ERROR = true;
		}
		return lastInserted;
	}
	
	private int GetLastSessionEnd() {
		
		int LastSessionEnd = -1;
		try {
			Open();
			// A session that never recorded its end (ended_at 0) counts from its start.
			string _query = "SELECT MAX(started_at, ended_at) AS last_end FROM Sessions ORDER BY id DESC LIMIT 1;";
			SQLiteQuery result = new SQLiteQuery(sqLiteDb,_query);	
			
			result.Step();
			LastSessionEnd = result.GetInteger("last_end");
			result.Release();
		} catch (Exception ex) {
			Logger.LogErrorFormat("FAILURE: GetLastSessionEnd {0}", Logger.Categories.DATABASE, ex.Message);
			Analytic.SendEvent(string.Format("GetLastSessionEnd_{0}",ex.Message));
			INIT_SESSION_ERROR = true;
		} finally {
			Close();
		}
		
		return LastSessionEnd;
		
	}
	
	/// <summary>
	/// Joins one EXISTS check per query with INTERSECT; each yields one row, 0 or 1, named met, so
	/// 1,1 gives 1, 0,0 gives 0 and 1,0 gives no row. An empty list returns null.
	/// </summary>
	private string GetQueriesIntersection(List<string> queriesList) {
		string final_query = null;
		
		bool first = true;
		string base_query = "SELECT CASE WHEN EXISTS ( {0} ) THEN CAST(1 AS BIT) ELSE CAST(0 AS BIT) END AS 'met'";
		
		try {
			foreach (var query in queriesList) {
				string q_str = string.Format(base_query,query);
				
				if (first) {
					first = false;
					final_query += q_str;
				} else {
					final_query += " INTERSECT "+ q_str;
				}
				
				final_query = final_query.Replace(';',' ');
				
			}
		} catch (Exception ex) {
			Logger.LogErrorFormat("FAILURE: GetQueriesIntersection {0}", Logger.Categories.DATABASE, ex.Message);
			Analytic.SendEvent(string.Format("GetQueriesIntersection _{0}",ex.Message));
		}
		
		return final_query;
	}
	
	/// <summary>
	/// Table creation errors are logged and swallowed, so construction still succeeds; the finally
	/// Close covers a throw inside CreateTablesQuery.
	/// </summary>
	private void Initialize(){
		try {
			CreateTablesQuery();
		} catch (Exception e) {
			Logger.LogErrorFormat("Failed to create tables with error {0}", Logger.Categories.DATABASE, e.Message);
		} finally {
			Close();
		}
	}
	
	private bool IsFirstSessionLaunch(){
		
		bool result = false;
		
		try {
			
			Open();
			
			string _query = "SELECT Count(*) as num_rows FROM Sessions;";
			SQLiteQuery sqlQuery = new SQLiteQuery(sqLiteDb, _query);
			
			sqlQuery.Step();
			
			int numLines = sqlQuery.GetInteger("num_rows");
			
			Logger.LogFormat("NOTICE: IsFirstSessionLaunch num_rows {0}", Logger.Categories.DATABASE, numLines);
			
			result = (0 == numLines);
			
			sqlQuery.Release();
		} catch (Exception ex) {
			Logger.LogErrorFormat("FAILURE: PushStartSessionRecordstarted_at {0}", Logger.Categories.DATABASE, ex.Message); 
			Analytic.SendEvent(string.Format("PushStartSessionRecordstarted_at _{0}",ex.Message));
			INIT_SESSION_ERROR = true;
		} finally {
			Close();
		}
		
		return result;
	}
	
	private void LogObject(string objName, object Obj) {
		
		var ser = new JSONDataSerializer();
		Logger.LogFormat("================ {0} BEGIN ===>>>>>>>>>", Logger.Categories.DATABASE, objName);
		Logger.LogFormat("{0}", Logger.Categories.DATABASE, ser.Serialize(Obj));
		Logger.LogFormat("<<<<<<<<<<<<==== {0} END ===========", Logger.Categories.DATABASE, objName);
		
	}
	
	private void Open(){
		string db_file = string.Format("{0}/{1}",UnityEngine.Application.persistentDataPath,FILE_NAME);
		Logger.LogFormat("DB File Path {0}", Logger.Categories.DATABASE, db_file);
		sqLiteDb.Open(db_file);
	}
	
	private void Close(){
		sqLiteDb.Close();
	}
	
	/// <summary>
	/// Inserts the Sessions row and keeps its generated id in CurrentSessionId for later records;
	/// ended_at and duration start at 0 until RecordEndSession updates them.
	/// </summary>
	private void PushStartSessionRecord(int started_at, int since_last_interval, int launch_day, int launch_num){
		try {			
			Open();
			
			string _query = string.Format("INSERT INTO Sessions (id, started_at , passed_since_previous, launch_day, launch_num) VALUES (? , {0} , {1} , {2} , {3});",
			                              started_at,
			                              since_last_interval,
			                              launch_day,
			                              launch_num);
			
			SQLiteQuery iQuery = new SQLiteQuery(sqLiteDb,_query);
			
			iQuery.Step();
			CurrentSessionId = GetLastInsertedId();
			Logger.LogFormat("NOTICE: PushStartSessionRecord CurrentSessionId {0}", Logger.Categories.DATABASE, CurrentSessionId );
			iQuery.Release();
		} catch (Exception ex) {
			Logger.LogErrorFormat("FAILURE: PushStartSessionRecordstarted_at {0}", Logger.Categories.DATABASE, ex.Message); 
			Analytic.SendEvent(string.Format("PushStartSessionRecordstarted_at _{0}",ex.Message));
			INIT_SESSION_ERROR = true;
		} finally {
			Close();
		}
	}
	
}
