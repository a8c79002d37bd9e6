// Stand-in of the vendor's native GEM300 driver: the e90 part (substrates, locations, E39 object services).
#include "ezgem.h"
#include <cstring>
#include <strings.h>

#define LOCK if (!p) return ERR_INVALID_OBJECT; std::lock_guard<std::recursive_mutex> lk(p->mu); E90 &e = p->e90; (void)e
typedef std::vector<std::string> Strs;

static std::string join(const Strs &v, const char *sep = ",") { std::string r; for (size_t i = 0; i < v.size(); i++) r += (i ? sep : "") + v[i]; return r; }
static Strs split(const std::string &s) {
	Strs r; size_t b = 0;
	while (b <= s.size()) { size_t c = s.find(',', b); if (c == std::string::npos) c = s.size(); if (c > b) r.push_back(s.substr(b, c - b)); b = c + 1; }
	return r;
}
static E90::Subst *subst(E90 &e, const std::string &id) { for (auto &s : e.substs) if (s.id == id) return &s; return nullptr; }
static E90::Loc *loc(E90 &e, const std::string &id) { for (auto &l : e.locs) if (l.id == id) return &l; return nullptr; }
static E90::BatchLoc *batch(E90 &e, const std::string &id) { for (auto &b : e.batchLocs) if (b.id == id) return &b; return nullptr; }

// Take a substrate out of whatever location holds it.
static void vacate(E90 &e, const std::string &id) {
	for (auto &l : e.locs) if (l.substrate == id) { l.substrate.clear(); l.state = 0; }
	for (auto &b : e.batchLocs) {
		for (size_t i = 0; i < b.substrates.size(); i++) if (b.substrates[i] == id) b.substrates.erase(b.substrates.begin() + i--);
		b.state = b.substrates.empty() ? 0 : 1;
	}
}

// STS SVs (GEM300_SVID 2540..2547), then S6F11 with the CEID_STS number.
static void stsEvent(CEZGem300 *g, const E90::Subst &s, int ceid) {
	e30_set_sv(g, 2540, std::to_string(s.usage)); e30_set_sv(g, 2541, s.id); e30_set_sv(g, 2543, s.location);
	e30_set_sv(g, 2544, s.destination); e30_set_sv(g, 2545, std::to_string(s.proc)); e30_set_sv(g, 2546, s.source);
	e30_set_sv(g, 2547, std::to_string(s.tran));
	e30_send_event(g, ceid);
}
static void setTran(CEZGem300 *g, E90::Subst &s, int st) {
	int old = s.tran; s.tran = st;
	if (old == 0 && st == 1) stsEvent(g, s, 1802);        // AT_SOURCE -> AT_WORK
	else if (old == 1 && st == 2) { s.destination = s.location; stsEvent(g, s, 1803); }  // AT_WORK -> AT_DESTINATION
}
static void setProc(CEZGem300 *g, E90::Subst &s, int st) {
	int old = s.proc; s.proc = st;
	if (old == 0 && st == 1) stsEvent(g, s, 1812);        // NEEDS_PROCESSING -> IN_PROCESS
	else if (old == 1 && st == 2) stsEvent(g, s, 1820);   // IN_PROCESS -> PROCESSED
}

// ---- tables ----
EZ_API int EZ300CreateSubstLoc(CEZGem300 *p, const char *id) {
	LOCK; if (!id || !*id) return ERR_INVALID_PARAM;
	if (loc(e, id) || batch(e, id)) return ERR_DUPLICATE;
	E90::Loc l; l.id = id; e.locs.push_back(l); return 0;
}
EZ_API int EZ300CreateSubstBatchLoc(CEZGem300 *p, const char *id) {
	LOCK; if (!id || !*id) return ERR_INVALID_PARAM;
	if (loc(e, id) || batch(e, id)) return ERR_DUPLICATE;
	E90::BatchLoc b; b.id = id; e.batchLocs.push_back(b); return 0;
}
EZ_API int EZ300CreateSubstrate(CEZGem300 *p, const char *id) {
	LOCK; if (!id || !*id) return ERR_INVALID_PARAM;
	if (subst(e, id)) return ERR_DUPLICATE;
	E90::Subst s; s.id = id; e.substs.push_back(s); return 0;
}
static int delSubst(E90 &e, const std::string &id) {
	for (size_t i = 0; i < e.substs.size(); i++)
		if (e.substs[i].id == id) { vacate(e, id); e.substs.erase(e.substs.begin() + i); return 0; }
	return ERR_NOT_FOUND;
}
EZ_API int EZ300DeleteSubstrate(CEZGem300 *p, const char *id) { LOCK; return delSubst(e, id ? id : ""); }
EZ_API int EZ300DeleteAllSubstrate(CEZGem300 *p) {
	LOCK; while (!e.substs.empty()) delSubst(e, e.substs.back().id); return 0;
}
EZ_API int EZ300GetSubstLocCount(CEZGem300 *p) { LOCK; return (int)e.locs.size(); }
EZ_API int EZ300GetSubstBatchLocCount(CEZGem300 *p) { LOCK; return (int)e.batchLocs.size(); }
EZ_API int EZ300GetSubstrateCount(CEZGem300 *p) { LOCK; return (int)e.substs.size(); }
// location id, the substrate it holds, its substrate count (0 unoccupied)
EZ_API int EZ300GetSubstLocation(CEZGem300 *p, int idx, char *id, char *sub, int32_t *count) {
	LOCK; if (idx < 0 || idx >= (int)e.locs.size()) return ERR_INVALID_PARAM;
	auto &l = e.locs[idx]; put(id, l.id); put(sub, l.substrate); if (count) *count = l.substrate.empty() ? 0 : 1; return 0;
}
// batch location id, its substrate count, the substrates comma-joined
EZ_API int EZ300GetSubstBatchLoc(CEZGem300 *p, int idx, char *id, int32_t *count, char *subs) {
	LOCK; if (idx < 0 || idx >= (int)e.batchLocs.size()) return ERR_INVALID_PARAM;
	auto &b = e.batchLocs[idx]; put(id, b.id); if (count) *count = (int32_t)b.substrates.size(); put(subs, join(b.substrates)); return 0;
}
EZ_API int EZ300GetSubstrate(CEZGem300 *p, int idx, char *id, char *location) {
	LOCK; if (idx < 0 || idx >= (int)e.substs.size()) return ERR_INVALID_PARAM;
	put(id, e.substs[idx].id); put(location, e.substs[idx].location); return 0;
}
EZ_API int EZ300GetSubstrateState(CEZGem300 *p, const char *id, int32_t *tran, int32_t *proc, int32_t *read) {
	LOCK; auto *s = subst(e, id ? id : ""); if (!s) return ERR_NOT_FOUND;
	if (tran) *tran = s->tran;
	if (proc) *proc = s->proc;
	if (read) *read = s->read;
	return 0;
}

// ---- moves and states ----
EZ_API int EZ300SetSubstrateMove(CEZGem300 *p, const char *id, const char *to, int tran) {
	LOCK; auto *s = subst(e, id ? id : ""); if (!s) return ERR_NOT_FOUND;
	if (tran < 0 || tran > 2) return ERR_INVALID_PARAM;
	std::string dst = to ? to : ""; auto *l = loc(e, dst); auto *b = batch(e, dst);
	if (!l && !b) return ERR_NOT_FOUND;
	if (l && !l->substrate.empty() && l->substrate != s->id) return ERR_INVALID_PARAM;   // occupied
	if (s->source.empty()) s->source = s->location.empty() ? dst : s->location;
	vacate(e, s->id); s->location = dst;
	if (l) { l->substrate = s->id; l->state = 1; } else { b->substrates.push_back(s->id); b->state = 1; }
	setTran(p, *s, tran); return 0;
}
// count substrates of the comma list go to a batch location with the transport state; the last argument is not used
EZ_API int EZ300SetSubstBatchMove(CEZGem300 *p, int count, const char *ids, const char *to, int tran, int) {
	LOCK; auto *b = batch(e, to ? to : ""); if (!b) return ERR_NOT_FOUND;
	if (tran < 0 || tran > 2) return ERR_INVALID_PARAM;
	Strs v = split(ids ? ids : ""); if (count >= 0 && count < (int)v.size()) v.resize(count);
	if (v.empty()) return ERR_INVALID_PARAM;
	for (auto &id : v) if (!subst(e, id)) return ERR_NOT_FOUND;
	for (auto &id : v) {
		auto *s = subst(e, id); if (s->source.empty()) s->source = s->location.empty() ? b->id : s->location;
		vacate(e, id); s->location = b->id; b->substrates.push_back(id); b->state = 1;
		setTran(p, *s, tran);
	}
	return 0;
}
EZ_API int EZ300SetSubstTranState(CEZGem300 *p, const char *id, int st) {
	LOCK; auto *s = subst(e, id ? id : ""); if (!s) return ERR_NOT_FOUND;
	if (st < 0 || st > 2) return ERR_INVALID_PARAM;
	setTran(p, *s, st); return 0;
}
EZ_API int EZ300SetSubstProcState(CEZGem300 *p, const char *id, int st) {
	LOCK; auto *s = subst(e, id ? id : ""); if (!s) return ERR_NOT_FOUND;
	if (st < 0 || st > 7) return ERR_INVALID_PARAM;
	setProc(p, *s, st); return 0;
}
EZ_API int EZ300SetSubstReadState(CEZGem300 *p, const char *id, int st) {
	LOCK; auto *s = subst(e, id ? id : ""); if (!s) return ERR_NOT_FOUND;
	if (st < 0 || st > 3) return ERR_INVALID_PARAM;
	s->read = st; return 0;
}
// the reader's result (0 ok, 1 failed): the ID waits for the host's proceed/cancel
EZ_API int EZ300SetSubstIDRead(CEZGem300 *p, const char *id, const char *readId, int result) {
	LOCK; auto *s = subst(e, id ? id : ""); if (!s) return ERR_NOT_FOUND;
	if (result != 0 && result != 1) return ERR_INVALID_PARAM;
	s->readId = result == 0 && readId ? readId : ""; s->read = 1; return 0;
}

// ---- host substrate commands: 1 create (S14F9), 2 delete (S14F11), 3 proceed, 4 cancel (S2F41) ----
static bool isType(const Item &it, const char *t) { return it.fmt == F_A && !strcasecmp(it.data.c_str(), t); }
static void attr(const std::string &name, const std::string &val, E90::HostCmd &c) {
	if (!strcasecmp(name.c_str(), "SubstID") || !strcasecmp(name.c_str(), "ObjID")) c.substrate = val;
	else if (strcasestr(name.c_str(), "Loc")) c.location = val;
}
static void attrs(const Item &l, E90::HostCmd &c) {
	if (l.fmt != F_L) return;
	for (auto &a : l.list) if (a.fmt == F_L && a.list.size() == 2) attr(a.list[0].text(), a.list[1].text(), c);
}
// S14F10 / S14F12 <..<L <U1 OBJACK> <L <L <U4 code> <A text>>>>>, S2F42 <L <B HCACK> <L>>; an accepted proceed/cancel confirms/fails the ID
static int substReply(CEZGem300 *p, const E90::HostCmd &c, int ack, int code, const char *text) {
	E90 &e = p->e90; Item body;
	if (c.command >= 3) body = L({B(std::string(1, (char)ack)), L()});
	else {
		Item st = L({U1(ack), L()});
		if (ack) st.list[1].list.push_back(L({U4(code), A(text ? text : "")}));
		body = c.command == 1 ? L({A(c.req.body.list[0].text()), L(), st}) : L({L(), st});
		if (ack == 0 && c.command == 1) {
			E90::Subst *s = subst(e, c.substrate);
			if (s) body.list[1].list.push_back(L({A("ObjID"), A(s->id)}));
		}
	}
	if (ack == 0 && c.command >= 3) if (auto *s = subst(e, c.substrate)) s->read = c.command == 3 ? 2 : 3;
	return ez_reply(p, c.req, &body) < 0 ? ERR_NOT_CONNECTED : 0;
}
bool e90_on_msg(CEZGem300 *g, int msgId, Msg &m) {
	if (!m.hasBody || m.body.fmt != F_L) return false;
	const auto &b = m.body.list; E90 &e = g->e90; E90::HostCmd c; c.req = m;
	if (m.s == 14 && (m.f == 9 || m.f == 11)) {
		// S14F9 <L <A OBJSPEC> <A "Substrate"> <L attrs>>; S14F11 the same, or <L <A OBJSPEC> <L attrs>> naming a substrate
		if (b.size() == 3 && isType(b[1], "Substrate")) attrs(b[2], c);
		else if (m.f == 11 && b.size() == 2 && b[0].fmt == F_A) { attrs(b[1], c); if (c.substrate.empty()) c.substrate = b[0].text(); if (!subst(e, c.substrate)) return false; }
		else return false;
		if (c.substrate.empty() && !b.empty()) c.substrate = b[0].text();
		c.command = m.f == 9 ? 1 : 2;
		bool ok = (subst(e, c.substrate) != nullptr) == (c.command == 2);   // create: a new ID; delete: an existing one
		if (ok && c.command == 1 && !c.substrate.empty()) {
			E90::Subst s; s.id = c.substrate; e.substs.push_back(s);
			auto *l = loc(e, c.location); auto *bl = batch(e, c.location);
			if (l && l->substrate.empty()) { l->substrate = s.id; l->state = 1; e.substs.back().location = l->id; }
			else if (bl) { bl->substrates.push_back(s.id); bl->state = 1; e.substs.back().location = bl->id; }
		}
		if (ok && c.command == 2) delSubst(e, c.substrate);
		// the driver answers create and delete itself (OBJACK 1: ERRCODE 11 identifier in use, 3 unknown instance)
		substReply(g, c, ok ? 0 : 1, c.command == 1 ? 11 : 3, c.command == 1 ? "object identifier in use" : "unknown object instance");
		if (!ok) return true;
	} else if (m.s == 2 && m.f == 41 && b.size() == 2) {
		if (isType(b[0], "ProceedWithSubstrate")) c.command = 3;
		else if (isType(b[0], "CancelSubstrate")) c.command = 4;
		else return false;
		attrs(b[1], c);
	} else return false;
	e.hostCmds[msgId] = c;
	ez_event(g, (int16_t)(2000 + c.command), msgId);
	return true;
}
EZ_API int EZ300GetSubstHostCommand(CEZGem300 *p, int msgId, int32_t *cmd, char *id, char *location) {
	LOCK; auto it = e.hostCmds.find(msgId); if (it == e.hostCmds.end()) return ERR_INVALID_MSGID;
	if (cmd) *cmd = it->second.command;
	put(id, it->second.substrate); put(location, it->second.location); return 0;
}
// create/delete were answered when they came
EZ_API int EZ300ReplySubstAction(CEZGem300 *p, int msgId, int ack, int code, const char *text) {
	LOCK; auto it = e.hostCmds.find(msgId); if (it == e.hostCmds.end()) return ERR_INVALID_MSGID;
	E90::HostCmd c = it->second; e.hostCmds.erase(it);
	return c.command < 3 ? 0 : substReply(p, c, ack, code, text);
}

// ---- object services (E39) ----
static const char *kTypes[] = {"Carrier", "ProcessJob", "ControlJob", "Substrate", "SubstLoc", "BatchLoc"};
static const Strs kAttrs[] = {
	{"ObjID", "ObjType", "LocationID", "CarrierIDStatus", "SlotMapStatus", "CarrierAccessingStatus", "Capacity", "SlotMap", "ContentMap", "Usage"},
	{"ObjID", "ObjType", "PRJobState", "PRProcessStart", "PRRecipeMethod", "RecID", "PRMtlNameList", "RecVariableList"},
	{"ObjID", "ObjType", "State", "StartMethod", "ProcessingCtrlSpec", "MtrlOutSpec"},
	{"ObjID", "ObjType", "SubstLocID", "SubstSource", "SubstDestination", "LotID", "SubstState", "SubstProcState", "SubstIDStatus", "SubstUsage"},
	{"ObjID", "ObjType", "SubstLocState", "SubstID"},
	{"ObjID", "ObjType", "SubstLocState", "SubstID"}};
static int typeOf(const char *t) { for (int i = 0; i < 6; i++) if (t && !strcasecmp(t, kTypes[i])) return i; return -1; }
static Strs ids(CEZGem300 *g, int t) {
	Strs r;
	switch (t) {
	case 0: for (auto &c : g->e87.carriers) r.push_back(c.first); break;
	case 1: for (auto &j : g->e40.prJobs) r.push_back(j.id); break;
	case 2: for (auto &j : g->e40.ctrlJobs) r.push_back(j.id); break;
	case 3: for (auto &s : g->e90.substs) r.push_back(s.id); break;
	case 4: for (auto &l : g->e90.locs) r.push_back(l.id); break;
	case 5: for (auto &b : g->e90.batchLocs) r.push_back(b.id); break;
	}
	return r;
}
#define S std::to_string
// the attribute values of object id (in kAttrs order); false when there is no such object
static bool vals(CEZGem300 *g, int t, const std::string &id, Strs &v) {
	v = {id, kTypes[t]};
	if (t == 0) {
		auto it = g->e87.carriers.find(id); if (it == g->e87.carriers.end()) return false;
		auto &c = it->second; Strs cm; for (auto &s : c.slots) cm.push_back(s.substrate);
		v.insert(v.end(), {c.location, S(c.idStatus), S(c.slotMapStatus), S(c.accessing), S(c.slots.size()), c.slotMap, join(cm), c.usage});
		return true;
	}
	if (t == 1) for (auto &j : g->e40.prJobs) if (j.id == id) {
		Strs cs, ps; for (auto &c : j.carriers) cs.push_back(c.first); for (auto &q : j.params) ps.push_back(q.first + "=" + q.second);
		v.insert(v.end(), {S(j.state), S(j.autostart), S(j.recipeMethod), j.ppid, join(cs), join(ps)});
		return true;
	}
	if (t == 2) for (auto &j : g->e40.ctrlJobs) if (j.id == id) {
		Strs mo; for (auto &m : j.mtrlOut) mo.push_back(join(m, " "));
		v.insert(v.end(), {S(j.state), S(j.autostart), join(j.prJobs), join(mo)});
		return true;
	}
	if (t == 3) if (auto *s = subst(g->e90, id)) {
		v.insert(v.end(), {s->location, s->source, s->destination, s->lot, S(s->tran), S(s->proc), S(s->read), S(s->usage)});
		return true;
	}
	if (t == 4) if (auto *l = loc(g->e90, id)) { v.insert(v.end(), {S(l->state), l->substrate}); return true; }
	if (t == 5) if (auto *b = batch(g->e90, id)) { v.insert(v.end(), {S(b->state), join(b->substrates)}); return true; }
	return false;
}
#undef S
EZ_API int EZ300GetObjectList(CEZGem300 *p, const char *type, char *buf) {
	LOCK; int t = typeOf(type); if (t < 0) return ERR_INVALID_PARAM;
	Strs v = ids(p, t); put(buf, join(v)); return (int)v.size();
}
EZ_API int EZ300GetAttrName(CEZGem300 *p, const char *type, char *buf) {
	LOCK; int t = typeOf(type); if (t < 0) return ERR_INVALID_PARAM;
	put(buf, join(kAttrs[t])); return (int)kAttrs[t].size();
}
// the attribute's values comma-joined; returns their count
EZ_API int EZ300GetAttrData(CEZGem300 *p, const char *type, const char *id, const char *attr, char *buf) {
	LOCK; int t = typeOf(type); if (t < 0) return ERR_INVALID_PARAM;
	Strs v; if (!vals(p, t, id ? id : "", v)) return ERR_NOT_FOUND;
	for (size_t i = 0; i < kAttrs[t].size(); i++)
		if (attr && !strcasecmp(attr, kAttrs[t][i].c_str())) { put(buf, v[i]); return (int)split(v[i]).size(); }
	return ERR_NOT_FOUND;
}
