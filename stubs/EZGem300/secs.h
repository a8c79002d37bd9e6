// Stand-in of the vendor's native GEM300 driver (and of the factory host): SECS-II items, HSMS frames, SML text.
#pragma once
#include <cstdint>
#include <string>
#include <vector>

// SECS-II format codes as GEM300DEFINE.ITEM_FORMAT numbers them (decimal look of the octal codes).
enum { F_L = 0, F_B = 10, F_BOOL = 11, F_A = 20, F_I8 = 30, F_I1 = 31, F_I2 = 32, F_I4 = 34,
	F_F8 = 40, F_F4 = 44, F_U8 = 50, F_U1 = 51, F_U2 = 52, F_U4 = 54 };

// One SECS-II item: a list of sub items, or the raw big-endian bytes of its values.
struct Item {
	int fmt = F_L;
	std::vector<Item> list;
	std::string data;
	size_t count() const;                  // elements: sub items, bytes or values
	int elemSize() const;                  // bytes of one value (1 for L, A, B, BOOL)
	std::string text() const;              // ASCII as is; numbers "1,2,3"; booleans "1,0"
	int64_t i(size_t k = 0) const;         // value k of an integer, binary or boolean item
	double f(size_t k = 0) const;          // value k of a float item
};

Item L(std::vector<Item> v = {});
Item A(const std::string &s);
Item U1(uint64_t v); Item U2(uint64_t v); Item U4(uint64_t v); Item U8(uint64_t v);
Item I1(int64_t v); Item I2(int64_t v); Item I4(int64_t v); Item I8(int64_t v);
Item F4(double v); Item F8(double v);
Item B(const std::string &bytes); Item BOOL(bool v);
Item num(int fmt, const std::vector<std::string> &vals);   // an item of fmt from values in text

std::string encode(const Item &it);                           // SECS-II bytes of one item
bool decode(const std::string &buf, size_t &pos, Item &out);  // one item from buf at pos

// A SECS message: header fields and the body (one item, or none).
struct SecsMsg {
	int s = 0, f = 0; bool w = false; uint16_t dev = 0; uint32_t sys = 0;
	bool hasBody = false; Item body;
};
std::string header10(const SecsMsg &m);                         // the 10-byte HSMS header of a data message
std::string frame(const SecsMsg &m);                            // length + header + body, ready to send
std::string ctrlFrame(int stype, uint16_t dev, uint32_t sys, int status = 0);  // HSMS control message (select, linktest, separate)
bool unframe(const std::string &hdrAndBody, SecsMsg &m, int &stype);  // stype: HSMS SType (0 = data)

// SML: "S1F1 W <L [2] <A \"X\"> <U4 1>>." ; sml() prints, parseSml() reads one message (false at end/error).
std::string sml(const SecsMsg &m);
std::string smlItem(const Item &it, int indent = 0);
bool parseSml(const std::string &text, size_t &pos, SecsMsg &m);
