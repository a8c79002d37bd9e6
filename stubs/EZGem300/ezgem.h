// Stand-in of the vendor's native GEM300 driver: the driver object and what its parts share.
#pragma once
#include "secs.h"
#include <map>
#include <algorithm>
#include <cstring>
#include <set>
#include <deque>
#include <mutex>
#include <thread>
#include <atomic>
#include <condition_variable>
#include <functional>

#define EZ_API extern "C" __attribute__((visibility("default")))
enum { EZ_BUF = 4096 };    // size of every string buffer the wrapper hands in for an out string
// an out string: s copied into the wrapper's buffer, cut to fit (nothing when there is no buffer)
inline void put(char *buf, const std::string &s) { if (buf) { size_t n = std::min(s.size(), (size_t)EZ_BUF - 1); memcpy(buf, s.data(), n); buf[n] = 0; } }
inline std::string str(const char *s) { return s ? s : ""; }   // an in string, null as empty

// Error codes (the wrapper's EZ300_ERROR has the same values).
enum { ERR_OK = 0, ERR_INVALID_OBJECT = -1, ERR_EXCEPTION = -2, ERR_INVALID_FORMAT = -3,
	ERR_BUFFERSIZE = -4, ERR_INVALID_MSGID = -5, ERR_NOT_CONNECTED = -6, ERR_INVALID_PARAM = -7,
	ERR_NOT_FOUND = -8, ERR_DUPLICATE = -9, ERR_NO_SPACE = -10, ERR_EMPTY = -11 };

typedef void (*EZ_EVENT_PROC)(int16_t nEventId, int32_t lParam);
typedef void (*EZ_MSG_PROC)(int32_t lMsgId);

// A stored message: built by the app, or received from the host.
struct Msg : SecsMsg {
	bool received = false;
	std::vector<Item> top;                 // items at the top level while building (body = the single one, or a list)
	std::vector<std::vector<Item>> open;   // OpenListItem stack while building
	std::vector<std::pair<size_t, int>> fixed; // AddListItem(n): path of lists still waiting for n items
	// read cursor: stack of (list, index of the next sub item)
	std::vector<std::pair<const Item *, size_t>> cur;
	bool curStarted = false;
	int leftAuto = 0;                      // lists left by reading past their end (GetListItemClose owes them)
};

// ---- the parts' own state; each part owns its struct and file ----
#include "e30.h"   // GEM: tables of CEID/SVID/ECID/ALID/RCMD, reports, spool, trace   (e30.cpp)
#include "e87.h"   // load ports, carriers, carrier actions                          (e87.cpp)
#include "e40.h"   // process and control jobs                                       (e40.cpp)
#include "e90.h"   // substrates, locations, object services (E39)                   (e90.cpp)

struct CEZGem300 {
	std::recursive_mutex mu;               // one mutex for the object; never held while calling back
	// settings (read back through get_/set_)
	int16_t deviceId = 0, port = 5000, passive = 1, retry = 3, linkTest = 0;
	int16_t t3 = 45, t5 = 10, t6 = 5, t7 = 10, t8 = 5, commRequest = 0;
	char ip[64] = "127.0.0.1";
	// control state: 1 offline, 2 online local, 3 online remote (events 1001..1003 on change)
	int control = 1;
	bool communicating = false;            // S1F13/S1F14 done
	std::string model = "MDLN", softRev = "1.0";
	// callbacks and the event queue (one dispatcher thread calls back, never under mu)
	EZ_EVENT_PROC onEvent = nullptr; EZ_MSG_PROC onMsg = nullptr;
	struct Ev { bool msg; int16_t id; int32_t lParam; };
	std::deque<Ev> queue;                  // drained by the dispatcher; GetNextEvent pops the rest
	std::condition_variable_any cv;
	std::thread dispatcher, reader, acceptor;
	std::atomic<bool> running{false};
	int gen = 0; std::atomic<int> dispAlive{0};   // Start generation; dispatcher threads still running
	// link
	int listenFd = -1, sockFd = -1; bool selected = false;
	uint32_t nextSys = 1;
	std::set<int> autoReplyOff;            // S*1000+F for which DisableAutoReply was called
	// message store: ids from 100000 up, well above any SVID
	std::map<int, Msg> msgs; int nextMsgId = 100000;
	std::map<uint32_t, int> txn;           // SendMsgEx transaction id -> system bytes
	// log
	bool logOn = true; std::string logPath; std::set<int> skipLog;
	int16_t logRetention = 30, maxLogMB = 10; int32_t logDelTime = 0;
	int16_t formatCheck = 0, timeFormat = 12; bool errorMsg = false; std::string formatFile;
	E30 e30; E87 e87; E40 e40; E90 e90;
};

// ---- core (core.cpp): to be called with mu held ----
void ez_event(CEZGem300 *g, int16_t id, int32_t lParam);       // queue an event for the app
int  ez_store(CEZGem300 *g, const SecsMsg &m, bool received);  // keep a message, give its id
Msg *ez_msg(CEZGem300 *g, int msgId);                          // nullptr when unknown/closed
int  ez_send(CEZGem300 *g, SecsMsg m);                         // primary: sys bytes set here; encodes, logs, sends, 402; 0 sent, <0 not connected
int  ez_reply(CEZGem300 *g, const SecsMsg &primary, const Item *body);  // S,F+1 with the primary's sys bytes (nullptr: header only); 0 / <0
void ez_add_item(Msg &m, Item it);                             // Add*Item: into the open list, else the top level
void ez_log(CEZGem300 *g, const SecsMsg &m, bool in);          // SML line in the log file
std::string ez_now(CEZGem300 *g);                              // clock text in the set time format
// Each part handles the host's data messages it knows: it returns true when it took the message
// (replied itself, or raised an event whose Reply* call answers). Called with mu held, after the
// message callback has been queued, in the order e87, e40, e90, e30 (GEM last: it refuses unknown RCMDs).
bool e30_on_msg(CEZGem300 *g, int msgId, Msg &m);
bool e87_on_msg(CEZGem300 *g, int msgId, Msg &m);
bool e40_on_msg(CEZGem300 *g, int msgId, Msg &m);
bool e90_on_msg(CEZGem300 *g, int msgId, Msg &m);
// GEM services the GEM300 parts use (e30.cpp)
int  e30_send_event(CEZGem300 *g, int ceid);                   // S6F11 with linked reports (spooled when not communicating)
void e30_set_sv(CEZGem300 *g, int svid, const std::string &v); // set an SV's text value (declared or not)
void e30_on_communicating(CEZGem300 *g);                       // link established: nothing spooled is lost
