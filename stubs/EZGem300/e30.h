// Stand-in of the vendor's native GEM300 driver: state of the e30 part (owned by e30.cpp).
#pragma once
struct E30 {
	struct Var { std::string name, fmt, unit, value, min, max; };   // fmt as given: "U1".."F8","A","L","BINARY","BOOL","OBJECT","X ARRAY"
	std::map<int, std::string> ceids;                 // CEID -> name
	std::map<int, Var> svids, ecids;
	struct Alarm { std::string text; int code = 0; int state = 0; };
	std::map<int, Alarm> alids;
	std::set<std::string> rcmds;
	std::map<int, std::vector<int>> reports;          // RPTID -> VIDs (S2F33)
	std::map<int, std::vector<int>> links;            // CEID -> RPTIDs (S2F35)
	std::set<int> enabled; bool allEnabled = true;    // S2F37
	// spool
	bool spoolOn = true, overwrite = false; unsigned maxSpool = 100, maxTransmit = 0;
	std::deque<SecsMsg> spool; std::string spoolStart, spoolFull; int spoolActual = 0;
	// trace (S2F23), stored only
	struct Trace { std::string dsper; int totsmp = 0, repgsz = 0; std::vector<int> svids; };
	std::map<int, Trace> traces;
	uint32_t dataId = 0;
	std::map<int, size_t> cur;                        // read cursor per host message (S2F15 pairs, S10F5 lines)
};
