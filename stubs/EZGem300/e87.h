// Stand-in of the vendor's native GEM300 driver: state of the e87 part (owned by e87.cpp).
#pragma once
struct E87 {
	struct Port { int id = 0; std::string location; int accessMode = 0, transfer = 2, reservation = 0, association = 0;
		int clamp = 0, dock = 0, door = 0, service = 1; std::string carrier; };
	struct Slot { int state = 0; std::string substrate, lot; };
	struct Carrier { std::string id, location; int port = 0; int idStatus = 0, slotMapStatus = 0, accessing = 0;
		std::string slotMap, usage; std::vector<Slot> slots; };
	std::map<int, Port> ports;                       // port id -> port
	std::map<std::string, Carrier> carriers;         // carrier id -> carrier
	// a host carrier action (S3F17/S3F25/S3F27) waiting for ReplyCarrierAction, by message id
	struct Action { int port = 0; std::string carrier, action; std::vector<std::string> contentMap; std::string slotMap;
		int mode = 0; std::vector<int> ports; std::vector<std::pair<int, std::string>> errors;
		SecsMsg req; std::string usage; };   // req: the request's header (S, F, sys) for the reply
	std::map<int, Action> actions;
};
