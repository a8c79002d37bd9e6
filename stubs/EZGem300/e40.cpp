// Stand-in of the vendor's native GEM300 driver: the e40 part (process jobs E40, control jobs E94).
#include "ezgem.h"
#include <cstring>
#include <algorithm>

#define LOCK if (!p) return ERR_INVALID_OBJECT; std::lock_guard<std::recursive_mutex> lk(p->mu)
typedef E40::PrJob PJ; typedef E40::CtrlJob CJ; typedef E40::Req RQ;
enum { ERRC_UNKNOWN = 3, ERRC_INVALID = 7, ERRC_INUSE = 11, ERRC_PARAM = 12, ERRC_BUSY = 15 };  // E5 ERRCODEs

static int out(char *d, const std::string &s) { put(d, s); return 0; }
static void put(int32_t *d, int v) { if (d) *d = v; }
static std::vector<std::string> split(const std::string &s, char c) {
	std::vector<std::string> v; size_t b = 0;
	if (s.empty()) return v;
	for (size_t e; (e = s.find(c, b)) != std::string::npos; b = e + 1) v.push_back(s.substr(b, e - b));
	v.push_back(s.substr(b));
	return v;
}
static std::string join(const std::vector<std::string> &v) {
	std::string r;
	for (auto &s : v) r += (r.empty() ? "" : ",") + s;
	return r;
}
// the leaves of an item as "a,b,c"
static std::string flat(const Item &it) {
	if (it.fmt != F_L) return it.text();
	std::vector<std::string> v;
	for (auto &x : it.list) v.push_back(flat(x));
	return join(v);
}
static const Item *at(const Item &it, size_t k) { return it.fmt == F_L && k < it.list.size() ? &it.list[k] : nullptr; }
static PJ *pj(CEZGem300 *g, const std::string &id) {
	for (auto &j : g->e40.prJobs) if (j.id == id) return &j;
	return nullptr;
}
static CJ *cj(CEZGem300 *g, const std::string &id) {
	for (auto &j : g->e40.ctrlJobs) if (j.id == id) return &j;
	return nullptr;
}
static RQ *rq(CEZGem300 *g, int msgId) {
	auto it = g->e40.reqs.find(msgId);
	return it == g->e40.reqs.end() ? nullptr : &it->second;
}
static Item errList(const RQ &r) {
	Item l = L();
	for (auto &e : r.errors) l.list.push_back(L({U4(e.first), A(e.second)}));
	return l;
}
static Item status(const RQ &r) { return L({BOOL(r.errors.empty()), errList(r)}); }
static Item idList(const std::vector<std::string> &v) {
	Item l = L();
	for (auto &s : v) l.list.push_back(A(s));
	return l;
}
static int newPrJob(CEZGem300 *g, PJ &j) {
	if (j.id.empty()) return ERR_INVALID_PARAM;
	if (pj(g, j.id)) return ERR_DUPLICATE;
	if (g->e40.prJobs.size() >= g->e40.maxPrJobs) return ERR_NO_SPACE;
	g->e40.prJobs.push_back(j);
	return 0;
}
static int newCtrlJob(CEZGem300 *g, CJ &j) {
	if (j.id.empty()) return ERR_INVALID_PARAM;
	if (cj(g, j.id)) return ERR_DUPLICATE;
	if (g->e40.ctrlJobs.size() >= g->e40.maxCtrlJobs) return ERR_NO_SPACE;
	g->e40.ctrlJobs.push_back(j);
	return 0;
}
static void addErr(RQ &r, int rc, const std::string &id) {
	if (rc == ERR_DUPLICATE) r.errors.push_back({ERRC_INUSE, "object identifier in use: " + id});
	else if (rc == ERR_NO_SPACE) r.errors.push_back({ERRC_BUSY, "no space for " + id});
	else r.errors.push_back({ERRC_PARAM, "parameters improperly specified: " + id});
}
// one job of S16F11/S16F15 from v[k..]: PRJOBID MF carriers recipe PRPROCESSSTART pause-events
static void hostJob(CEZGem300 *g, const std::vector<Item> &v, size_t k, RQ &r) {
	PJ j;
	if (k + 4 < v.size()) {
		j.id = v[k].text();
		for (auto &c : v[k + 2].list)
			if (c.fmt == F_L && c.list.size() >= 1) j.carriers.push_back({c.list[0].text(), c.list.size() > 1 ? flat(c.list[1]) : ""});
		const Item &recipe = v[k + 3];
		if (auto x = at(recipe, 0)) j.recipeMethod = (int)x->i();
		if (auto x = at(recipe, 1)) j.ppid = x->text();
		if (auto x = at(recipe, 2))
			for (auto &pr : x->list) if (pr.fmt == F_L && pr.list.size() >= 2) j.params.push_back({pr.list[0].text(), flat(pr.list[1])});
		j.autostart = v[k + 4].count() && v[k + 4].i() ? 1 : 0;
	}
	int rc = newPrJob(g, j);
	if (rc == 0) r.jobs.push_back(j.id); else addErr(r, rc, j.id);
}

bool e40_on_msg(CEZGem300 *g, int msgId, Msg &m) {
	if (m.s != 16 && m.s != 14) return false;
	const Item &b = m.body;
	const std::vector<Item> &v = b.list;
	RQ r; r.hdr = m; r.hdr.body = Item(); r.hdr.hasBody = false;
	int sf = m.s * 1000 + m.f;
	switch (sf) {
	case 16011:   // <L DATAID PRJOBID MF carriers recipe start pause>
		hostJob(g, v, 1, r); r.command = v.size() > 1 ? v[1].text() : ""; g->e40.reqs[msgId] = r; ez_event(g, 1801, msgId); return true;
	case 16015:   // <L DATAID <L jobs>>
		if (v.size() > 1) for (auto &j : v[1].list) hostJob(g, j.list, 0, r);
		g->e40.reqs[msgId] = r; ez_event(g, 1801, msgId); return true;
	case 16017: { // dequeue <L PRJOBID..>: the stand-in answers S16F18
		std::vector<std::string> gone;
		for (auto &x : v) {
			std::string id = x.text(); auto &t = g->e40.prJobs;
			auto it = std::find_if(t.begin(), t.end(), [&](const PJ &j) { return j.id == id; });
			if (it == t.end()) r.errors.push_back({ERRC_UNKNOWN, "unknown job " + id});
			else { t.erase(it); gone.push_back(id); }
		}
		g->e40.lastDeleted = join(gone);
		bool off = g->autoReplyOff.count(sf);
		if (!off && m.w) { Item rb = L({idList(gone), status(r)}); ez_reply(g, m, &rb); }
		ez_event(g, 1802, msgId);
		return !off;
	}
	case 16023: { // <L DATAID PRJOBID <L <L name value>..>>
		r.jobs.push_back(v.size() > 1 ? v[1].text() : "");
		PJ *j = pj(g, r.jobs[0]);
		if (!j) r.errors.push_back({ERRC_UNKNOWN, "unknown job " + r.jobs[0]});
		else if (v.size() > 2) {
			j->params.clear();
			for (auto &pr : v[2].list) if (pr.fmt == F_L && pr.list.size() >= 2) j->params.push_back({pr.list[0].text(), flat(pr.list[1])});
			r.num = (int)j->params.size();
		}
		g->e40.reqs[msgId] = r; ez_event(g, 1803, msgId); return true;
	}
	case 16025: { // <L DATAID <L PRJOBID..> PRPROCESSSTART>
		r.num = v.size() > 2 && v[2].count() && v[2].i() ? 1 : 0;
		if (v.size() > 1) for (auto &x : v[1].list) {
			r.jobs.push_back(x.text());
			if (PJ *j = pj(g, x.text())) j->autostart = r.num;
			else r.errors.push_back({ERRC_UNKNOWN, "unknown job " + x.text()});
		}
		g->e40.reqs[msgId] = r; ez_event(g, 1804, msgId); return true;
	}
	case 16005:   // <L DATAID PRJOBID PRCMDNAME <L params>>
		r.jobs.push_back(v.size() > 1 ? v[1].text() : "");
		r.command = v.size() > 2 ? v[2].text() : "";
		if (!pj(g, r.jobs[0])) r.errors.push_back({ERRC_UNKNOWN, "unknown job " + r.jobs[0]});
		g->e40.reqs[msgId] = r; ez_event(g, 1805, msgId); return true;
	case 16027:   // <L CTLJOBID CTLJOBCMD <L CPNAME CPVAL>>
		r.jobs.push_back(v.size() > 0 ? v[0].text() : "");
		r.num = v.size() > 1 && v[1].count() ? (int)v[1].i() : 0;
		g->e40.reqs[msgId] = r; ez_event(g, 1905, msgId); return true;
	case 14009: { // <L OBJSPEC OBJTYPE <L <L ATTRID value>..>>: ControlJob only
		if (v.size() < 3 || v[1].text() != "ControlJob") return false;
		CJ j; j.id = v[0].text(); r.command = j.id;
		for (auto &a : v[2].list) {
			if (a.fmt != F_L || a.list.size() < 2) continue;
			std::string n = a.list[0].text(); const Item &x = a.list[1];
			if (n == "ObjID") j.id = x.text();
			else if (n == "ProcessingCtrlSpec")
				for (auto &s : x.list) j.prJobs.push_back(s.fmt == F_L ? (s.list.empty() ? "" : s.list[0].text()) : s.text());
			else if (n == "StartMethod") j.autostart = x.count() && x.i() ? 1 : 0;
			else if (n == "MtrlOutSpec")
				for (auto &s : x.list) {   // <L <L src <slots>> <L dst <slots>>>
					std::vector<std::string> o;
					for (size_t k = 0; k < 2; k++) {
						const Item *e = at(s, k);
						o.push_back(e && at(*e, 0) ? e->list[0].text() : "");
						o.push_back(e && at(*e, 1) ? flat(e->list[1]) : "");
					}
					j.mtrlOut.push_back(o);
				}
		}
		int rc = newCtrlJob(g, j);
		if (rc) {   // refused at once: S14F10 OBJACK 1
			addErr(r, rc, j.id);
			if (m.w) { Item rb = L({A(r.command), L(), L({U1(1), errList(r)})}); ez_reply(g, m, &rb); }
			return true;
		}
		r.jobs.push_back(j.id); g->e40.reqs[msgId] = r; ez_event(g, 1901, msgId); return true;
	}
	}
	return false;
}

// ---- process jobs ----
EZ_API int32_t EZ300CreatePrJob(CEZGem300 *p, const char *id, int32_t autostart, const char *carriers, const char *slots, const char *ppid) {
	LOCK;
	PJ j; j.id = str(id); j.ppid = str(ppid); j.autostart = autostart > 0 ? 1 : 0;
	auto cs = split(str(carriers), ','); auto ss = split(str(slots), ';');   // slots per carrier with ';', else the same for each
	for (size_t k = 0; k < cs.size(); k++) j.carriers.push_back({cs[k], ss.size() == cs.size() ? ss[k] : str(slots)});
	int rc = newPrJob(p, j);
	if (rc == 0) ez_event(p, 1809, 0);
	return rc;
}
EZ_API int32_t EZ300GetPrJobCount(CEZGem300 *p) { LOCK; return (int32_t)p->e40.prJobs.size(); }
EZ_API int32_t EZ300GetPrJobSpace(CEZGem300 *p) { LOCK; return (int32_t)(p->e40.maxPrJobs - p->e40.prJobs.size()); }
static int info(const PJ *j, char *ppid, int32_t *carriers, int32_t *autostart, int32_t *params) {
	if (!j) return ERR_NOT_FOUND;
	out(ppid, j->ppid); put(carriers, (int)j->carriers.size()); put(autostart, j->autostart); put(params, (int)j->params.size());
	return 0;
}
EZ_API int32_t EZ300GetPrJob(CEZGem300 *p, int32_t idx, char *id, char *ppid, int32_t *carriers, int32_t *autostart, int32_t *params) {
	LOCK;
	if (idx < 0 || idx >= (int)p->e40.prJobs.size()) return ERR_INVALID_PARAM;
	out(id, p->e40.prJobs[idx].id);
	return info(&p->e40.prJobs[idx], ppid, carriers, autostart, params);
}
EZ_API int32_t EZ300GetPrJobInfo(CEZGem300 *p, const char *id, char *ppid, int32_t *carriers, int32_t *autostart, int32_t *params) {
	LOCK; return info(pj(p, str(id)), ppid, carriers, autostart, params);
}
EZ_API int32_t EZ300GetPrJobCarrier(CEZGem300 *p, const char *id, int32_t idx, char *carrier, char *slots) {
	LOCK; PJ *j = pj(p, str(id));
	if (!j) return ERR_NOT_FOUND;
	if (idx < 0 || idx >= (int)j->carriers.size()) return ERR_INVALID_PARAM;
	out(carrier, j->carriers[idx].first); return out(slots, j->carriers[idx].second);
}
EZ_API int32_t EZ300GetPrJobParam(CEZGem300 *p, const char *id, int32_t idx, char *name, char *value) {
	LOCK; PJ *j = pj(p, str(id));
	if (!j) return ERR_NOT_FOUND;
	if (idx < 0 || idx >= (int)j->params.size()) return ERR_INVALID_PARAM;
	out(name, j->params[idx].first); return out(value, j->params[idx].second);
}
EZ_API int32_t EZ300AddPrJobParam(CEZGem300 *p, const char *id, const char *name, const char *value) {
	LOCK; PJ *j = pj(p, str(id));
	if (!j) return ERR_NOT_FOUND;
	if (str(name).empty()) return ERR_INVALID_PARAM;
	for (auto &pr : j->params) if (pr.first == str(name)) { pr.second = str(value); return 0; }
	j->params.push_back({str(name), str(value)});
	return 0;
}
EZ_API int32_t EZ300GetPrJobRecipeMethod(CEZGem300 *p, const char *id, int32_t *method) {
	LOCK; PJ *j = pj(p, str(id));
	if (!j) return ERR_NOT_FOUND;
	put(method, j->recipeMethod); return 0;
}
EZ_API int32_t EZ300GetPrJobState(CEZGem300 *p, const char *id, int32_t *state) {
	LOCK; PJ *j = pj(p, str(id));
	if (!j) return ERR_NOT_FOUND;
	put(state, j->state); return 0;
}
EZ_API int32_t EZ300SetPrJobState(CEZGem300 *p, const char *id, int32_t state) {
	LOCK; PJ *j = pj(p, str(id));
	if (!j) return ERR_NOT_FOUND;
	if ((state < 0 || state > 10) && state != 255) return ERR_INVALID_PARAM;   // PRJOB_STATE
	j->state = state; return 0;
}
EZ_API int32_t EZ300DeletePrJob(CEZGem300 *p, const char *id) {
	LOCK; auto &t = p->e40.prJobs;
	auto it = std::find_if(t.begin(), t.end(), [&](const PJ &j) { return j.id == str(id); });
	if (it == t.end()) return ERR_NOT_FOUND;
	p->e40.lastDeleted = it->id; t.erase(it); return 0;
}
EZ_API int32_t EZ300DeleteAllPrJob(CEZGem300 *p) {
	LOCK; std::vector<std::string> v;
	for (auto &j : p->e40.prJobs) v.push_back(j.id);
	if (!v.empty()) p->e40.lastDeleted = join(v);
	p->e40.prJobs.clear(); return 0;
}
EZ_API int32_t EZ300GetPrJobDeleted(CEZGem300 *p, char *ids) { LOCK; return out(ids, p->e40.lastDeleted); }

// ---- host requests on process jobs ----
EZ_API int32_t EZ300GetHostSetPrJobCount(CEZGem300 *p, int32_t msgId) {
	LOCK; RQ *r = rq(p, msgId);
	return r ? (int32_t)r->jobs.size() : ERR_INVALID_MSGID;
}
EZ_API int32_t EZ300GetHostSetPrJob(CEZGem300 *p, int32_t msgId, int32_t idx, char *id, char *ppid, int32_t *carriers, int32_t *autostart, int32_t *params) {
	LOCK; RQ *r = rq(p, msgId);
	if (!r) return ERR_INVALID_MSGID;
	if (idx < 0 || idx >= (int)r->jobs.size()) return ERR_INVALID_PARAM;
	out(id, r->jobs[idx]);
	return info(pj(p, r->jobs[idx]), ppid, carriers, autostart, params);
}
EZ_API int32_t EZ300GetHostSetPrJobParam(CEZGem300 *p, int32_t msgId, char *id, int32_t *count) {
	LOCK; RQ *r = rq(p, msgId);
	if (!r || r->hdr.f != 23) return ERR_INVALID_MSGID;
	out(id, r->jobs[0]); put(count, r->num);
	return pj(p, r->jobs[0]) ? 0 : ERR_NOT_FOUND;
}
EZ_API int32_t EZ300GetHostSetPrJobStartMethod(CEZGem300 *p, int32_t msgId, int32_t *count, char *ids, int32_t *method) {
	LOCK; RQ *r = rq(p, msgId);
	if (!r || r->hdr.f != 25) return ERR_INVALID_MSGID;
	put(count, (int)r->jobs.size()); out(ids, join(r->jobs)); put(method, r->num); return 0;
}
EZ_API int32_t EZ300GetPrJobCommand(CEZGem300 *p, int32_t msgId, char *id, char *cmd) {
	LOCK; RQ *r = rq(p, msgId);
	if (!r || r->hdr.f != 5) return ERR_INVALID_MSGID;
	out(id, r->jobs[0]); return out(cmd, r->command);
}
EZ_API int32_t EZ300SetPrJobErrorCode(CEZGem300 *p, int32_t msgId, const char *id, int32_t code, const char *text) {
	LOCK; RQ *r = rq(p, msgId);
	if (!r) return ERR_INVALID_MSGID;
	r->errors.push_back({code, str(text)}); return 0;
}
// S16F12 / S16F16 / S16F24 / S16F26 as the request was
EZ_API int32_t EZ300ReplyHostSetPrJob(CEZGem300 *p, int32_t msgId) {
	LOCK; RQ *r = rq(p, msgId);
	if (!r || r->hdr.s != 16) return ERR_INVALID_MSGID;
	Item b;
	switch (r->hdr.f) {
	case 11: b = L({A(r->command), status(*r)}); break;
	case 15: case 25: b = L({idList(r->jobs), status(*r)}); break;
	case 23: b = status(*r); break;
	default: return ERR_INVALID_MSGID;
	}
	int rc = r->hdr.w ? ez_reply(p, r->hdr, &b) : 0;
	p->e40.reqs.erase(msgId);
	return rc < 0 ? rc : 0;
}
// S16F6 <L PRJOBID <L ACKA <L errors>>>
EZ_API int32_t EZ300ReplyPrJobCommand(CEZGem300 *p, int32_t msgId) {
	LOCK; RQ *r = rq(p, msgId);
	if (!r || r->hdr.f != 5) return ERR_INVALID_MSGID;
	Item b = L({A(r->jobs[0]), status(*r)});
	int rc = r->hdr.w ? ez_reply(p, r->hdr, &b) : 0;
	p->e40.reqs.erase(msgId);
	return rc < 0 ? rc : 0;
}

// ---- control jobs ----
EZ_API int32_t EZ300CreateCtrlJob(CEZGem300 *p, const char *id, const char *prjobs, int32_t autostart) {
	LOCK; CJ j; j.id = str(id); j.prJobs = split(str(prjobs), ','); j.autostart = autostart > 0 ? 1 : 0;
	int rc = newCtrlJob(p, j);
	if (rc == 0) ez_event(p, 1909, 0);
	return rc;
}
EZ_API int32_t EZ300GetCtrlJobCount(CEZGem300 *p) { LOCK; return (int32_t)p->e40.ctrlJobs.size(); }
EZ_API int32_t EZ300GetCtrlJobSpace(CEZGem300 *p) { LOCK; return (int32_t)(p->e40.maxCtrlJobs - p->e40.ctrlJobs.size()); }
EZ_API int32_t EZ300GetCtrlJob(CEZGem300 *p, int32_t idx, char *id, int32_t *prJobs, int32_t *autostart) {
	LOCK;
	if (idx < 0 || idx >= (int)p->e40.ctrlJobs.size()) return ERR_INVALID_PARAM;
	CJ &j = p->e40.ctrlJobs[idx];
	out(id, j.id); put(prJobs, (int)j.prJobs.size()); put(autostart, j.autostart); return 0;
}
EZ_API int32_t EZ300GetCtrlJobInfo(CEZGem300 *p, const char *id, int32_t *prJobs, int32_t *autostart) {
	LOCK; CJ *j = cj(p, str(id));
	if (!j) return ERR_NOT_FOUND;
	put(prJobs, (int)j->prJobs.size()); put(autostart, j->autostart); return 0;
}
EZ_API int32_t EZ300GetCtrlJobState(CEZGem300 *p, const char *id, int32_t *state) {
	LOCK; CJ *j = cj(p, str(id));
	if (!j) return ERR_NOT_FOUND;
	put(state, j->state); return 0;
}
EZ_API int32_t EZ300SetCtrlJobState(CEZGem300 *p, const char *id, int32_t state) {
	LOCK; CJ *j = cj(p, str(id));
	if (!j) return ERR_NOT_FOUND;
	if ((state < 0 || state > 5) && state != 255) return ERR_INVALID_PARAM;   // CTRLJOB_STATE
	j->state = state; return 0;
}
static int delCtrlJob(CEZGem300 *p, const std::string &id) {
	auto &t = p->e40.ctrlJobs;
	auto it = std::find_if(t.begin(), t.end(), [&](const CJ &j) { return j.id == id; });
	if (it == t.end()) return ERR_NOT_FOUND;
	t.erase(it); return 0;
}
EZ_API int32_t EZ300DeleteCtrlJob(CEZGem300 *p, const char *id) { LOCK; return delCtrlJob(p, str(id)); }
EZ_API int32_t EZ300DeleteAllCtrlJob(CEZGem300 *p) { LOCK; p->e40.ctrlJobs.clear(); return 0; }
EZ_API int32_t EZ300GetPrJobInCtrlJob(CEZGem300 *p, const char *id, int32_t idx, char *prjob) {
	LOCK; CJ *j = cj(p, str(id));
	if (!j) return ERR_NOT_FOUND;
	if (idx < 0 || idx >= (int)j->prJobs.size()) return ERR_INVALID_PARAM;
	return out(prjob, j->prJobs[idx]);
}
EZ_API int32_t EZ300GetCtrlJobMtrlOutMapCount(CEZGem300 *p, const char *id, int32_t *count) {
	LOCK; CJ *j = cj(p, str(id));
	if (!j) return ERR_NOT_FOUND;
	put(count, (int)j->mtrlOut.size()); return 0;
}
EZ_API int32_t EZ300GetCtrlJobMtrlOutInfo(CEZGem300 *p, const char *id, int32_t idx, char *srcCarrier, char *srcSlots, char *dstCarrier, char *dstSlots) {
	LOCK; CJ *j = cj(p, str(id));
	if (!j) return ERR_NOT_FOUND;
	if (idx < 0 || idx >= (int)j->mtrlOut.size()) return ERR_INVALID_PARAM;
	auto &o = j->mtrlOut[idx]; o.resize(4);
	out(srcCarrier, o[0]); out(srcSlots, o[1]); out(dstCarrier, o[2]); return out(dstSlots, o[3]);
}
EZ_API int32_t EZ300GetHostSetCtrlJob(CEZGem300 *p, int32_t msgId, char *id, int32_t *prJobs, int32_t *autostart) {
	LOCK; RQ *r = rq(p, msgId);
	if (!r || r->hdr.s != 14) return ERR_INVALID_MSGID;
	out(id, r->jobs[0]);
	CJ *j = cj(p, r->jobs[0]);
	if (!j) return ERR_NOT_FOUND;
	put(prJobs, (int)j->prJobs.size()); put(autostart, j->autostart); return 0;
}
// S14F10 <L OBJSPEC <L attrs> <L OBJACK <L errors>>>
EZ_API int32_t EZ300ReplyCtrlJob(CEZGem300 *p, int32_t msgId) {
	LOCK; RQ *r = rq(p, msgId);
	if (!r || r->hdr.s != 14) return ERR_INVALID_MSGID;
	Item b = L({A(r->command), L({L({A("ObjID"), A(r->jobs[0])})}), L({U1(r->errors.empty() ? 0 : 1), errList(*r)})});
	int rc = r->hdr.w ? ez_reply(p, r->hdr, &b) : 0;
	p->e40.reqs.erase(msgId);
	return rc < 0 ? rc : 0;
}
EZ_API int32_t EZ300GetCtrlJobCommand(CEZGem300 *p, int32_t msgId, char *id, int32_t *cmd) {
	LOCK; RQ *r = rq(p, msgId);
	if (!r || r->hdr.f != 27) return ERR_INVALID_MSGID;
	out(id, r->jobs[0]); put(cmd, r->num); return 0;
}
// S16F28 <L ACKA <L [ERRCODE ERRTEXT]>>; an accepted CANCEL (4), STOP (6) or ABORT (7) deletes the job: 1902
EZ_API int32_t EZ300ReplyCtrlJobCommand(CEZGem300 *p, int32_t msgId) {
	LOCK; RQ *r = rq(p, msgId);
	if (!r || r->hdr.f != 27) return ERR_INVALID_MSGID;
	int c = r->num;
	if (!cj(p, r->jobs[0])) r->errors.push_back({ERRC_UNKNOWN, "unknown control job " + r->jobs[0]});
	else if (c < 1 || c > 8) r->errors.push_back({ERRC_INVALID, "invalid command"});
	bool ok = r->errors.empty();
	Item e = ok ? L() : L({U4(r->errors[0].first), A(r->errors[0].second)});
	Item b = L({BOOL(ok), e});
	int rc = r->hdr.w ? ez_reply(p, r->hdr, &b) : 0;
	if (ok && (c == 4 || c == 6 || c == 7)) { delCtrlJob(p, r->jobs[0]); ez_event(p, 1902, msgId); }
	p->e40.reqs.erase(msgId);
	return rc < 0 ? rc : 0;
}
