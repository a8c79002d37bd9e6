// Stand-in of the vendor's native GEM300 driver: the e30 part (GEM tables, reports, alarms, host commands, spool, trace).
#include "ezgem.h"
#include <cstring>
#include <cstdlib>
#include <fstream>

#define LOCK if (!p) return ERR_INVALID_OBJECT; std::lock_guard<std::recursive_mutex> lk(p->mu); E30 &e = p->e30; (void)e;
#define LOCKV if (!p) return; std::lock_guard<std::recursive_mutex> lk(p->mu); E30 &e = p->e30; (void)e;

static const Item &sub(const Item &it, size_t k)   // sub item k, or an empty item
{
	static const Item nil;
	return k < it.list.size() ? it.list[k] : nil;
}
static std::vector<std::string> split(const std::string &s)   // comma list, trimmed, empty parts dropped
{
	std::vector<std::string> v; size_t a = 0;
	while (a <= s.size()) {
		size_t b = s.find(',', a); if (b == std::string::npos) b = s.size();
		std::string t = s.substr(a, b - a);
		t.erase(0, t.find_first_not_of(" \t")); t.erase(t.find_last_not_of(" \t") + 1);
		if (!t.empty()) v.push_back(t);
		a = b + 1;
	}
	return v;
}
static Item B1(int v) { return B(std::string(1, (char)v)); }
static void ack(CEZGem300 *g, Msg &m, int v) { Item b = B1(v); ez_reply(g, m, &b); }
// ids that exist: the app's tables, and the GEM300 parts' own (events 13xx..20xx, the STS DVIDs 2540..2547 e90 sets)
static bool knownCeid(E30 &e, int id) { return e.ceids.count(id) || (id >= 1300 && id < 2100); }
static bool knownVid(E30 &e, int id) { return e.svids.count(id) || e.ecids.count(id) || (id >= 2540 && id <= 2547); }

// The item a stored message holds: what was built (top level) or its body.
static Item msgItem(Msg *m)
{
	if (!m) return L();
	if (!m->top.empty()) return m->top.size() == 1 ? m->top[0] : L(m->top);
	if (m->hasBody) return m->body;
	return L();
}

// A variable's value as an item of its declared format.
static Item varItem(CEZGem300 *g, int id, const E30::Var &v)
{
	std::string f = v.fmt; for (auto &c : f) c = toupper(c);
	std::string base = f.substr(0, f.find(' '));
	if (base == "OBJECT") return msgItem(ez_msg(g, id));
	if (base == "A" || base.empty()) return A(v.value);
	std::vector<std::string> vals = split(v.value);
	if (base == "L") { std::vector<Item> l; for (auto &s : vals) l.push_back(A(s)); return L(l); }
	if (base == "BINARY" || base == "B") return num(F_B, vals);
	if (base == "BOOL" || base == "BOOLEAN") return num(F_BOOL, vals);
	static const std::map<std::string, int> codes = { {"U1", F_U1}, {"U2", F_U2}, {"U4", F_U4}, {"U8", F_U8},
		{"I1", F_I1}, {"I2", F_I2}, {"I4", F_I4}, {"I8", F_I8}, {"F4", F_F4}, {"F8", F_F8} };
	auto c = codes.find(base);
	return c == codes.end() ? A(v.value) : num(c->second, vals);
}
// A VID's item: an SV, else an EC, else an empty list.
static Item vidItem(CEZGem300 *g, int vid, bool sv = true, bool ec = true)
{
	E30 &e = g->e30;
	if (sv && e.svids.count(vid)) return varItem(g, vid, e.svids[vid]);
	if (ec && e.ecids.count(vid)) return varItem(g, vid, e.ecids[vid]);
	return L();
}

// Send now when communicating, else spool (S6F11, S5F1).
static int deliver(CEZGem300 *g, const SecsMsg &m)
{
	E30 &e = g->e30;
	if (g->communicating && g->selected) return ez_send(g, m);
	if (!e.spoolOn) return ERR_NOT_CONNECTED;
	e.spoolActual++;
	if (e.maxSpool && e.spool.size() >= e.maxSpool) {
		if (!e.overwrite) { ez_event(g, 1041, (int32_t)e.spool.size()); return ERR_NO_SPACE; }
		e.spool.pop_front();
	}
	e.spool.push_back(m);
	if (e.spool.size() == 1) { e.spoolStart = ez_now(g); e.spoolFull.clear(); }
	ez_event(g, 1040, (int32_t)e.spool.size());
	if (e.maxSpool && e.spool.size() >= e.maxSpool) {
		if (e.spoolFull.empty()) e.spoolFull = ez_now(g);
		ez_event(g, 1041, (int32_t)e.spool.size());
	}
	return 0;
}
static void spoolEmptied(E30 &e) { if (e.spool.empty()) { e.spoolStart.clear(); e.spoolFull.clear(); e.spoolActual = 0; } }

int e30_send_event(CEZGem300 *g, int ceid)
{
	E30 &e = g->e30;
	if (!e.allEnabled && !e.enabled.count(ceid)) return 0;
	std::vector<Item> rpts;
	auto l = e.links.find(ceid);
	if (l != e.links.end())
		for (int r : l->second) {
			std::vector<Item> vals;
			for (int v : e.reports[r]) vals.push_back(vidItem(g, v));
			rpts.push_back(L({U4(r), L(vals)}));
		}
	SecsMsg m; m.s = 6; m.f = 11; m.w = true; m.dev = g->deviceId; m.hasBody = true;
	m.body = L({U4(++e.dataId), U4(ceid), L(rpts)});
	return deliver(g, m);
}

void e30_set_sv(CEZGem300 *g, int svid, const std::string &v)
{
	auto &s = g->e30.svids[svid];
	if (s.fmt.empty()) s.fmt = "A";
	s.value = v;
}

void e30_on_communicating(CEZGem300 *g) {}   // the spool waits for the host's S6F23

bool e30_on_msg(CEZGem300 *g, int msgId, Msg &m)
{
	E30 &e = g->e30;
	int sf = m.s * 1000 + m.f;
	bool own = !g->autoReplyOff.count(sf);
	const Item &b = m.body;
	switch (sf) {
	case 1003: case 2013: {   // SV / EC values
		if (!own) return false;
		bool sv = sf == 1003; std::vector<Item> v;
		if (b.list.empty()) {
			for (auto &x : sv ? e.svids : e.ecids) v.push_back(varItem(g, x.first, x.second));
		} else for (auto &x : b.list) v.push_back(vidItem(g, (int)x.i(), sv, !sv));
		Item r = L(v); ez_reply(g, m, &r);
		return true;
	}
	case 2017: { if (!own) return false; Item r = A(ez_now(g)); ez_reply(g, m, &r); return true; }
	case 2033: {   // define reports
		if (!own) return false;
		const Item &rl = sub(b, 1);
		for (auto &r : rl.list) for (auto &x : sub(r, 1).list) if (!knownVid(e, (int)x.i())) { ack(g, m, 4); return true; }   // DRACK 4: VID unknown
		if (rl.list.empty()) { e.reports.clear(); e.links.clear(); }
		for (auto &r : rl.list) {
			int id = (int)sub(r, 0).i();
			if (sub(r, 1).list.empty()) {
				e.reports.erase(id);
				for (auto &l : e.links) { auto &v = l.second; for (size_t k = v.size(); k-- > 0;) if (v[k] == id) v.erase(v.begin() + k); }
			} else { auto &v = e.reports[id]; v.clear(); for (auto &x : sub(r, 1).list) v.push_back((int)x.i()); }
		}
		ack(g, m, 0); return true;
	}
	case 2035: {   // link reports to events
		if (!own) return false;
		for (auto &c : sub(b, 1).list) if (!knownCeid(e, (int)sub(c, 0).i())) { ack(g, m, 4); return true; }   // LRACK 4: CEID unknown
		for (auto &c : sub(b, 1).list) {
			int ceid = (int)sub(c, 0).i(); std::vector<int> v;
			for (auto &x : sub(c, 1).list) v.push_back((int)x.i());
			if (v.empty()) e.links.erase(ceid); else e.links[ceid] = v;
		}
		ack(g, m, 0); return true;
	}
	case 2037: {   // enable / disable events
		if (!own) return false;
		bool on = sub(b, 0).i() != 0; const Item &cl = sub(b, 1);
		for (auto &x : cl.list) if (!knownCeid(e, (int)x.i())) { ack(g, m, 1); return true; }   // ERACK 1: CEID unknown
		if (cl.list.empty()) { e.allEnabled = on; e.enabled.clear(); }
		else {
			if (!on && e.allEnabled) { e.allEnabled = false; for (auto &c : e.ceids) e.enabled.insert(c.first); for (auto &c : e.links) e.enabled.insert(c.first); }
			for (auto &x : cl.list) if (on) e.enabled.insert((int)x.i()); else e.enabled.erase((int)x.i());
		}
		ack(g, m, 0); return true;
	}
	case 2041: {   // remote command
		if (e.rcmds.count(sub(b, 0).text())) { ez_event(g, 1030, msgId); return true; }
		if (!own) return false;
		Item r = L({B1(1), L()}); ez_reply(g, m, &r);
		return true;
	}
	case 2015: e.cur[msgId] = 0; ez_event(g, 1015, msgId); return true;
	case 10003: case 10005:
		e.cur[msgId] = 0; ez_event(g, 1050, msgId);
		if (own) ack(g, m, 0);
		return true;
	case 2023: {   // trace: stored, no sampling
		int trid = (int)sub(b, 0).i();
		E30::Trace &t = e.traces[trid];
		t.dsper = sub(b, 1).text(); t.totsmp = (int)sub(b, 2).i(); t.repgsz = (int)sub(b, 3).i();
		t.svids.clear(); for (auto &x : sub(b, 4).list) t.svids.push_back((int)x.i());
		ez_event(g, t.totsmp == 0 ? 1022 : 1021, trid);
		if (own) ack(g, m, 0);
		return true;
	}
	case 6023: {   // spooled data: 0 transmit, 1 purge
		if (!own) return false;
		if (b.i() == 0) {   // the body is RSDC itself
			size_t n = e.maxTransmit ? std::min<size_t>(e.maxTransmit, e.spool.size()) : e.spool.size();
			ack(g, m, 0);
			for (size_t k = 0; k < n; k++) { SecsMsg s = e.spool.front(); e.spool.pop_front(); ez_send(g, s); }
		} else { e.spool.clear(); ack(g, m, 0); }
		spoolEmptied(e);
		return true;
	}
	}
	return false;
}

// ---- exports ----
EZ_API int EZ300SetModelName(CEZGem300 *p, const char *s) { LOCK p->model = str(s); return 0; }
EZ_API int EZ300SetSoftRev(CEZGem300 *p, const char *s) { LOCK p->softRev = str(s); return 0; }
EZ_API int EZ300SetFormatFile(CEZGem300 *p, const char *s) { LOCK p->formatFile = str(s); return 0; }
EZ_API int EZ300AddCEID(CEZGem300 *p, int id, const char *name, const char *) { LOCK e.ceids[id] = str(name); return 0; }
EZ_API int EZ300AddSVID(CEZGem300 *p, int id, const char *name, const char *fmt, const char *unit)
{
	LOCK auto &v = e.svids[id];
	v.name = str(name); v.fmt = str(fmt); v.unit = str(unit);
	return 0;
}
EZ_API int EZ300AddECID(CEZGem300 *p, int id, const char *name, const char *unit, const char *fmt)
{
	LOCK auto &v = e.ecids[id];
	v.name = str(name); v.fmt = str(fmt); v.unit = str(unit);
	return 0;
}
EZ_API int EZ300SetECRange(CEZGem300 *p, int id, const char *mn, const char *mx)
{
	LOCK auto it = e.ecids.find(id);
	if (it == e.ecids.end()) return ERR_NOT_FOUND;
	it->second.min = str(mn); it->second.max = str(mx);
	return 0;
}
EZ_API int EZ300SetECValue(CEZGem300 *p, int id, const char *val)
{
	LOCK auto it = e.ecids.find(id);
	if (it == e.ecids.end()) return ERR_NOT_FOUND;
	E30::Var &v = it->second; std::string s = str(val);
	if (!v.min.empty() || !v.max.empty()) {
		char *end; double d = strtod(s.c_str(), &end);
		if (end == s.c_str()) return ERR_INVALID_PARAM;
		if ((!v.min.empty() && d < atof(v.min.c_str())) || (!v.max.empty() && d > atof(v.max.c_str()))) return ERR_INVALID_PARAM;
	}
	v.value = s;
	return 0;
}
EZ_API int EZ300SetSVIDValue(CEZGem300 *p, int id, const char *val)
{
	LOCK if (!e.svids.count(id)) return ERR_NOT_FOUND;
	e30_set_sv(p, id, str(val));
	return 0;
}
EZ_API int EZ300AddStatusValueToMsg(CEZGem300 *p, int32_t msgId, int32_t svid)
{
	LOCK if (msgId <= 0) return ERR_INVALID_MSGID;
	if (!e.svids.count(svid)) return ERR_NOT_FOUND;
	Item it = vidItem(p, svid, true, false);
	ez_add_item(p->msgs[msgId], it);
	return 0;
}
EZ_API int EZ300AddALID(CEZGem300 *p, int id, const char *text, const char *code)
{
	LOCK auto &a = e.alids[id];
	a.text = str(text); a.code = atoi(str(code).c_str());
	return 0;
}
EZ_API int EZ300AddRemoteCommand(CEZGem300 *p, const char *s) { LOCK e.rcmds.insert(str(s)); return 0; }
EZ_API int EZ300GetAlarmText(CEZGem300 *p, int id, char *buf)
{
	LOCK auto it = e.alids.find(id);
	if (it == e.alids.end()) { put(buf, ""); return ERR_NOT_FOUND; }
	put(buf, it->second.text);
	return 0;
}
EZ_API int EZ300GetAlarmCode(CEZGem300 *p, int32_t id) { LOCK auto it = e.alids.find(id); return it == e.alids.end() ? ERR_NOT_FOUND : it->second.code; }
EZ_API int EZ300GetAlarmState(CEZGem300 *p, int32_t id) { LOCK auto it = e.alids.find(id); return it == e.alids.end() ? ERR_NOT_FOUND : it->second.state; }

EZ_API int EZ300SendEventReport(CEZGem300 *p, int32_t ceid)
{
	LOCK if (!e.ceids.count(ceid)) return ERR_NOT_FOUND;
	return e30_send_event(p, ceid);
}
EZ_API int EZ300SendEventReportEx(CEZGem300 *p, int32_t ceid, int32_t tid)
{
	LOCK uint32_t sys = p->nextSys;
	int r = EZ300SendEventReport(p, ceid);
	if (r >= 0 && p->nextSys != sys) p->txn[(uint32_t)tid] = (int)sys;
	return r;
}
EZ_API int EZ300SendAlarmReportEx(CEZGem300 *p, int32_t alid, int16_t alcd, int16_t)
{
	LOCK auto it = e.alids.find(alid);
	if (it == e.alids.end()) return ERR_NOT_FOUND;
	it->second.state = (alcd & 0x80) ? 1 : 0;
	SecsMsg m; m.s = 5; m.f = 1; m.w = true; m.dev = p->deviceId; m.hasBody = true;
	m.body = L({B1(alcd & 0xff), U4(alid), A(it->second.text)});
	int r = deliver(p, m);
	return r < 0 ? r : 0;
}
EZ_API int EZ300SendAlarmReport(CEZGem300 *p, int32_t alid, int16_t alcd) { return EZ300SendAlarmReportEx(p, alid, alcd, 0); }

EZ_API int EZ300GetReport(CEZGem300 *p, int32_t rptid, int32_t *out)
{
	LOCK auto it = e.reports.find(rptid);
	if (it == e.reports.end()) return ERR_NOT_FOUND;
	int n = (int)std::min<size_t>(it->second.size(), 255);
	for (int k = 0; k < n; k++) if (out) out[k] = it->second[k];
	return n;
}
EZ_API int EZ300GetEventReport(CEZGem300 *p, int32_t ceid, int32_t *out)
{
	LOCK if (!e.ceids.count(ceid) && !e.links.count(ceid)) return ERR_NOT_FOUND;
	auto &v = e.links[ceid];
	int n = (int)std::min<size_t>(v.size(), 255);
	for (int k = 0; k < n; k++) if (out) out[k] = v[k];
	return n;
}

// Host requests kept by message id.
static Msg *hostMsg(CEZGem300 *p, int id, int s, int f1, int f2 = -1)
{
	Msg *m = ez_msg(p, id);
	return m && m->s == s && (m->f == f1 || m->f == f2) ? m : nullptr;
}
EZ_API int EZ300GetRemoteCommand(CEZGem300 *p, int msgId, char *rcmd)
{
	LOCK Msg *m = hostMsg(p, msgId, 2, 41);
	if (!m) return ERR_INVALID_MSGID;
	put(rcmd, sub(m->body, 0).text());
	return (int)sub(m->body, 1).list.size();
}
EZ_API int EZ300GetRemoteCommandParam(CEZGem300 *p, int msgId, int idx, char *name, char *value, int32_t *fmt)
{
	LOCK Msg *m = hostMsg(p, msgId, 2, 41);
	if (!m) return ERR_INVALID_MSGID;
	const Item &cps = sub(m->body, 1);
	if (idx < 0 || (size_t)idx >= cps.list.size()) return ERR_INVALID_PARAM;
	const Item &cp = cps.list[idx];
	put(name, sub(cp, 0).text()); put(value, sub(cp, 1).text());
	if (fmt) *fmt = sub(cp, 1).fmt;
	return 0;
}
EZ_API int EZ300ReplyRemoteCommand(CEZGem300 *p, int32_t msgId, int16_t hcack)
{
	LOCK Msg *m = hostMsg(p, msgId, 2, 41);
	if (!m) return ERR_INVALID_MSGID;
	Item r = L({B1(hcack), L()});
	return ez_reply(p, *m, &r);
}
EZ_API int EZ300GetHostSetECID(CEZGem300 *p, int msgId, int32_t *ecid, char *value)
{
	LOCK Msg *m = hostMsg(p, msgId, 2, 15);
	if (!m) return ERR_INVALID_MSGID;
	size_t &k = e.cur[msgId];
	if (k >= m->body.list.size()) return ERR_EMPTY;
	const Item &pr = m->body.list[k++];
	if (ecid) *ecid = (int32_t)sub(pr, 0).i();
	put(value, sub(pr, 1).text());
	return 0;
}
EZ_API int EZ300ReplyHostSetECID(CEZGem300 *p, int32_t msgId, int16_t eac)
{
	LOCK Msg *m = hostMsg(p, msgId, 2, 15);
	if (!m) return ERR_INVALID_MSGID;
	Item r = B1(eac);
	return ez_reply(p, *m, &r);
}
EZ_API int EZ300GetTerminalMsg(CEZGem300 *p, int msgId, int32_t *tid, char *text)
{
	LOCK Msg *m = hostMsg(p, msgId, 10, 3, 5);
	if (!m) return ERR_INVALID_MSGID;
	const Item &t = sub(m->body, 1);
	size_t &k = e.cur[msgId], n = m->f == 3 ? 1 : t.list.size();
	if (k >= n) return ERR_EMPTY;
	if (tid) *tid = (int32_t)sub(m->body, 0).i();
	put(text, m->f == 3 ? t.text() : t.list[k].text());
	k++;
	return 0;
}
EZ_API int EZ300GetTraceInfo(CEZGem300 *p, int trid, int32_t *dsper, int32_t *totsmp, char *rptids, char *svids)
{
	LOCK auto it = e.traces.find(trid);
	if (it == e.traces.end()) return ERR_NOT_FOUND;
	E30::Trace &t = it->second; std::string s;
	for (int v : t.svids) s += (s.empty() ? "" : ",") + std::to_string(v);
	if (dsper) *dsper = atoi(t.dsper.c_str());
	if (totsmp) *totsmp = t.totsmp;
	put(rptids, std::to_string(t.repgsz)); put(svids, s);
	return 0;
}

// ---- spool ----
EZ_API int EZ300GetSpoolTime(CEZGem300 *p, char *start, char *full) { LOCK put(start, e.spoolStart); put(full, e.spoolFull); return 0; }
EZ_API void EZ300EnableSpooling(CEZGem300 *p) { LOCKV e.spoolOn = true; }
EZ_API void EZ300DisableSpooling(CEZGem300 *p) { LOCKV e.spoolOn = false; }
EZ_API int EZ300GetSpoolCount(CEZGem300 *p) { LOCK return (int)e.spool.size(); }
EZ_API int EZ300GetSpoolCountActual(CEZGem300 *p) { LOCK return e.spoolActual; }
EZ_API void EZ300SetMaxSpoolCount(CEZGem300 *p, uint32_t n) { LOCKV e.maxSpool = n; }
EZ_API int EZ300GetMaxSpoolCount(CEZGem300 *p) { LOCK return (int)e.maxSpool; }
EZ_API void EZ300SetMaxSpoolTransmitCount(CEZGem300 *p, uint32_t n) { LOCKV e.maxTransmit = n; }
EZ_API int EZ300GetMaxSpoolTransmitCount(CEZGem300 *p) { LOCK return (int)e.maxTransmit; }
EZ_API void EZ300EnableSpoolOverwrite(CEZGem300 *p) { LOCKV e.overwrite = true; }
EZ_API void EZ300DisableSpoolOverwrite(CEZGem300 *p) { LOCKV e.overwrite = false; }

// Control state, SV and EC values to EZGemStatus.txt beside the log file.
EZ_API int EZ300WriteEZGemStatus(CEZGem300 *p)
{
	LOCK size_t k = p->logPath.find_last_of('/');
	std::string path = (k == std::string::npos ? std::string() : p->logPath.substr(0, k + 1)) + "EZGemStatus.txt";
	std::ofstream f(path);
	if (!f) return ERR_EXCEPTION;
	f << "CONTROL=" << p->control << "\nCOMMUNICATING=" << (p->communicating ? 1 : 0) << "\n";
	for (auto &v : e.svids) f << "SV " << v.first << " " << v.second.name << "=" << v.second.value << "\n";
	for (auto &v : e.ecids) f << "EC " << v.first << " " << v.second.name << "=" << v.second.value << "\n";
	return f ? 0 : ERR_EXCEPTION;
}
