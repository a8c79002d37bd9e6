// Stand-in of the factory host (MES): ezhost [-p PORT] [-w SECONDS] [-d DEVICEID] [FILE]
// Connects to 127.0.0.1:PORT (HSMS active side), selects, sends each SML message of FILE (or stdin, as it is
// read), prints every message sent (">>") and received ("<<"), answers the equipment's W-bit primaries,
// waits SECONDS after the last input, then separates and exits.
#include "secs.h"
#include <sys/socket.h>
#include <netinet/in.h>
#include <arpa/inet.h>
#include <unistd.h>
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <string>
#include <mutex>
#include <thread>
#include <atomic>

static int fd = -1;
static uint16_t dev = 0;
static std::mutex outMu;
static std::atomic<bool> selected{false}, lost{false};
static std::atomic<uint32_t> nextSys{1};

static void say(const std::string &s) { std::lock_guard<std::mutex> lk(outMu); printf("%s\n", s.c_str()); fflush(stdout); }
static bool sendAll(const std::string &b) {
	std::lock_guard<std::mutex> lk(outMu);
	size_t n = 0;
	while (n < b.size()) { ssize_t r = send(fd, b.data() + n, b.size() - n, MSG_NOSIGNAL); if (r <= 0) return false; n += r; }
	return true;
}
static void sendMsg(const SecsMsg &m) { if (sendAll(frame(m))) say(">> " + sml(m)); else say("ezhost: send failed"); }
static bool recvAll(char *b, size_t n) {
	while (n) { ssize_t r = recv(fd, b, n, 0); if (r <= 0) return false; b += r; n -= r; }
	return true;
}

static void reader() {
	while (true) {
		char lb[4];
		if (!recvAll(lb, 4)) break;
		uint32_t n = (uint8_t)lb[0] << 24 | (uint8_t)lb[1] << 16 | (uint8_t)lb[2] << 8 | (uint8_t)lb[3];
		if (n < 10 || n > (64u << 20)) break;
		std::string hb(n, '\0');
		if (!recvAll(&hb[0], n)) break;
		SecsMsg m; int st = 0;
		bool ok = unframe(hb, m, st);
		if (st == 1) { sendAll(ctrlFrame(2, m.dev, m.sys)); selected = true; continue; }
		if (st == 2) { selected = true; say("ezhost: selected"); continue; }
		if (st == 5) { sendAll(ctrlFrame(6, 0xffff, m.sys)); continue; }
		if (st == 9) { say("ezhost: separated by the equipment"); break; }
		if (st != 0) continue;
		if (!ok) { say("ezhost: bad message"); continue; }
		say("<< " + sml(m));
		if (m.w && (m.f & 1)) {
			SecsMsg r; r.s = m.s; r.f = m.f + 1; r.dev = m.dev; r.sys = m.sys;
			if ((m.s == 5 && m.f == 1) || (m.s == 6 && m.f == 11) || (m.s == 10 && m.f == 1)) { r.hasBody = true; r.body = B(std::string(1, '\0')); }
			sendMsg(r);
		}
	}
	lost = true;
	say("ezhost: disconnected");
}

int main(int argc, char **argv) {
	int port = 5000, wait = 3; const char *file = nullptr;
	for (int i = 1; i < argc; i++) {
		if (!strcmp(argv[i], "-p") && i + 1 < argc) port = atoi(argv[++i]);
		else if (!strcmp(argv[i], "-w") && i + 1 < argc) wait = atoi(argv[++i]);
		else if (!strcmp(argv[i], "-d") && i + 1 < argc) dev = (uint16_t)atoi(argv[++i]);
		else if (argv[i][0] == '-') { fprintf(stderr, "usage: ezhost [-p PORT] [-w SECONDS] [-d DEVICEID] [FILE]\n"); return 2; }
		else file = argv[i];
	}
	FILE *in = file ? fopen(file, "r") : stdin;
	if (!in) { perror(file); return 2; }
	for (int k = 0; k < 100; k++) {   // retry for about 10 s
		fd = socket(AF_INET, SOCK_STREAM, 0);
		sockaddr_in a{}; a.sin_family = AF_INET; a.sin_port = htons((uint16_t)port); a.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
		if (connect(fd, (sockaddr *)&a, sizeof a) == 0) break;
		close(fd); fd = -1; usleep(100000);
	}
	if (fd < 0) { say("ezhost: cannot connect to 127.0.0.1:" + std::to_string(port)); return 1; }
	say("ezhost: connected to 127.0.0.1:" + std::to_string(port));
	std::thread(reader).detach();
	sendAll(ctrlFrame(1, 0xffff, nextSys++));
	for (int k = 0; k < 100 && !selected && !lost; k++) usleep(100000);
	if (!selected) { say("ezhost: not selected"); return 1; }
	std::string buf; char line[65536];
	while (!lost && fgets(line, sizeof line, in)) {
		buf += line;
		while (true) {
			size_t p = 0; SecsMsg m;
			if (parseSml(buf, p, m)) {
				buf.erase(0, p);
				if (m.f & 1) m.sys = nextSys++;
				m.dev = dev;
				sendMsg(m);
				continue;
			}
			// a complete but unreadable message: quotes and brackets balanced and it ends with '.'
			size_t e = buf.find_last_not_of(" \t\r\n");
			int q = 0, b = 0;
			for (char c : buf) { if (c == '"') q ^= 1; else if (!q && c == '<') b++; else if (!q && c == '>') b--; }
			if (e != std::string::npos && buf[e] == '.' && !q && b <= 0) { say("ezhost: bad SML: " + buf.substr(0, e + 1)); buf.clear(); }
			else if (e == std::string::npos) buf.clear();
			break;
		}
	}
	for (int k = 0; k < wait * 10 && !lost; k++) usleep(100000);
	if (!lost) { sendAll(ctrlFrame(9, 0xffff, nextSys++)); say("ezhost: separated"); usleep(100000); }
	close(fd);
	return 0;
}
