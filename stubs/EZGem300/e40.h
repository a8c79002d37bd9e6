// Stand-in of the vendor's native GEM300 driver: state of the e40 part (owned by e40.cpp).
#pragma once
struct E40 {
	struct PrJob { std::string id, ppid; int autostart = 0, state = 0, recipeMethod = 1;
		std::vector<std::pair<std::string, std::string>> carriers;  // (carrier, slots)
		std::vector<std::pair<std::string, std::string>> params;    // (name, value)
	};
	struct CtrlJob { std::string id; int autostart = 0, state = 0; std::vector<std::string> prJobs;
		std::vector<std::vector<std::string>> mtrlOut;  // (src carrier, src slots, dst carrier, dst slots)
	};
	std::vector<PrJob> prJobs;        // in creation order
	std::vector<CtrlJob> ctrlJobs;
	unsigned maxPrJobs = 100, maxCtrlJobs = 100;
	std::string lastDeleted;
	// host requests waiting for the app's Reply*, by message id
	struct Req { std::vector<std::string> jobs; std::vector<std::pair<int, std::string>> errors; std::string command;
		SecsMsg hdr; int num = 0; };   // hdr: the primary (body dropped); num: start method, param count or CJ command
	std::map<int, Req> reqs;
};
