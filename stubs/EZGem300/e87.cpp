// Stand-in of the vendor's native GEM300 driver: the e87 part (load ports, carriers, carrier actions).
#include "ezgem.h"
#include <cstring>
#include <strings.h>

#define E87_LOCK if (!p) return ERR_INVALID_OBJECT; std::lock_guard<std::recursive_mutex> lk(p->mu); E87 &e = p->e87; (void)e;

// S3F17 CARRIERACTIONs in the order of events 1601..1614
static const char *kActions[] = { "ProceedWithCarrier", "CancelCarrier", "CancelCarrierAtPort", "Bind", "CancelBind",
	"ReserveAtPort", "CancelReservationAtPort", "CancelAllCarrierOut", "CancelCarrierNotification", "CancelCarrierOut",
	"CarrierIn", "CarrierNotification", "CarrierOut", "CarrierRelease" };

static int64_t ival(const Item &it, size_t k = 0) { return (it.fmt != F_L && it.fmt != F_A && it.count() > k) ? it.i(k) : 0; }
// a state change: the event for the app and S6F11 with the event number as CEID
static void raise(CEZGem300 *g, int ev, int port, int st) { ez_event(g, ev, port * 1000 + st); e30_send_event(g, ev); }
static E87::Port *lport(CEZGem300 *g, int id) { auto it = g->e87.ports.find(id); return it == g->e87.ports.end() ? nullptr : &it->second; }
static E87::Carrier *atPort(CEZGem300 *g, int pt) {
	for (auto &c : g->e87.carriers) if (c.second.port == pt) return &c.second;
	return nullptr;
}
// by id; an empty id means the carrier at the port
static E87::Carrier *find(CEZGem300 *g, int pt, const std::string &id) {
	if (id.empty()) return atPort(g, pt);
	auto it = g->e87.carriers.find(id); return it == g->e87.carriers.end() ? nullptr : &it->second;
}
static std::string where(E87::Port &lp) { return lp.dock ? lp.location + "_DOCKED" : lp.location; }
// carrier gone: port no longer associated (1331), carrier deleted (1421)
static void drop(CEZGem300 *g, std::string id) {
	auto it = g->e87.carriers.find(id); if (it == g->e87.carriers.end()) return;
	int pt = it->second.port; g->e87.carriers.erase(it);
	if (E87::Port *lp = lport(g, pt)) {
		if (lp->carrier == id) lp->carrier.clear();
		if (lp->association != 0) { lp->association = 0; raise(g, 1331, pt, 0); }
	}
	raise(g, 1421, pt, 0);
}
static std::string joinPorts(const std::vector<int> &v) {
	std::string s; for (int x : v) s += (s.empty() ? "" : ",") + std::to_string(x); return s;
}

EZ_API int32_t EZ300SetLoadPort(CEZGem300 *p, int32_t port, int32_t, int32_t accessMode, const char *location, const char *) {
	E87_LOCK
	if (port <= 0 || accessMode < 0 || accessMode > 1) return ERR_INVALID_PARAM;
	E87::Port &lp = e.ports[port]; lp.id = port; lp.location = str(location); lp.accessMode = accessMode;
	return 0;
}

EZ_API int32_t EZ300SetTransferState(CEZGem300 *p, int32_t port, int32_t s) {
	E87_LOCK
	E87::Port *lp = lport(p, port); if (!lp) return ERR_NOT_FOUND;
	if (s < 0 || s > 5) return ERR_INVALID_PARAM;
	lp->transfer = s; raise(p, 1301, port, s);
	return 0;
}

EZ_API int32_t EZ300SetCarrierArrived(CEZGem300 *p, int32_t port) { return EZ300SetTransferState(p, port, 5); }

EZ_API int32_t EZ300SetCarrierRemoved(CEZGem300 *p, int32_t port) {
	E87_LOCK
	E87::Port *lp = lport(p, port); if (!lp) return ERR_NOT_FOUND;
	if (E87::Carrier *c = atPort(p, port)) drop(p, c->id);
	lp->transfer = 3; raise(p, 1301, port, 3);   // ReadyToLoad
	return 0;
}

static int32_t setPortFlag(CEZGem300 *p, int32_t port, int32_t s, int E87::Port::*f) {
	E87_LOCK
	E87::Port *lp = lport(p, port); if (!lp) return ERR_NOT_FOUND;
	if (s < 0 || s > 1) return ERR_INVALID_PARAM;
	lp->*f = s;
	if (E87::Carrier *c = atPort(p, port)) c->location = where(*lp);
	return 0;
}
EZ_API int32_t EZ300SetDoorState(CEZGem300 *p, int32_t port, int32_t s) { return setPortFlag(p, port, s, &E87::Port::door); }
EZ_API int32_t EZ300SetDockState(CEZGem300 *p, int32_t port, int32_t s) { return setPortFlag(p, port, s, &E87::Port::dock); }
EZ_API int32_t EZ300SetClampState(CEZGem300 *p, int32_t port, int32_t s) { return setPortFlag(p, port, s, &E87::Port::clamp); }
EZ_API int32_t EZ300SetLoadPortAccessMode(CEZGem300 *p, int32_t port, int32_t s) { return setPortFlag(p, port, s, &E87::Port::accessMode); }

// ID read (0 ok / 1 failed): the carrier is at the port, associated (1331), its ID waits for the host (1401)
EZ_API int32_t EZ300SetCarrierIDRead(CEZGem300 *p, int32_t port, const char *id, int32_t result) {
	E87_LOCK
	E87::Port *lp = lport(p, port); if (!lp) return ERR_NOT_FOUND;
	if (result < 0 || result > 1) return ERR_INVALID_PARAM;
	std::string cid = str(id);
	if (E87::Carrier *old = atPort(p, port)) if (old->id != cid) drop(p, old->id);
	auto it = e.carriers.find(cid);
	if (it != e.carriers.end() && it->second.port != port) drop(p, cid);   // it was read at another port
	E87::Carrier &c = e.carriers[cid];
	c.id = cid; c.port = port; c.location = where(*lp); c.idStatus = 1; c.slots.resize(25);
	lp->carrier = cid;
	if (lp->association != 1) { lp->association = 1; raise(p, 1331, port, 1); }
	raise(p, 1401, port, 1);
	return 0;
}

// ID status 0..3: 1401, and 1411 (2 VerificationOK) / 1412 (3 VerificationFailed)
EZ_API int32_t EZ300SetCarrierIDStatus(CEZGem300 *p, int32_t port, const char *id, int32_t s) {
	E87_LOCK
	if (s < 0 || s > 3) return ERR_INVALID_PARAM;
	std::string cid = str(id);
	E87::Carrier *c = find(p, port, cid);
	if (!c && (c = atPort(p, port)) != nullptr && !c->id.empty()) c = nullptr;   // only a carrier read without an ID
	if (c && c->id.empty() && !cid.empty()) {   // takes the ID the host gave
		E87::Carrier n = *c; e.carriers.erase(n.id); n.id = cid;
		c = &(e.carriers[cid] = n);
		if (E87::Port *lp = lport(p, port)) lp->carrier = cid;
	}
	if (!c) return ERR_NOT_FOUND;
	c->idStatus = s; raise(p, 1401, c->port, s);
	if (s == 2) raise(p, 1411, c->port, s);
	if (s == 3) raise(p, 1412, c->port, s);
	return 0;
}

// slot map text: one digit a slot ("3333000..."), or a comma list
EZ_API int32_t EZ300SetSlotMapRead(CEZGem300 *p, int32_t port, const char *id, const char *map, int32_t result) {
	E87_LOCK
	if (result < 0 || result > 1) return ERR_INVALID_PARAM;
	E87::Carrier *c = find(p, port, str(id)); if (!c) return ERR_NOT_FOUND;
	c->slotMap = str(map);
	std::vector<int> v; std::string t;
	if (c->slotMap.find(',') != std::string::npos) {
		for (char ch : c->slotMap + ",") if (ch == ',') { v.push_back(atoi(t.c_str())); t.clear(); } else t += ch;
	} else for (char ch : c->slotMap) if (isdigit((unsigned char)ch)) v.push_back(ch - '0');
	c->slots.resize(25);
	for (size_t i = 0; i < 25; i++) c->slots[i].state = i < v.size() ? v[i] : 0;
	c->slotMapStatus = 1; raise(p, 1501, c->port, 1);
	return 0;
}

EZ_API int32_t EZ300SetSlotMapStatus(CEZGem300 *p, int32_t port, const char *id, int32_t s) {
	E87_LOCK
	if (s < 0 || s > 3) return ERR_INVALID_PARAM;
	E87::Carrier *c = find(p, port, str(id)); if (!c) return ERR_NOT_FOUND;
	c->slotMapStatus = s; raise(p, 1501, c->port, s);
	if (s == 2) raise(p, 1511, c->port, s);
	if (s == 3) raise(p, 1512, c->port, s);
	return 0;
}

EZ_API int32_t EZ300SetCarrierAccessState(CEZGem300 *p, int32_t port, int32_t s, const char *id) {
	E87_LOCK
	if (s < 0 || s > 3) return ERR_INVALID_PARAM;
	E87::Carrier *c = find(p, port, str(id)); if (!c) return ERR_NOT_FOUND;
	c->accessing = s; raise(p, 1321, c->port, s);
	return 0;
}

EZ_API int32_t EZ300DeleteCarrier(CEZGem300 *p, const char *id) {
	E87_LOCK
	if (!e.carriers.count(str(id))) return ERR_NOT_FOUND;
	drop(p, str(id));
	return 0;
}

EZ_API int32_t EZ300DeleteAllCarrier(CEZGem300 *p) {
	E87_LOCK
	std::vector<std::string> ids; for (auto &c : e.carriers) ids.push_back(c.first);
	for (auto &id : ids) drop(p, id);
	return 0;
}

EZ_API int32_t EZ300GetLoadPortInfo(CEZGem300 *p, int32_t port, char *loc, char *carrier, int32_t *access, int32_t *transfer,
	int32_t *resv, int32_t *assoc) {
	E87_LOCK
	E87::Port *lp = lport(p, port); if (!lp) return ERR_NOT_FOUND;
	put(loc, lp->location); put(carrier, lp->carrier);
	if (access) *access = lp->accessMode;
	if (transfer) *transfer = lp->transfer;
	if (resv) *resv = lp->reservation;
	if (assoc) *assoc = lp->association;
	return 0;
}

EZ_API int32_t EZ300GetCarrierInfo(CEZGem300 *p, const char *id, char *loc, int32_t *idStatus, int32_t *slotMapStatus,
	int32_t *accessing, char *slotMap, char *usage) {
	E87_LOCK
	auto it = e.carriers.find(str(id)); if (it == e.carriers.end()) return ERR_NOT_FOUND;
	E87::Carrier &c = it->second;
	put(loc, c.location); put(slotMap, c.slotMap); put(usage, c.usage);
	if (idStatus) *idStatus = c.idStatus;
	if (slotMapStatus) *slotMapStatus = c.slotMapStatus;
	if (accessing) *accessing = c.accessing;
	return 0;
}

// slot 1..25: state, lot id, substrate id
EZ_API int32_t EZ300GetSlotInfo(CEZGem300 *p, const char *id, int32_t slot, int32_t *state, char *lot, char *subst) {
	E87_LOCK
	auto it = e.carriers.find(str(id)); if (it == e.carriers.end()) return ERR_NOT_FOUND;
	if (slot < 1 || slot > 25) return ERR_INVALID_PARAM;
	E87::Carrier &c = it->second; c.slots.resize(25);
	E87::Slot &s = c.slots[slot - 1];
	if (state) *state = s.state;
	put(lot, s.lot); put(subst, s.substrate);
	return 0;
}

// ---- host requests, by message id ----
static E87::Action *action(CEZGem300 *g, int msgId, int f = 0) {
	auto it = g->e87.actions.find(msgId);
	if (it == g->e87.actions.end() || (f && it->second.req.f != f)) return nullptr;
	return &it->second;
}

EZ_API int32_t EZ300GetCarrierActionInfo(CEZGem300 *p, int32_t msgId, int32_t *port, char *carrier, int32_t *contentCount,
	int32_t *slotMapCount) {
	E87_LOCK
	E87::Action *a = action(p, msgId); if (!a) return ERR_INVALID_MSGID;
	if (port) *port = a->port;
	put(carrier, a->carrier);
	if (contentCount) *contentCount = (int32_t)a->contentMap.size();
	if (slotMapCount) *slotMapCount = (int32_t)a->slotMap.size();
	return 0;
}

// content map entry idx: "lot,substrate"
EZ_API int32_t EZ300GetContentMapInfo(CEZGem300 *p, int32_t msgId, int32_t idx, char *buf) {
	E87_LOCK
	E87::Action *a = action(p, msgId); if (!a) return ERR_INVALID_MSGID;
	if (idx < 0 || idx >= (int)a->contentMap.size()) return ERR_INVALID_PARAM;
	put(buf, a->contentMap[idx]);
	return 0;
}

// slot map: one digit a slot
EZ_API int32_t EZ300GetSlotMapInfo(CEZGem300 *p, int32_t msgId, char *buf) {
	E87_LOCK
	E87::Action *a = action(p, msgId); if (!a) return ERR_INVALID_MSGID;
	put(buf, a->slotMap);
	return 0;
}

EZ_API int32_t EZ300SetCarrierActionErrorCode(CEZGem300 *p, int32_t msgId, int32_t code, const char *text) {
	E87_LOCK
	E87::Action *a = action(p, msgId); if (!a) return ERR_INVALID_MSGID;
	a->errors.push_back({ code, str(text) });
	return 0;
}

static int32_t hostSetMode(CEZGem300 *p, int32_t msgId, int f, int32_t *mode, char *ports) {
	E87_LOCK
	E87::Action *a = action(p, msgId, f); if (!a) return ERR_INVALID_MSGID;
	if (mode) *mode = a->mode;
	put(ports, joinPorts(a->ports));
	return 0;
}
EZ_API int32_t EZ300GetHostSetLoadPortAccessMode(CEZGem300 *p, int32_t msgId, int32_t *mode, char *ports) { return hostSetMode(p, msgId, 27, mode, ports); }
EZ_API int32_t EZ300GetHostSetLoadPortServiceMode(CEZGem300 *p, int32_t msgId, int32_t *mode, char *ports) { return hostSetMode(p, msgId, 25, mode, ports); }

// S3F18/S3F26/S3F28 <L <U1 CAACK> <L <L <U4 ERRCODE> <A ERRTEXT>>..>>; an accepted request is applied
EZ_API int32_t EZ300ReplyCarrierAction(CEZGem300 *p, int32_t msgId, int32_t caack) {
	E87_LOCK
	E87::Action *a = action(p, msgId); if (!a) return ERR_INVALID_MSGID;
	std::vector<Item> errs;
	for (auto &er : a->errors) errs.push_back(L({ U4(er.first), A(er.second) }));
	Item body = L({ U1(caack), L(errs) });
	int r = ez_reply(p, a->req, &body);
	if (caack == 0) {
		std::vector<int> pts = a->ports;
		if (pts.empty() || (pts.size() == 1 && pts[0] == 0)) { pts.clear(); for (auto &x : e.ports) pts.push_back(x.first); }
		if (a->req.f == 25) {
			for (int pt : pts) if (E87::Port *lp = lport(p, pt)) {
				lp->service = a->mode; lp->transfer = a->mode ? 2 : 1; raise(p, 1301, pt, lp->transfer);
			}
		} else if (a->req.f == 27) {
			for (int pt : pts) if (E87::Port *lp = lport(p, pt)) lp->accessMode = a->mode;
		} else if (a->action == kActions[0]) {   // ProceedWithCarrier: content map and usage onto the carrier
			E87::Carrier *c = find(p, a->port, a->carrier);
			if (!c && (c = atPort(p, a->port)) != nullptr && !c->id.empty()) c = nullptr;   // only one read without an ID
			if (c) {
				c->slots.resize(25);
				for (size_t i = 0; i < a->contentMap.size() && i < 25; i++) {
					const std::string &t = a->contentMap[i]; size_t k = t.find(',');
					c->slots[i].lot = t.substr(0, k); c->slots[i].substrate = k == std::string::npos ? "" : t.substr(k + 1);
				}
				if (!a->usage.empty()) c->usage = a->usage;
			}
		} else {   // Bind/ReserveAtPort reserve the port, CancelBind/CancelReservationAtPort free it (1311)
			int rs = (a->action == kActions[3] || a->action == kActions[5]) ? 1 :
				(a->action == kActions[4] || a->action == kActions[6]) ? 0 : -1;
			E87::Port *lp = lport(p, a->port);
			if (rs >= 0 && lp && lp->reservation != rs) { lp->reservation = rs; raise(p, 1311, a->port, rs); }
		}
	}
	e.actions.erase(msgId);
	return r;
}

// ports of a PTN item: one value, an array, or a list of them
static void portsOf(const Item &it, std::vector<int> &v) {
	if (it.fmt == F_L) { for (auto &s : it.list) portsOf(s, v); return; }
	if (it.fmt != F_A) for (size_t k = 0; k < it.count(); k++) v.push_back((int)it.i(k));
}

bool e87_on_msg(CEZGem300 *g, int msgId, Msg &m) {
	if (m.s != 3 || (m.f != 17 && m.f != 25 && m.f != 27)) return false;
	const Item &b = m.body;
	if (!m.hasBody || b.fmt != F_L || b.list.size() < 2) return false;
	E87::Action a;
	a.req.s = m.s; a.req.f = m.f; a.req.w = m.w; a.req.dev = m.dev; a.req.sys = m.sys;
	int ev = 0;
	if (m.f == 17) {   // <L <U4 DATAID> <A CARRIERACTION> <A CARRIERSPEC> <U1 PTN> <L <L <A name> value>..>>
		if (b.list.size() < 4) return false;
		std::string act = b.list[1].text();
		for (int k = 0; k < 14; k++) if (!strcasecmp(act.c_str(), kActions[k])) { ev = 1601 + k; a.action = kActions[k]; }
		if (!ev) {   // unknown CARRIERACTION: CAACK 1 (invalid command)
			Item r = L({ U1(1), L() });
			ez_reply(g, m, &r); return true;
		}
		a.carrier = b.list[2].text(); a.port = (int)ival(b.list[3]);
		if (b.list.size() > 4 && b.list[4].fmt == F_L) for (auto &at : b.list[4].list) {
			if (at.fmt != F_L || at.list.size() < 2) continue;
			std::string name = at.list[0].text(); const Item &v = at.list[1];
			if (!strcasecmp(name.c_str(), "ContentMap") && v.fmt == F_L) {
				for (auto &s : v.list) {
					std::string t;
					if (s.fmt == F_L) for (size_t k = 0; k < s.list.size(); k++) t += (k ? "," : "") + s.list[k].text();
					else t = s.text();
					a.contentMap.push_back(t);
				}
			} else if (!strcasecmp(name.c_str(), "SlotMap")) {
				std::vector<int> v2; portsOf(v, v2);
				for (int x : v2) a.slotMap += (char)('0' + (x < 0 ? 0 : x % 10));
			} else if (!strcasecmp(name.c_str(), "Usage")) a.usage = v.text();
		}
	} else {
		// S3F25 <L <A PORTACTION> <U1 PTN> <L attrs>>, S3F27 <L <U1 ACCESSMODE> <L <U1 PTN>..>> (a leading DATAID is skipped)
		size_t k = 0;
		if (m.f == 25) {
			while (k < b.list.size() && b.list[k].fmt != F_A) k++;
			if (k + 1 >= b.list.size()) return false;
			std::string t = b.list[k].text();
			for (auto &ch : t) ch = toupper((unsigned char)ch);
			a.action = b.list[k].text(); a.mode = t.find("OUT") == std::string::npos ? 1 : 0;
			portsOf(b.list[k + 1], a.ports);
			ev = 1702;
		} else {
			k = b.list.size() - 2;
			a.mode = (int)ival(b.list[k]); portsOf(b.list[k + 1], a.ports);
			ev = 1701;
		}
		if (!a.ports.empty()) a.port = a.ports[0];
	}
	g->e87.actions[msgId] = a;
	ez_event(g, ev, msgId);
	return true;
}
