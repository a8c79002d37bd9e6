// Stand-in of the vendor's native GEM300 driver: state of the e90 part (owned by e90.cpp).
#pragma once
struct E90 {
	struct Loc { std::string id, substrate; int state = 0; };                        // state 0 unoccupied, 1 occupied
	struct BatchLoc { std::string id; int state = 0; std::vector<std::string> substrates; };
	struct Subst { std::string id, location, source, destination, lot; int tran = 0, proc = 0, read = 0, usage = 0; std::string readId; };
	std::vector<Loc> locs; std::vector<BatchLoc> batchLocs; std::vector<Subst> substs;
	struct HostCmd { int command = 0; std::string substrate, location; SecsMsg req; };
	std::map<int, HostCmd> hostCmds;                                                 // by message id
};
