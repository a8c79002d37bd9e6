// Stand-in of the vendor's native GEM300 driver: the core (object, HSMS link, events, message store, SML log).
#include "ezgem.h"
#include <sys/socket.h>
#include <sys/stat.h>
#include <netinet/in.h>
#include <netinet/tcp.h>
#include <arpa/inet.h>
#include <unistd.h>
#include <poll.h>
#include <climits>
#include <cstring>
#include <cstdio>
#include <ctime>
#include <chrono>
#include <new>
#include <algorithm>

typedef std::lock_guard<std::recursive_mutex> Lock;
#define G(ret) if (!g) return ret; Lock lk(g->mu)
#define GV if (!g) return; Lock lk(g->mu)

// ---------------- internal API ----------------
void ez_event(CEZGem300 *g, int16_t id, int32_t lParam) { g->queue.push_back({false, id, lParam}); g->cv.notify_all(); }

int ez_store(CEZGem300 *g, const SecsMsg &m, bool received) {
	int id = g->nextMsgId++;
	Msg &s = g->msgs[id];
	s = Msg(); (SecsMsg &)s = m; s.received = received;
	if (m.hasBody) s.top.push_back(m.body);
	return id;
}
Msg *ez_msg(CEZGem300 *g, int msgId) { auto it = g->msgs.find(msgId); return it == g->msgs.end() ? nullptr : &it->second; }

std::string ez_now(CEZGem300 *g) {
	auto now = std::chrono::system_clock::now();
	time_t t = std::chrono::system_clock::to_time_t(now);
	int cs = (int)(std::chrono::duration_cast<std::chrono::milliseconds>(now.time_since_epoch()).count() % 1000 / 10);
	struct tm tm; localtime_r(&t, &tm);
	char b[40];
	strftime(b, sizeof b, g->timeFormat == 12 ? "%y%m%d%H%M%S" : "%Y%m%d%H%M%S", &tm);
	std::string s = b;
	if (g->timeFormat == 16) { snprintf(b, sizeof b, "%02d", cs); s += b; }
	return s;
}

void ez_log(CEZGem300 *g, const SecsMsg &m, bool in) {
	if (!g->logOn || g->logPath.empty() || g->skipLog.count(m.s * 1000 + m.f)) return;
	FILE *f = fopen(g->logPath.c_str(), "a");
	if (!f) return;
	auto now = std::chrono::system_clock::now();
	time_t t = std::chrono::system_clock::to_time_t(now);
	struct tm tm; localtime_r(&t, &tm);
	char b[40]; strftime(b, sizeof b, "%Y-%m-%d %H:%M:%S", &tm);
	int ms = (int)(std::chrono::duration_cast<std::chrono::milliseconds>(now.time_since_epoch()).count() % 1000);
	fprintf(f, "%s.%03d %s %s\n", b, ms, in ? "<<" : ">>", sml(m).c_str());
	fclose(f);
}

static bool sendAll(int fd, const std::string &b) {
	size_t n = 0;
	while (n < b.size()) { ssize_t r = send(fd, b.data() + n, b.size() - n, MSG_NOSIGNAL); if (r <= 0) return false; n += r; }
	return true;
}
static int sendRaw(CEZGem300 *g, const SecsMsg &m) {
	if (g->sockFd < 0 || !g->selected) return ERR_NOT_CONNECTED;
	if (!sendAll(g->sockFd, frame(m))) return ERR_NOT_CONNECTED;
	ez_log(g, m, false);
	ez_event(g, 402, m.s * 1000 + m.f);
	return 0;
}
int ez_send(CEZGem300 *g, SecsMsg m) { m.sys = g->nextSys++; m.dev = g->deviceId; return sendRaw(g, m); }
int ez_reply(CEZGem300 *g, const SecsMsg &p, const Item *body) {
	SecsMsg r; r.s = p.s; r.f = p.f + 1; r.dev = g->deviceId; r.sys = p.sys;
	if (body) { r.hasBody = true; r.body = *body; }
	return sendRaw(g, r);
}

// ---------------- control state ----------------
static void setControl(CEZGem300 *g, int c) {
	if (g->control == c) return;
	g->control = c;
	ez_event(g, (int16_t)(1000 + c), c);
}

// ---------------- the link ----------------
static void linkLost(CEZGem300 *g) {
	if (g->sockFd >= 0) { close(g->sockFd); g->sockFd = -1; }
	if (g->selected) ez_event(g, 2, 0);
	g->selected = false; g->communicating = false;
}

// the core's own answers, before the parts see the message
static bool coreMsg(CEZGem300 *g, Msg &m) {
	if (m.s != 1 || !(m.f & 1)) return false;
	bool own = !g->autoReplyOff.count(m.s * 1000 + m.f);
	if (m.f == 1) {
		Item b = L({A(g->model), A(g->softRev)});
		if (own && m.w) ez_reply(g, m, &b);
	} else if (m.f == 13) {
		Item b = L({B(std::string(1, '\0')), L({A(g->model), A(g->softRev)})});
		if (own && m.w) ez_reply(g, m, &b);
		g->communicating = true;
		ez_event(g, 1010, 0);
		e30_on_communicating(g);
	} else if (m.f == 15) {
		Item b = B(std::string(1, '\0'));
		if (own && m.w) ez_reply(g, m, &b);
		setControl(g, 1);
	} else if (m.f == 17) {
		Item b = B(std::string(1, '\0'));
		if (own && m.w) ez_reply(g, m, &b);
		setControl(g, 3);
	} else return false;
	return true;
}

static void onData(CEZGem300 *g, const SecsMsg &sm) {
	int id = ez_store(g, sm, true);
	Msg &m = g->msgs[id];
	ez_log(g, m, true);
	g->queue.push_back({true, 0, id});
	ez_event(g, 401, m.s * 1000 + m.f);
	if (coreMsg(g, m)) return;
	if (e87_on_msg(g, id, m)) return;
	if (ez_msg(g, id) && e40_on_msg(g, id, m)) return;
	if (ez_msg(g, id) && e90_on_msg(g, id, m)) return;
	if (ez_msg(g, id)) e30_on_msg(g, id, m);
}

static void onFrame(CEZGem300 *g, const std::string &hb) {
	SecsMsg m; int st = 0;
	bool ok = unframe(hb, m, st);
	if (hb.size() < 10) return;
	switch (st) {
	case 0:
		if (ok) onData(g, m);
		else { SecsMsg h; h.s = 9; h.f = 7; h.hasBody = true; h.body = B(hb.substr(0, 10)); ez_send(g, h); }
		break;
	case 1: sendAll(g->sockFd, ctrlFrame(2, m.dev, m.sys, 0)); if (!g->selected) { g->selected = true; ez_event(g, 1, 0); } break;
	case 2: if (!g->selected) { g->selected = true; ez_event(g, 1, 0); } break;
	case 5: sendAll(g->sockFd, ctrlFrame(6, 0xffff, m.sys)); break;
	case 9: linkLost(g); break;
	}
}

static bool recvAll(int fd, char *b, size_t n) {
	while (n) { ssize_t r = recv(fd, b, n, 0); if (r <= 0) return false; b += r; n -= r; }
	return true;
}

static void linkLoop(CEZGem300 *g) {
	auto lastTest = std::chrono::steady_clock::now();
	while (g->running) {
		int fd, lfd, passive, port;
		{ Lock lk(g->mu); fd = g->sockFd; lfd = g->listenFd; passive = g->passive; port = g->port; }
		if (fd < 0) {
			if (passive) {
				pollfd p{lfd, POLLIN, 0};
				if (poll(&p, 1, 200) <= 0) continue;
				int c = accept(lfd, nullptr, nullptr);
				if (c < 0) continue;
				Lock lk(g->mu); g->sockFd = c;
			} else {
				int c = socket(AF_INET, SOCK_STREAM, 0);
				sockaddr_in a{}; a.sin_family = AF_INET; a.sin_port = htons((uint16_t)port); a.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
				if (connect(c, (sockaddr *)&a, sizeof a) < 0) {
					close(c);
					for (int i = 0; i < 5 && g->running; i++) usleep(100000);
					continue;
				}
				Lock lk(g->mu); g->sockFd = c;
				sendAll(c, ctrlFrame(1, 0xffff, g->nextSys++));
			}
			continue;
		}
		pollfd p{fd, POLLIN, 0};
		int r = poll(&p, 1, 200);
		if (r == 0) {
			Lock lk(g->mu);
			if (g->linkTest > 0 && g->selected && std::chrono::steady_clock::now() - lastTest > std::chrono::seconds(g->linkTest)) {
				lastTest = std::chrono::steady_clock::now();
				sendAll(fd, ctrlFrame(5, 0xffff, g->nextSys++));
			}
			continue;
		}
		char lb[4]; std::string hb;
		bool ok = r > 0 && recvAll(fd, lb, 4);
		if (ok) {
			uint32_t n = (uint8_t)lb[0] << 24 | (uint8_t)lb[1] << 16 | (uint8_t)lb[2] << 8 | (uint8_t)lb[3];
			ok = n >= 10 && n < (64u << 20);
			if (ok) { hb.resize(n); ok = recvAll(fd, &hb[0], n); }
		}
		Lock lk(g->mu);
		if (g->sockFd != fd) continue;
		if (!ok) linkLost(g);
		else onFrame(g, hb);
	}
}

// dispatcher: one event or message a time, called back without mu
static void dispatchLoop(CEZGem300 *g, int gen) {
	std::unique_lock<std::recursive_mutex> lk(g->mu);
	while (g->running && g->gen == gen) {
		if (g->queue.empty()) { g->cv.wait_for(lk, std::chrono::milliseconds(200)); continue; }
		CEZGem300::Ev e = g->queue.front(); g->queue.pop_front();
		EZ_EVENT_PROC fe = g->onEvent; EZ_MSG_PROC fm = g->onMsg;
		lk.unlock();
		if (e.msg) { if (fm) fm(e.lParam); }
		else if (fe) fe(e.id, e.lParam);
		lk.lock();
	}
	g->dispAlive--;
}

static void stopAll(CEZGem300 *g) {
	std::unique_lock<std::recursive_mutex> lk(g->mu);
	if (!g->running) return;
	g->running = false; g->gen++;
	g->cv.notify_all();
	if (g->sockFd >= 0) shutdown(g->sockFd, SHUT_RDWR);
	lk.unlock();
	if (g->reader.joinable()) g->reader.join();
	// the dispatcher may sit in an app handler that waits for this thread: wait a while, then let it go
	bool self = g->dispatcher.get_id() == std::this_thread::get_id();
	for (int i = 0; i < 150 && !self && g->dispAlive > 0; i++) usleep(20000);
	if (g->dispAlive == 0 && !self) g->dispatcher.join(); else g->dispatcher.detach();
	lk.lock();
	if (g->sockFd >= 0) { close(g->sockFd); g->sockFd = -1; }
	if (g->listenFd >= 0) { close(g->listenFd); g->listenFd = -1; }
	g->selected = false; g->communicating = false;
}

// ---------------- object life ----------------
EZ_API CEZGem300 *EZ300New(int32_t size) { return (CEZGem300 *)::operator new(std::max<size_t>(size, sizeof(CEZGem300))); }
EZ_API CEZGem300 *EZ300Construct(CEZGem300 *p) { return p ? new (p) CEZGem300() : nullptr; }
EZ_API void EZ300Initialize(CEZGem300 *g, int32_t) {}
EZ_API void EZ300Delete(CEZGem300 *g) {
	if (!g) return;
	stopAll(g);
	if (g->dispAlive > 0) return;  // a detached dispatcher is still in an app handler: keep the memory
	g->~CEZGem300();
	::operator delete(g);
}
EZ_API void EZ300ResetEventHandler(CEZGem300 *g) { GV; g->onEvent = nullptr; g->onMsg = nullptr; }
EZ_API void EZ300SetEventHandler(CEZGem300 *g, EZ_EVENT_PROC fe, EZ_MSG_PROC fm) { GV; g->onEvent = fe; g->onMsg = fm; }

EZ_API int32_t EZ300Start(CEZGem300 *g) {
	G(ERR_INVALID_OBJECT);
	if (g->running) return ERR_DUPLICATE;
	if (g->passive) {
		int fd = socket(AF_INET, SOCK_STREAM, 0), one = 1;
		setsockopt(fd, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
		sockaddr_in a{}; a.sin_family = AF_INET; a.sin_port = htons((uint16_t)g->port); a.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
		if (bind(fd, (sockaddr *)&a, sizeof a) < 0 || listen(fd, 1) < 0) { close(fd); return ERR_NOT_CONNECTED; }
		g->listenFd = fd;
	}
	g->running = true; g->dispAlive++;
	ez_event(g, 10, 0);   // no licence key: evaluation mode
	g->reader = std::thread(linkLoop, g);
	g->dispatcher = std::thread(dispatchLoop, g, g->gen);
	return 0;
}
EZ_API int32_t EZ300Stop(CEZGem300 *g) {
	if (!g) return ERR_INVALID_OBJECT;
	{ Lock lk(g->mu); if (!g->running) return ERR_INVALID_OBJECT; }
	stopAll(g);
	return 0;
}
EZ_API int32_t EZ300GetNextEvent(CEZGem300 *g, int16_t *id, int32_t *lParam) {
	G(ERR_INVALID_OBJECT);
	if (g->queue.empty() || g->queue.front().msg) return ERR_EMPTY;   // a message callback comes first
	auto e = g->queue.front(); g->queue.pop_front();
	if (id) *id = e.id;
	if (lParam) *lParam = e.lParam;
	return 0;
}
EZ_API int32_t EZ300GetRuntimeState(CEZGem300 *g) { G(ERR_INVALID_OBJECT); return 0; }   // 0: evaluation, never runtime

// settings
#define PROP(NAME, F) \
	EZ_API int16_t get_##NAME(CEZGem300 *g) { G(ERR_INVALID_OBJECT); return g->F; } \
	EZ_API void set_##NAME(CEZGem300 *g, int16_t v) { GV; g->F = v; }
PROP(Device_ID, deviceId) PROP(Port_Number, port) PROP(Active_Passive_Mode, passive) PROP(Rety_Count, retry)
PROP(Link_Test_Interval, linkTest) PROP(T3_Reply_Timeout, t3) PROP(T5_Connect_Separation_Timeout, t5)
PROP(T6_Control_Transaction_Timeout, t6) PROP(T7_Not_Select_Timeout, t7) PROP(T8_Network_Character_Timeout, t8)
PROP(Communication_Request, commRequest)
EZ_API const char *get_CeID_IP(CEZGem300 *g) { return g ? g->ip : ""; }

EZ_API void EZ300OnlineRemote(CEZGem300 *g) { GV; setControl(g, 3); }
EZ_API void EZ300OnlineLocal(CEZGem300 *g) { GV; setControl(g, 2); }
EZ_API void EZ300OffLine(CEZGem300 *g) { GV; setControl(g, 1); }

EZ_API int32_t EZ300DisableAutoReply(CEZGem300 *g, int16_t s, int16_t f) { G(ERR_INVALID_OBJECT); g->autoReplyOff.insert(s * 1000 + f); return 0; }
EZ_API int32_t EZ300EnableAutoReply(CEZGem300 *g, int16_t s, int16_t f) { G(ERR_INVALID_OBJECT); g->autoReplyOff.erase(s * 1000 + f); return 0; }
EZ_API int32_t EZ300SetTimeFormat(CEZGem300 *g, int16_t v) {
	G(ERR_INVALID_OBJECT);
	if (v != 12 && v != 14 && v != 16) return ERR_INVALID_PARAM;
	g->timeFormat = v; return 0;
}
EZ_API int32_t EZ300GetTimeFormat(CEZGem300 *g) { G(ERR_INVALID_OBJECT); return g->timeFormat; }
EZ_API void EZ300SetFormatCheck(CEZGem300 *g, int16_t v) { GV; g->formatCheck = v; }
EZ_API int32_t EZ300GetFormatCheck(CEZGem300 *g) { G(ERR_INVALID_OBJECT); return g->formatCheck; }
EZ_API void EZ300EnableErrorMessage(CEZGem300 *g) { GV; g->errorMsg = true; }
EZ_API void EZ300DisableErrorMessage(CEZGem300 *g) { GV; g->errorMsg = false; }
EZ_API int32_t EZ300GetErrorMessage(CEZGem300 *g) { G(ERR_INVALID_OBJECT); return g->errorMsg; }

// ---------------- log ----------------
static void makeDirs(const std::string &path) {
	for (size_t i = 1; i < path.size(); i++)
		if (path[i] == '/') mkdir(path.substr(0, i).c_str(), 0777);
}
EZ_API int32_t EZ300SetLogFile(CEZGem300 *g, const char *path) {
	G(ERR_INVALID_OBJECT);
	if (!path || !*path) return ERR_INVALID_PARAM;
	std::string p = path;
	for (char &c : p) if (c == '\\') c = '/';
	if (p[0] != '/') { char cwd[PATH_MAX]; if (getcwd(cwd, sizeof cwd)) p = std::string(cwd) + "/" + p; }
	makeDirs(p);
	FILE *f = fopen(p.c_str(), "a");
	if (!f) return ERR_INVALID_PARAM;
	fclose(f);
	g->logPath = p;
	return 0;
}
static int outStr(char *buf, const std::string &s) {
	if (!buf) return ERR_INVALID_PARAM;
	put(buf, s); return (int)std::min<size_t>(s.size(), EZ_BUF - 1);
}
EZ_API int32_t EZ300GetCurLogFile(CEZGem300 *g, char *buf) { G(ERR_INVALID_OBJECT); return outStr(buf, g->logPath); }
EZ_API void EZ300EnableLog(CEZGem300 *g) { GV; g->logOn = true; }
EZ_API void EZ300DisableLog(CEZGem300 *g) { GV; g->logOn = false; }
EZ_API void EZ300SkipLog(CEZGem300 *g, int16_t s, int16_t f) { GV; g->skipLog.insert(s * 1000 + f); }
EZ_API void EZ300SkipLogReset(CEZGem300 *g, int16_t s, int16_t f) { GV; g->skipLog.erase(s * 1000 + f); }
EZ_API void EZ300SetLogRetention(CEZGem300 *g, int16_t v) { GV; g->logRetention = v; }
EZ_API int32_t EZ300GetLogRetention(CEZGem300 *g) { G(ERR_INVALID_OBJECT); return g->logRetention; }
EZ_API void EZ300SetMaxLogFileSize(CEZGem300 *g, int16_t v) { GV; g->maxLogMB = v; }
EZ_API int32_t EZ300GetMaxLogFileSize(CEZGem300 *g) { G(ERR_INVALID_OBJECT); return g->maxLogMB; }
EZ_API int32_t EZ300SetLogDelTime(CEZGem300 *g, int32_t v) { G(ERR_INVALID_OBJECT); g->logDelTime = v; return 0; }
EZ_API int32_t EZ300GetLogDelTime(CEZGem300 *g) { G(ERR_INVALID_OBJECT); return g->logDelTime; }

// ---------------- message building ----------------
static void sync(Msg &m) {
	m.hasBody = !m.top.empty();
	m.body = m.top.size() == 1 ? m.top[0] : L(m.top);
	m.cur.clear(); m.curStarted = false; m.leftAuto = 0;
}
static void closeLevel(Msg &m);
void ez_add_item(Msg &m, Item it) {
	(m.open.empty() ? m.top : m.open.back()).push_back(std::move(it));
	if (!m.open.empty() && m.fixed.back().second >= 0 && (int)m.open.back().size() >= m.fixed.back().second) closeLevel(m);
	else sync(m);
}
static void closeLevel(Msg &m) {
	Item l = L(std::move(m.open.back()));
	m.open.pop_back(); m.fixed.pop_back();
	ez_add_item(m, std::move(l));
}
static Msg *build(CEZGem300 *g, int id) {   // a closed or unknown id starts empty
	if (id <= 0) return nullptr;
	return &g->msgs[id];
}

EZ_API int32_t EZ300CreateMsg(CEZGem300 *g, int16_t s, int16_t f, int16_t w) {
	G(ERR_INVALID_OBJECT);
	SecsMsg m; m.s = s; m.f = f; m.w = w != 0; m.dev = g->deviceId;
	return ez_store(g, m, false);
}
EZ_API int32_t EZ300CreateEmptyMsg(CEZGem300 *g) { G(ERR_INVALID_OBJECT); SecsMsg m; m.dev = g->deviceId; return ez_store(g, m, false); }
EZ_API int32_t EZ300CreateReplyMsg(CEZGem300 *g, int32_t id) {
	G(ERR_INVALID_OBJECT);
	Msg *p = ez_msg(g, id);
	if (!p) return ERR_INVALID_MSGID;
	SecsMsg m; m.s = p->s; m.f = p->f + 1; m.dev = p->dev; m.sys = p->sys;
	return ez_store(g, m, false);
}
EZ_API int32_t EZ300OpenListItem(CEZGem300 *g, int32_t id) {
	G(ERR_INVALID_OBJECT); Msg *m = build(g, id); if (!m) return ERR_INVALID_MSGID;
	m->open.push_back({}); m->fixed.push_back({m->open.size(), -1}); return 0;
}
EZ_API int32_t EZ300CloseListItem(CEZGem300 *g, int32_t id) {
	G(ERR_INVALID_OBJECT); Msg *m = ez_msg(g, id); if (!m) return ERR_INVALID_MSGID;
	if (m->open.empty()) return ERR_INVALID_PARAM;
	closeLevel(*m); return 0;
}
EZ_API int32_t EZ300AddListItem(CEZGem300 *g, int32_t id, int32_t n) {
	G(ERR_INVALID_OBJECT); Msg *m = build(g, id); if (!m) return ERR_INVALID_MSGID;
	if (n < 0) return ERR_INVALID_PARAM;
	if (n == 0) ez_add_item(*m, L());
	else { m->open.push_back({}); m->fixed.push_back({m->open.size(), n}); }
	return 0;
}
template <class T> static int32_t addNum(CEZGem300 *g, int32_t id, int fmt, const T *v, int32_t n) {
	G(ERR_INVALID_OBJECT); Msg *m = build(g, id); if (!m) return ERR_INVALID_MSGID;
	if (n < 0 || (n && !v)) return ERR_INVALID_PARAM;
	Item it; it.fmt = fmt;
	for (int k = 0; k < n; k++) {
		Item e = fmt == F_F4 ? F4(v[k]) : fmt == F_F8 ? F8(v[k]) : fmt == F_BOOL ? BOOL(v[k] != 0) : num(fmt, {std::to_string(v[k])});
		it.data += e.data;
	}
	ez_add_item(*m, it); return 0;
}
EZ_API int32_t EZ300AddBinaryItem(CEZGem300 *g, int32_t id, const uint8_t *v, int32_t n) { return addNum(g, id, F_B, v, n); }
EZ_API int32_t EZ300AddBoolItem(CEZGem300 *g, int32_t id, const uint8_t *v, int32_t n) { return addNum(g, id, F_BOOL, v, n); }
EZ_API int32_t EZ300AddI1Item(CEZGem300 *g, int32_t id, const int8_t *v, int32_t n) { return addNum(g, id, F_I1, v, n); }
EZ_API int32_t EZ300AddU1Item(CEZGem300 *g, int32_t id, const uint8_t *v, int32_t n) { return addNum(g, id, F_U1, v, n); }
EZ_API int32_t EZ300AddI2Item(CEZGem300 *g, int32_t id, const int16_t *v, int32_t n) { return addNum(g, id, F_I2, v, n); }
EZ_API int32_t EZ300AddU2Item(CEZGem300 *g, int32_t id, const uint16_t *v, int32_t n) { return addNum(g, id, F_U2, v, n); }
EZ_API int32_t EZ300AddI4Item(CEZGem300 *g, int32_t id, const int32_t *v, int32_t n) { return addNum(g, id, F_I4, v, n); }
EZ_API int32_t EZ300AddU4Item(CEZGem300 *g, int32_t id, const uint32_t *v, int32_t n) { return addNum(g, id, F_U4, v, n); }
EZ_API int32_t EZ300AddI8Item(CEZGem300 *g, int32_t id, const int64_t *v, int32_t n) { return addNum(g, id, F_I8, v, n); }
EZ_API int32_t EZ300AddU8Item(CEZGem300 *g, int32_t id, const uint64_t *v, int32_t n) { return addNum(g, id, F_U8, v, n); }
EZ_API int32_t EZ300AddF4Item(CEZGem300 *g, int32_t id, const float *v, int32_t n) { return addNum(g, id, F_F4, v, n); }
EZ_API int32_t EZ300AddF8Item(CEZGem300 *g, int32_t id, const double *v, int32_t n) { return addNum(g, id, F_F8, v, n); }
EZ_API int32_t EZ300AddAsciiItem(CEZGem300 *g, int32_t id, const char *s, int32_t len) {
	G(ERR_INVALID_OBJECT); Msg *m = build(g, id); if (!m) return ERR_INVALID_MSGID;
	std::string t = s ? s : "";
	if (len >= 0 && (size_t)len < t.size()) t.resize(len);
	ez_add_item(*m, A(t)); return 0;
}

// ---------------- message reading (cursor) ----------------
static const Item *peek(Msg &m) {
	while (!m.cur.empty() && m.cur.back().second >= m.cur.back().first->list.size()) { m.cur.pop_back(); m.leftAuto++; }
	if (m.cur.empty()) return m.curStarted || !m.hasBody ? nullptr : &m.body;
	return &m.cur.back().first->list[m.cur.back().second];
}
static void advance(Msg &m) { if (m.cur.empty()) m.curStarted = true; else m.cur.back().second++; }
static Msg *rd(CEZGem300 *g, int id) { return ez_msg(g, id); }

EZ_API int32_t EZ300GetListItem(CEZGem300 *g, int32_t id) {
	G(ERR_INVALID_OBJECT); Msg *m = rd(g, id); if (!m) return ERR_INVALID_MSGID;
	const Item *it = peek(*m);
	if (!it) return ERR_EMPTY;
	if (it->fmt != F_L) return ERR_INVALID_FORMAT;
	advance(*m); m->cur.push_back({it, 0});
	return (int32_t)it->list.size();
}
EZ_API int32_t EZ300GetListItemOpen(CEZGem300 *g, int32_t id) { return EZ300GetListItem(g, id); }
EZ_API int32_t EZ300GetListItemClose(CEZGem300 *g, int32_t id) {
	G(ERR_INVALID_OBJECT); Msg *m = rd(g, id); if (!m) return ERR_INVALID_MSGID;
	if (m->leftAuto > 0) { m->leftAuto--; return 0; }
	if (m->cur.empty()) return ERR_INVALID_PARAM;
	m->cur.pop_back(); return 0;
}
EZ_API int32_t EZ300ResetMsgReceived(CEZGem300 *g, int32_t id) {
	G(ERR_INVALID_OBJECT); Msg *m = rd(g, id); if (!m) return ERR_INVALID_MSGID;
	m->cur.clear(); m->curStarted = false; m->leftAuto = 0; return 0;
}
static int32_t nextInfo(CEZGem300 *g, int32_t id, bool sub, bool count) {
	G(ERR_INVALID_OBJECT); Msg *m = rd(g, id); if (!m) return ERR_INVALID_MSGID;
	const Item *it = peek(*m);
	if (!it) return ERR_EMPTY;
	if (sub) { if (it->fmt != F_L || it->list.empty()) return ERR_INVALID_FORMAT; it = &it->list[0]; }
	return count ? (int32_t)it->count() : it->fmt;
}
EZ_API int32_t EZ300GetNextItemFormat(CEZGem300 *g, int32_t id) { return nextInfo(g, id, false, false); }
EZ_API int32_t EZ300GetNextItemCount(CEZGem300 *g, int32_t id) { return nextInfo(g, id, false, true); }
EZ_API int32_t EZ300GetSubItemFormat(CEZGem300 *g, int32_t id) { return nextInfo(g, id, true, false); }
EZ_API int32_t EZ300GetSubItemCount(CEZGem300 *g, int32_t id) { return nextInfo(g, id, true, true); }

// the next item of fmt (or, when the next is a list, its first sub item: the list is entered)
static const Item *take(Msg &m, int fmt) {
	const Item *it = peek(m);
	if (!it) return nullptr;
	if (it->fmt == F_L && fmt != F_L && !it->list.empty() && it->list[0].fmt == fmt) { advance(m); m.cur.push_back({it, 0}); it = &it->list[0]; }
	if (it->fmt != fmt) return nullptr;
	advance(m);
	return it;
}
template <class T> static int32_t getNum(CEZGem300 *g, int32_t id, int fmt, T *v) {
	G(ERR_INVALID_OBJECT); Msg *m = rd(g, id); if (!m) return ERR_INVALID_MSGID;
	const Item *it = take(*m, fmt);
	if (!it) return ERR_INVALID_FORMAT;
	size_t n = it->count();
	for (size_t k = 0; k < n && v; k++) v[k] = (fmt == F_F4 || fmt == F_F8) ? (T)it->f(k) : (T)it->i(k);
	return (int32_t)n;
}
EZ_API int32_t EZ300GetBinaryItem(CEZGem300 *g, int32_t id, uint8_t *v) { return getNum(g, id, F_B, v); }
EZ_API int32_t EZ300GetBoolItem(CEZGem300 *g, int32_t id, uint8_t *v) { return getNum(g, id, F_BOOL, v); }
EZ_API int32_t EZ300GetI1Item(CEZGem300 *g, int32_t id, int8_t *v) { return getNum(g, id, F_I1, v); }
EZ_API int32_t EZ300GetU1Item(CEZGem300 *g, int32_t id, uint8_t *v) { return getNum(g, id, F_U1, v); }
EZ_API int32_t EZ300GetI2Item(CEZGem300 *g, int32_t id, int16_t *v) { return getNum(g, id, F_I2, v); }
EZ_API int32_t EZ300GetU2Item(CEZGem300 *g, int32_t id, uint16_t *v) { return getNum(g, id, F_U2, v); }
EZ_API int32_t EZ300GetI4Item(CEZGem300 *g, int32_t id, int32_t *v) { return getNum(g, id, F_I4, v); }
EZ_API int32_t EZ300GetU4Item(CEZGem300 *g, int32_t id, uint32_t *v) { return getNum(g, id, F_U4, v); }
EZ_API int32_t EZ300GetI8Item(CEZGem300 *g, int32_t id, int64_t *v) { return getNum(g, id, F_I8, v); }
EZ_API int32_t EZ300GetU8Item(CEZGem300 *g, int32_t id, uint64_t *v) { return getNum(g, id, F_U8, v); }
EZ_API int32_t EZ300GetF4Item(CEZGem300 *g, int32_t id, float *v) { return getNum(g, id, F_F4, v); }
EZ_API int32_t EZ300GetF8Item(CEZGem300 *g, int32_t id, double *v) { return getNum(g, id, F_F8, v); }
EZ_API int32_t EZ300GetAsciiItem(CEZGem300 *g, int32_t id, char *buf) {
	G(ERR_INVALID_OBJECT); Msg *m = rd(g, id); if (!m) return ERR_INVALID_MSGID;
	const Item *it = take(*m, F_A);
	if (!it) return ERR_INVALID_FORMAT;
	if (buf) { memcpy(buf, it->data.data(), it->data.size()); buf[it->data.size()] = 0; }
	return (int32_t)it->data.size();
}
EZ_API int32_t EZ300GetMsgInfo(CEZGem300 *g, int32_t id, int16_t *s, int16_t *f, int16_t *w, int32_t *sys) {
	G(ERR_INVALID_OBJECT); Msg *m = rd(g, id); if (!m) return ERR_INVALID_MSGID;
	if (s) *s = (int16_t)m->s;
	if (f) *f = (int16_t)m->f;
	if (w) *w = m->w;
	if (sys) *sys = (int32_t)m->sys;
	return 0;
}

// ---------------- raw head/body, system bytes ----------------
EZ_API int32_t EZ300GetMsgHead(CEZGem300 *g, int32_t id, uint8_t *buf) {
	G(ERR_INVALID_OBJECT); Msg *m = rd(g, id); if (!m) return ERR_INVALID_MSGID;
	std::string h = header10(*m);
	if (buf) memcpy(buf, h.data(), 10);
	return 10;
}
EZ_API int32_t EZ300SetMsgHead(CEZGem300 *g, int32_t id, const uint8_t *b) {
	G(ERR_INVALID_OBJECT); Msg *m = build(g, id); if (!m) return ERR_INVALID_MSGID;
	if (!b) return ERR_INVALID_PARAM;
	m->dev = (uint16_t)(b[0] << 8 | b[1]); m->s = b[2] & 0x7f; m->w = b[2] & 0x80; m->f = b[3];
	m->sys = (uint32_t)b[6] << 24 | b[7] << 16 | b[8] << 8 | b[9];
	return 0;
}
EZ_API int32_t EZ300GetMsgBody(CEZGem300 *g, int32_t id, uint8_t *buf, int32_t size) {
	G(ERR_INVALID_OBJECT); Msg *m = rd(g, id); if (!m) return ERR_INVALID_MSGID;
	std::string b = m->hasBody ? encode(m->body) : "";
	if ((int32_t)b.size() > size) return ERR_BUFFERSIZE;
	if (buf) memcpy(buf, b.data(), b.size());
	return (int32_t)b.size();
}
EZ_API int32_t EZ300SetMsgBody(CEZGem300 *g, int32_t id, const uint8_t *b, int32_t n) {
	G(ERR_INVALID_OBJECT); Msg *m = build(g, id); if (!m) return ERR_INVALID_MSGID;
	m->top.clear(); m->open.clear(); m->fixed.clear();
	if (n > 0 && b) {
		std::string s((const char *)b, n); size_t pos = 0; Item it;
		if (!decode(s, pos, it) || pos != s.size()) { sync(*m); return ERR_INVALID_FORMAT; }
		m->top.push_back(it);
	}
	sync(*m); return 0;
}
EZ_API double EZ300GetSysByte(CEZGem300 *g, int32_t id) { G(ERR_INVALID_OBJECT); Msg *m = rd(g, id); return m ? (double)m->sys : ERR_INVALID_MSGID; }
EZ_API double EZ300GetSysByteEx(CEZGem300 *g, int32_t tid) {
	G(ERR_INVALID_OBJECT); auto it = g->txn.find(tid); return it == g->txn.end() ? ERR_NOT_FOUND : (double)it->second;
}
EZ_API int32_t EZ300GetMsgQueSize(CEZGem300 *g) {
	G(ERR_INVALID_OBJECT); int n = 0;
	for (auto &kv : g->msgs) n += kv.second.received;
	return n;
}

// ---------------- send, close ----------------
static int32_t sendMsg(CEZGem300 *g, int32_t id, bool ex, int32_t tid) {
	G(ERR_INVALID_OBJECT); Msg *m = rd(g, id); if (!m) return ERR_INVALID_MSGID;
	while (!m->open.empty()) closeLevel(*m);
	if (m->received) return ERR_INVALID_MSGID;
	if (m->f & 1) m->sys = g->nextSys++;   // a primary gets new system bytes; a reply keeps its primary's
	m->dev = g->deviceId;
	int r = sendRaw(g, *m);
	if (r == 0 && ex) g->txn[(uint32_t)tid] = m->sys;
	return r;
}
EZ_API int32_t EZ300SendMsg(CEZGem300 *g, int32_t id) { return sendMsg(g, id, false, 0); }
EZ_API int32_t EZ300SendMsgEx(CEZGem300 *g, int32_t id, int32_t tid) { return sendMsg(g, id, true, tid); }
EZ_API int32_t EZ300CloseMsg(CEZGem300 *g, int32_t id) { G(ERR_INVALID_OBJECT); return g->msgs.erase(id) ? 0 : ERR_INVALID_MSGID; }
EZ_API int32_t EZ300AbortMsg(CEZGem300 *g, int32_t id) {
	G(ERR_INVALID_OBJECT); Msg *m = rd(g, id); if (!m) return ERR_INVALID_MSGID;
	m->top.clear(); m->open.clear(); m->fixed.clear(); sync(*m); return 0;
}
static int32_t sendS9(CEZGem300 *g, int32_t id, int f) {
	G(ERR_INVALID_OBJECT); Msg *m = rd(g, id); if (!m) return ERR_INVALID_MSGID;
	SecsMsg s; s.s = 9; s.f = f; s.hasBody = true; s.body = B(header10(*m));
	return ez_send(g, s);
}
EZ_API int32_t EZ300SendS9F3(CEZGem300 *g, int32_t id) { return sendS9(g, id, 3); }
EZ_API int32_t EZ300SendS9F5(CEZGem300 *g, int32_t id) { return sendS9(g, id, 5); }
EZ_API int32_t EZ300SendS9F7(CEZGem300 *g, int32_t id) { return sendS9(g, id, 7); }
EZ_API int32_t EZ300SendS9F11(CEZGem300 *g, int32_t id) { return sendS9(g, id, 11); }
