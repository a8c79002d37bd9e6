// Stand-in of the vendor's native GEM300 driver (and of the factory host): SECS-II items, HSMS frames, SML text.
#include "secs.h"
#include <cstring>
#include <cstdlib>
#include <cstdio>
#include <cctype>

static int oct(int fmt) { return fmt / 10 * 8 + fmt % 10; }    // F_U4 (54) -> 054
static int unoct(int c) { return c / 8 * 10 + c % 8; }
static bool isInt(int fmt) { return fmt == F_B || fmt == F_BOOL || (fmt >= F_I8 && fmt <= F_I4) || fmt >= F_U8; }
static bool isSigned(int fmt) { return fmt >= F_I8 && fmt <= F_I4; }

int Item::elemSize() const {
	switch (fmt) {
	case F_I8: case F_U8: case F_F8: return 8;
	case F_I4: case F_U4: case F_F4: return 4;
	case F_I2: case F_U2: return 2;
	default: return 1;
	}
}
size_t Item::count() const { return fmt == F_L ? list.size() : data.size() / elemSize(); }

int64_t Item::i(size_t k) const {
	int n = elemSize(); uint64_t v = 0;
	if ((k + 1) * n > data.size()) return 0;
	for (int j = 0; j < n; j++) v = v << 8 | (uint8_t)data[k * n + j];
	if (isSigned(fmt) && n < 8 && (v >> (n * 8 - 1) & 1)) v |= ~0ULL << (n * 8);
	return (int64_t)v;
}
double Item::f(size_t k) const {
	if (fmt != F_F4 && fmt != F_F8) return fmt >= F_U8 ? (double)(uint64_t)i(k) : (double)i(k);
	uint64_t v = (uint64_t)i(k);
	if (fmt == F_F4) { uint32_t u = (uint32_t)v; float x; memcpy(&x, &u, 4); return x; }
	double x; memcpy(&x, &v, 8); return x;
}
std::string Item::text() const {
	if (fmt == F_A) return data;
	std::string s; char b[40];
	for (size_t k = 0; k < count(); k++) {
		if (k) s += ",";
		if (fmt == F_F4) snprintf(b, sizeof b, "%g", f(k));
		else if (fmt == F_F8) snprintf(b, sizeof b, "%.15g", f(k));
		else if (fmt >= F_U8) snprintf(b, sizeof b, "%llu", (unsigned long long)i(k));
		else if (fmt == F_B || fmt == F_BOOL) snprintf(b, sizeof b, "%u", (unsigned)(uint8_t)data[k]);
		else snprintf(b, sizeof b, "%lld", (long long)i(k));
		if (fmt != F_L) s += b;
	}
	return s;
}

static void put(std::string &d, uint64_t v, int n) { for (int j = n - 1; j >= 0; j--) d += (char)(v >> (j * 8)); }
static Item mk(int fmt, uint64_t v) { Item it; it.fmt = fmt; put(it.data, v, it.elemSize()); return it; }
Item L(std::vector<Item> v) { Item it; it.list = std::move(v); return it; }
Item A(const std::string &s) { Item it; it.fmt = F_A; it.data = s; return it; }
Item U1(uint64_t v) { return mk(F_U1, v); } Item U2(uint64_t v) { return mk(F_U2, v); }
Item U4(uint64_t v) { return mk(F_U4, v); } Item U8(uint64_t v) { return mk(F_U8, v); }
Item I1(int64_t v) { return mk(F_I1, v); } Item I2(int64_t v) { return mk(F_I2, v); }
Item I4(int64_t v) { return mk(F_I4, v); } Item I8(int64_t v) { return mk(F_I8, v); }
Item F4(double v) { float x = (float)v; uint32_t u; memcpy(&u, &x, 4); return mk(F_F4, u); }
Item F8(double v) { uint64_t u; memcpy(&u, &v, 8); return mk(F_F8, u); }
Item B(const std::string &bytes) { Item it; it.fmt = F_B; it.data = bytes; return it; }
Item BOOL(bool v) { return mk(F_BOOL, v ? 1 : 0); }

Item num(int fmt, const std::vector<std::string> &vals) {
	Item it; it.fmt = fmt;
	if (fmt == F_A) { for (auto &v : vals) it.data += v; return it; }
	for (auto &v : vals) {
		Item e;
		if (fmt == F_F4) e = F4(atof(v.c_str()));
		else if (fmt == F_F8) e = F8(atof(v.c_str()));
		else if (fmt == F_BOOL) { std::string u; for (char c : v) u += (char)toupper(c);
			e = BOOL(!(u == "0" || u == "F" || u == "FALSE" || u.empty())); }
		else if (fmt >= F_U8) e = mk(fmt, strtoull(v.c_str(), nullptr, 0));
		else e = mk(fmt, (uint64_t)strtoll(v.c_str(), nullptr, 0));
		it.data += e.data;
	}
	return it;
}

std::string encode(const Item &it) {
	std::string out;
	size_t n = it.fmt == F_L ? it.list.size() : it.data.size();
	int nb = n < 256 ? 1 : n < 65536 ? 2 : 3;
	out += (char)(oct(it.fmt) << 2 | nb);
	put(out, n, nb);
	if (it.fmt == F_L) for (auto &s : it.list) out += encode(s);
	else out += it.data;
	return out;
}

static bool decodeAt(const std::string &buf, size_t &pos, Item &out, int depth) {
	if (pos >= buf.size() || depth > 64) return false;
	uint8_t fb = buf[pos++]; int nb = fb & 3;
	if (!nb || pos + nb > buf.size()) return false;
	size_t n = 0;
	for (int j = 0; j < nb; j++) n = n << 8 | (uint8_t)buf[pos++];
	out = Item(); out.fmt = unoct(fb >> 2);
	if (out.fmt == F_L) {
		for (size_t k = 0; k < n; k++) { Item s; if (!decodeAt(buf, pos, s, depth + 1)) return false; out.list.push_back(std::move(s)); }
		return true;
	}
	if (pos + n > buf.size()) return false;
	out.data = buf.substr(pos, n); pos += n;
	return out.fmt == F_A || isInt(out.fmt) || out.fmt == F_F4 || out.fmt == F_F8;
}
bool decode(const std::string &buf, size_t &pos, Item &out) { return decodeAt(buf, pos, out, 0); }

std::string header10(const SecsMsg &m) {
	std::string h;
	put(h, m.dev, 2); h += (char)((m.s & 0x7f) | (m.w ? 0x80 : 0)); h += (char)m.f;
	h += '\0'; h += '\0'; put(h, m.sys, 4);
	return h;
}
std::string frame(const SecsMsg &m) {
	std::string b = header10(m) + (m.hasBody ? encode(m.body) : ""), out;
	put(out, b.size(), 4);
	return out + b;
}
std::string ctrlFrame(int stype, uint16_t dev, uint32_t sys, int status) {
	std::string out; put(out, 10, 4); put(out, dev, 2);
	out += '\0'; out += (char)status; out += '\0'; out += (char)stype; put(out, sys, 4);
	return out;
}
bool unframe(const std::string &hb, SecsMsg &m, int &stype) {
	if (hb.size() < 10) return false;
	auto u = [&](int k) { return (uint8_t)hb[k]; };
	m = SecsMsg();
	m.dev = u(0) << 8 | u(1); m.s = u(2) & 0x7f; m.w = u(2) & 0x80; m.f = u(3);
	stype = u(5); m.sys = (uint32_t)u(6) << 24 | u(7) << 16 | u(8) << 8 | u(9);
	if (hb.size() == 10) return true;
	size_t pos = 10; m.hasBody = true;
	return decode(hb, pos, m.body) && pos == hb.size();
}

// ---- SML ----
static const char *fmtName(int fmt) {
	switch (fmt) {
	case F_L: return "L"; case F_B: return "B"; case F_BOOL: return "BOOLEAN"; case F_A: return "A";
	case F_I1: return "I1"; case F_I2: return "I2"; case F_I4: return "I4"; case F_I8: return "I8";
	case F_U1: return "U1"; case F_U2: return "U2"; case F_U4: return "U4"; case F_U8: return "U8";
	case F_F4: return "F4"; case F_F8: return "F8";
	}
	return "?";
}
std::string smlItem(const Item &it, int indent) {
	std::string s = "<";
	s += fmtName(it.fmt);
	if (it.fmt == F_L) {
		s += "[" + std::to_string(it.list.size()) + "]";
		for (auto &c : it.list) s += " " + smlItem(c, indent + 1);
	} else if (it.fmt == F_A) {
		s += " \"";
		for (char c : it.data) s += (c == '"' || (uint8_t)c < 32) ? '.' : c;
		s += "\"";
	} else if (it.fmt == F_B) {
		char b[8];
		for (char c : it.data) { snprintf(b, sizeof b, " 0x%02X", (uint8_t)c); s += b; }
	} else if (it.fmt == F_BOOL) {
		for (char c : it.data) s += c ? " TRUE" : " FALSE";
	} else if (it.count()) {
		std::string t = it.text();
		for (char &c : t) if (c == ',') c = ' ';
		s += " " + t;
	}
	return s + ">";
}
std::string sml(const SecsMsg &m) {
	std::string s = "S" + std::to_string(m.s) + "F" + std::to_string(m.f) + (m.w ? " W" : "");
	if (m.hasBody) s += " " + smlItem(m.body);
	return s + ".";
}

static void skipWs(const std::string &t, size_t &p) {
	while (p < t.size()) {
		if (isspace((uint8_t)t[p])) p++;
		else if (t[p] == '#' || (t[p] == '/' && p + 1 < t.size() && t[p + 1] == '/')) { while (p < t.size() && t[p] != '\n') p++; }
		else break;
	}
}
static bool parseItem(const std::string &t, size_t &p, Item &out, int depth) {
	skipWs(t, p);
	if (p >= t.size() || t[p] != '<' || depth > 64) return false;
	p++; skipWs(t, p);
	std::string name;
	while (p < t.size() && isalnum((uint8_t)t[p])) name += (char)toupper(t[p++]);
	static const struct { const char *n; int f; } names[] = { {"L", F_L}, {"B", F_B}, {"BINARY", F_B}, {"BOOLEAN", F_BOOL},
		{"BOOL", F_BOOL}, {"A", F_A}, {"I1", F_I1}, {"I2", F_I2}, {"I4", F_I4}, {"I8", F_I8}, {"U1", F_U1}, {"U2", F_U2},
		{"U4", F_U4}, {"U8", F_U8}, {"F4", F_F4}, {"F8", F_F8} };
	int fmt = -1;
	for (auto &n : names) if (name == n.n) fmt = n.f;
	if (fmt < 0) return false;
	skipWs(t, p);
	if (p < t.size() && t[p] == '[') { while (p < t.size() && t[p] != ']') p++; p++; }
	out = Item(); out.fmt = fmt;
	std::vector<std::string> vals;
	while (true) {
		skipWs(t, p);
		if (p >= t.size()) return false;
		char c = t[p];
		if (c == '>') { p++; break; }
		if (fmt == F_L) {
			Item s; if (!parseItem(t, p, s, depth + 1)) return false;
			out.list.push_back(std::move(s));
		} else if (c == '"' || c == '\'') {
			size_t e = t.find(c, p + 1);
			if (e == std::string::npos) return false;
			vals.push_back(t.substr(p + 1, e - p - 1)); p = e + 1;
		} else {
			size_t b = p;
			while (p < t.size() && !isspace((uint8_t)t[p]) && t[p] != '>' && t[p] != '<') p++;
			if (p == b) return false;
			vals.push_back(t.substr(b, p - b));
		}
	}
	if (fmt != F_L) {
		Item v = num(fmt, vals);
		out.data = v.data;
	}
	return true;
}
bool parseSml(const std::string &t, size_t &p, SecsMsg &m) {
	skipWs(t, p);
	size_t q = p;
	if (q >= t.size() || toupper(t[q]) != 'S') return false;
	char *e;
	long s = strtol(t.c_str() + q + 1, &e, 10); q = e - t.c_str();
	if (q >= t.size() || toupper(t[q]) != 'F') return false;
	long f = strtol(t.c_str() + q + 1, &e, 10); q = e - t.c_str();
	SecsMsg r; r.s = (int)s; r.f = (int)f;
	skipWs(t, q);
	if (q < t.size() && toupper(t[q]) == 'W') { r.w = true; q++; skipWs(t, q); }
	if (q < t.size() && t[q] == '<') { if (!parseItem(t, q, r.body, 0)) return false; r.hasBody = true; skipWs(t, q); }
	if (q >= t.size() || t[q] != '.') return false;
	p = q + 1; m = r;
	return true;
}
