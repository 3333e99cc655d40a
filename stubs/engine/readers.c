/* Stand-in for the native conversion engine: one small reader per source syntax. Each reads only
 * the lines that name a hostname, a virtual system/context, an interface and its address, a static
 * route, a Cisco crypto map and static NAT line (before 8.3), an address object or group, a service and an access rule; every other line is handed
 * back as unconverted. Not the vendor's engine; written from the C# callers. */
#include "engine.h"
#include <stdlib.h>
#include <string.h>
#include <ctype.h>

#define EQ(a, b) (strcmp((a), (b)) == 0)
#define IEQ(a, b) (strcasecmp((a), (b)) == 0)

/* well-known service names -> protocol and port, shared by every reader */
static const struct { const char *name, *proto, *port; } known[] = {
    { "http", "tcp", "80" }, { "www", "tcp", "80" }, { "https", "tcp", "443" }, { "ssl", "tcp", "443" },
    { "ssh", "tcp", "22" }, { "telnet", "tcp", "23" }, { "ftp", "tcp", "21" }, { "smtp", "tcp", "25" },
    { "domain", "udp", "53" }, { "dns", "udp", "53" }, { "ntp", "udp", "123" }, { "snmp", "udp", "161" },
    { "pop3", "tcp", "110" }, { "imap", "tcp", "143" }, { "ldap", "tcp", "389" }, { "syslog", "udp", "514" },
    { "rdp", "tcp", "3389" }, { "tftp", "udp", "69" }, { "bgp", "tcp", "179" },
};

static const char *strip_prefix(const char *n)
{
    static const char *pre[] = { "junos-", "service-", "application-", "svc-" };
    for (size_t i = 0; i < sizeof pre / sizeof *pre; i++)
        if (strncasecmp(n, pre[i], strlen(pre[i])) == 0) return n + strlen(pre[i]);
    return n;
}

static const char *port_of(const char *n)
{
    if (isdigit((unsigned char)*n)) return n;
    for (size_t i = 0; i < sizeof known / sizeof *known; i++)
        if (IEQ(known[i].name, n)) return known[i].port;
    return NULL;
}

/* a service reference: "any" style names become ALL, well-known names are defined on first use */
const char *svc_ref(json_t *m, const char *name)
{
    if (IEQ(name, "any") || IEQ(name, "ip") || IEQ(name, "application-default") || IEQ(name, "all")) return "ALL";
    if (!m_find(m, "services", name) && !m_find(m, "svcgrps", name)) {
        const char *b = strip_prefix(name);
        for (size_t i = 0; i < sizeof known / sizeof *known; i++)
            if (IEQ(known[i].name, b)) { m_svc(m, name, known[i].proto, known[i].port); break; }
    }
    return name;
}

/* "a.b.c.d" or "a.b.c.d/n" */
static int ipish(const char *s)
{
    char b[20];
    size_t n = strcspn(s, "/");
    if (n >= sizeof b) return 0;
    memcpy(b, s, n); b[n] = 0;
    return is_ipv4(b);
}

/* text after the first occurrence of word in l */
static const char *rest(const char *l, const char *word)
{
    const char *c = strstr(l, word);
    if (!c) return "";
    c += strlen(word);
    while (*c == ' ') c++;
    return c;
}

static char *dup_unquoted(const char *s)
{
    size_t n = strlen(s);
    if (n >= 2 && (s[0] == '"' || s[0] == '\'') && s[n - 1] == s[0]) return strndup(s + 1, n - 2);
    return strdup(s);
}

static int ignorable(const char *l)
{
    while (isspace((unsigned char)*l)) l++;
    return !*l || *l == '!' || *l == '#' || *l == ':' || EQ(l, "exit") || EQ(l, "end") || EQ(l, "quit");
}

static char **load_lines(const char *file, char **buf, int *n)
{
    *buf = read_file(file, NULL);
    if (!*buf) return NULL;
    return split_lines(*buf, n);
}

/* ================= Cisco IOS / PIX / ASA / FWSM / Nexus / IOS XR ================= */

/* "eq P", "range A B", "gt P", "lt P" at w[*i]; returns malloc'd port string or NULL */
static char *cisco_ports(const Words *w, int *i)
{
    const char *op = wd(w, *i);
    char buf[32];
    const char *a = port_of(wd(w, *i + 1));
    if (EQ(op, "eq") && a) { *i += 2; return strdup(a); }
    if (EQ(op, "range") && a && port_of(wd(w, *i + 2))) {
        snprintf(buf, sizeof buf, "%s-%s", a, port_of(wd(w, *i + 2)));
        *i += 3;
        return strdup(buf);
    }
    if (EQ(op, "gt") && a) { snprintf(buf, sizeof buf, "%d-65535", atoi(a) + 1); *i += 2; return strdup(buf); }
    if (EQ(op, "lt") && a) { snprintf(buf, sizeof buf, "1-%d", atoi(a) - 1); *i += 2; return strdup(buf); }
    return NULL;
}

static char *wildcard_to_mask(const char *w)
{
    unsigned a, b, c, d;
    sscanf(w, "%u.%u.%u.%u", &a, &b, &c, &d);
    char *r = malloc(16);
    sprintf(r, "%u.%u.%u.%u", 255 - a, 255 - b, 255 - c, 255 - d);
    return r;
}

/* address spec at w[*i]; returns malloc'd object name ("any" for any) or NULL */
static char *cisco_addr(json_t *m, const Words *w, int *i, int wildcard)
{
    const char *t = wd(w, *i);
    if (EQ(t, "any") || EQ(t, "any4")) { (*i)++; return strdup("any"); }
    if (EQ(t, "host") || EQ(t, "object") || EQ(t, "object-group") || EQ(t, "interface")) {
        const char *v = wd(w, *i + 1);
        *i += 2;
        if (EQ(t, "host") && is_ipv4(v)) return m_inline_addr(m, v, "255.255.255.255");
        if (EQ(t, "interface")) return strdup("any");
        return strdup(v);
    }
    if (is_ipv4(t) && is_ipv4(wd(w, *i + 1))) {
        char *mask = wildcard ? wildcard_to_mask(wd(w, *i + 1)) : strdup(wd(w, *i + 1));
        char *n = len_from_mask(mask) == 0 ? strdup("any") : m_inline_addr(m, t, mask);
        free(mask);
        *i += 2;
        return n;
    }
    if (strchr(t, '/') && ipish(t)) {
        char *ip, *mask;
        split_prefix(t, &ip, &mask);
        char *n = m_inline_addr(m, ip, mask);
        free(ip); free(mask);
        (*i)++;
        return n;
    }
    if (*t && m_find(m, "addresses", t)) { (*i)++; return strdup(t); }   /* a "name" alias */
    return NULL;
}

/* "permit|deny PROTO SRC [ports] DST [ports] [log] [inactive]" starting at w[i] */
static int cisco_ace(json_t *m, const Words *w, int i, const char *acl, int *seq, const char *remark, int wildcard)
{
    const char *action = wd(w, i++);
    if (!EQ(action, "permit") && !EQ(action, "deny")) return 0;
    const char *proto = wd(w, i++);
    char *svcobj = NULL;
    if (EQ(proto, "object-group") || EQ(proto, "object")) { svcobj = strdup(wd(w, i++)); proto = "obj"; }
    else if (!EQ(proto, "ip") && !EQ(proto, "tcp") && !EQ(proto, "udp") && !EQ(proto, "icmp")) return 0;
    char *src = cisco_addr(m, w, &i, wildcard);
    if (!src) { free(svcobj); return 0; }
    char *sport = cisco_ports(w, &i);
    char *dst = cisco_addr(m, w, &i, wildcard);
    if (!dst) { free(src); free(sport); free(svcobj); return 0; }
    char *dport = cisco_ports(w, &i);
    const char *svcname = NULL;
    char *gen = NULL;
    if (svcobj) svcname = svcobj;
    else if (EQ(proto, "ip")) svcname = "ALL";
    else if (EQ(proto, "icmp")) svcname = "ALL_ICMP";
    else if (!EQ(wd(w, i), "object-group") && !EQ(wd(w, i), "object")) svcname = gen = m_inline_svc(m, proto, dport ? dport : "1-65535");
    else svcname = wd(w, i + 1);                     /* destination port group after the address */
    char id[16];
    snprintf(id, sizeof id, "%d", ++*seq);
    json_t *r = m_rule(m, id);
    json_object_set_new(r, "acl", json_string(acl));
    json_object_set_new(r, "action", json_string(EQ(action, "permit") ? "accept" : "deny"));
    for (; i < w->n; i++) {
        if (EQ(wd(w, i), "inactive")) json_object_set_new(r, "enabled", json_false());
        if (EQ(wd(w, i), "log")) json_object_set_new(r, "log", json_true());
    }
    if (remark) json_object_set_new(r, "comment", json_string(remark));
    r_add(r, "src", src); r_add(r, "dst", dst); r_add(r, "svc", svcname);
    free(src); free(dst); free(sport); free(dport); free(svcobj); free(gen);
    return 1;
}

static void cisco_bind(json_t *m, const char *acl, const char *dir, const char *intf)
{
    size_t k; json_t *r;
    json_array_foreach(json_object_get(m, "rules"), k, r) {
        if (!EQ(json_string_value(json_object_get(r, "acl")), acl)) continue;
        r_add(r, "srcintf", EQ(dir, "in") ? intf : "any");
        r_add(r, "dstintf", EQ(dir, "out") ? intf : "any");
    }
}

/* "crypto map NAME SEQ ..." -> one IPsec VPN entry per map and sequence; "crypto map NAME interface IF"
 * binds every entry of the map to the interface */
static int cisco_crypto(json_t *m, const Words *w)
{
    json_t *vpns = json_object_get(m, "vpns"), *e;
    if (!vpns) json_object_set_new(m, "vpns", vpns = json_object());
    const char *key;
    if (EQ(wd(w, 3), "interface")) {
        json_object_foreach(vpns, key, e) if (EQ(json_string_value(json_object_get(e, "Name")), wd(w, 2)))
            json_object_set_new(e, "Interface", json_string(wd(w, 4)));
        return 1;
    }
    char k[300];
    snprintf(k, sizeof k, "%s %s", wd(w, 2), wd(w, 3));
    if (!(e = json_object_get(vpns, k))) json_object_set_new(vpns, k, e = json_pack("{s:s,s:s}", "Name", wd(w, 2), "Priority", wd(w, 3)));
    const char *a = wd(w, 4), *b = wd(w, 5), *field = NULL, *val = wd(w, 6);
    if (EQ(a, "set") && EQ(b, "peer")) field = "Peer";
    else if (EQ(a, "set") && EQ(b, "transform-set")) field = "TransformSet";
    else if (EQ(a, "match") && EQ(b, "address")) field = "MatchAddress";
    else if (EQ(a, "ipsec-isakmp") && EQ(b, "dynamic")) field = "Dynamic";
    else if (EQ(a, "set") && EQ(b, "ikev1") && EQ(val, "phase1-mode")) { field = "ISAKMPMethod"; val = wd(w, 7); }
    else return EQ(a, "ipsec-isakmp");
    json_object_set_new(e, field, json_string(val));
    return 1;
}

/* static NAT before 8.3: static (real_if,mapped_if) <mapped ip|interface> <real ip|name> [netmask <mask>] */
static int cisco_static(json_t *m, const Words *w, const char *line)
{
    char real_if[64], mapped_if[64];
    if (sscanf(wd(w, 1), "(%63[^,],%63[^)])", real_if, mapped_if) != 2) return 0;
    const char *mapped = wd(w, 2), *real = wd(w, 3);
    json_t *named = m_find(m, "addresses", real);
    if (named && json_object_get(named, "ip")) real = json_string_value(json_object_get(named, "ip"));
    if (!is_ipv4(real) || !(is_ipv4(mapped) || EQ(mapped, "interface"))) return 0;
    if (!json_object_get(m, "natstatic")) json_object_set_new(m, "natstatic", json_array());
    json_array_append_new(json_object_get(m, "natstatic"), json_pack("{s:s,s:s,s:s,s:s,s:s,s:s,s:s,s:s}",
        "RealIF", real_if, "MappedIF", mapped_if, "RealType", "network", "RealAddr", real,
        "MappedType", EQ(mapped, "interface") ? "interface" : "ip", "MappedAddr", mapped,
        "Netmask", EQ(wd(w, 4), "netmask") && is_ipv4(wd(w, 5)) ? wd(w, 5) : "255.255.255.255", "Comment", line));
    return 1;
}

int read_cisco(Parse *p, const char *file, const char *ctx)
{
    char *buf; int n;
    char **L = load_lines(file, &buf, &n);
    if (!L) return -1;
    const char *series = p->series ? p->series : "";
    int wildcard = strncmp(series, "ios", 3) == 0 || EQ(series, "nexus");
    json_t *m = vd(p, ctx && *ctx ? ctx : "root");
    enum { NONE, INTF, ONET, OSVC, GNET, GSVC, IACL, SKIP } blk = NONE;
    char *cur = NULL, *gproto = NULL, *remark = NULL;
    json_t *intf = NULL;
    int seq = 0;
    json_object_set_new(m, "binds", json_array());
    for (int ln = 0; ln < n; ln++) {
        const char *l = L[ln];
        if (ignorable(l)) continue;
        Words w = split_words(l);
        const char *k = wd(&w, 0), *v = wd(&w, 1);
        int sub = isspace((unsigned char)l[0]), ok = 1;
        if (!sub) { blk = NONE; free(cur); cur = NULL; }
        if (sub && blk == INTF) {
            if (EQ(k, "nameif")) m_intf(m, cur, v, NULL, NULL, NULL, NULL, NULL);
            else if ((EQ(k, "ip") || EQ(k, "ipv4")) && EQ(v, "address") && is_ipv4(wd(&w, 2))) {
                char *ip, *mask;
                if (is_ipv4(wd(&w, 3))) { ip = strdup(wd(&w, 2)); mask = strdup(wd(&w, 3)); }
                else split_prefix(wd(&w, 2), &ip, &mask);
                if (!json_object_get(intf, "ip")) m_intf(m, cur, NULL, ip, mask, NULL, NULL, NULL);
                free(ip); free(mask);
            } else if (EQ(k, "ip") && EQ(v, "address") && strchr(wd(&w, 2), '/')) {
                char *ip, *mask;
                split_prefix(wd(&w, 2), &ip, &mask);
                m_intf(m, cur, NULL, ip, mask, NULL, NULL, NULL);
                free(ip); free(mask);
            } else if (EQ(k, "vlan")) m_intf(m, cur, NULL, NULL, NULL, NULL, NULL, v);
            else if (EQ(k, "encapsulation")) m_intf(m, cur, NULL, NULL, NULL, NULL, NULL, wd(&w, 2));
            else if (EQ(k, "shutdown")) json_object_set_new(intf, "status", json_string("down"));
            else if (EQ(k, "description")) json_object_set_new(intf, "description", json_string(rest(l, "description")));
            else if (EQ(k, "ip") && EQ(v, "access-group"))
                json_array_append_new(json_object_get(m, "binds"), json_pack("[s,s,s]", wd(&w, 2), wd(&w, 3), cur));
            else if (EQ(k, "security-level")) json_object_set_new(intf, "security", json_string(v));
            else if (EQ(k, "no")) ;
            else ok = 0;
        } else if (sub && blk == ONET) {
            if (EQ(k, "host")) m_addr(m, cur, v, "255.255.255.255", NULL);
            else if (EQ(k, "subnet")) {
                char *ip, *mask;
                if (is_ipv4(wd(&w, 2))) { ip = strdup(v); mask = strdup(wd(&w, 2)); } else split_prefix(v, &ip, &mask);
                m_addr(m, cur, ip, mask, NULL);
                free(ip); free(mask);
            } else if (EQ(k, "range")) m_range(m, cur, v, wd(&w, 2));
            else if (EQ(k, "description")) ;
            else ok = 0;
        } else if (sub && blk == OSVC) {
            int i = 2;
            if (EQ(k, "service") && (EQ(v, "tcp") || EQ(v, "udp"))) {
                if (EQ(wd(&w, i), "source")) { i++; free(cisco_ports(&w, &i)); }
                if (EQ(wd(&w, i), "destination")) i++;
                char *pt = cisco_ports(&w, &i);
                m_svc(m, cur, v, pt ? pt : "1-65535");
                free(pt);
            } else ok = 0;
        } else if (sub && blk == GNET) {
            if (EQ(k, "network-object")) {
                int i = 1;
                char *a = cisco_addr(m, &w, &i, wildcard);
                if (a) m_member(m, "addrgrps", cur, a); else ok = 0;
                free(a);
            } else if (EQ(k, "group-object")) m_member(m, "addrgrps", cur, v);
            else if (EQ(k, "description")) ;
            else ok = 0;
        } else if (sub && blk == GSVC) {
            int i = 1;
            if (EQ(k, "port-object") && gproto) {
                char *pt = cisco_ports(&w, &i);
                if (pt) {
                    if (EQ(gproto, "tcp-udp")) {
                        char *a = m_inline_svc(m, "tcp", pt), *b = m_inline_svc(m, "udp", pt);
                        m_member(m, "svcgrps", cur, a); m_member(m, "svcgrps", cur, b);
                        free(a); free(b);
                    } else { char *a = m_inline_svc(m, gproto, pt); m_member(m, "svcgrps", cur, a); free(a); }
                    free(pt);
                } else ok = 0;
            } else if (EQ(k, "service-object") && (EQ(v, "tcp") || EQ(v, "udp"))) {
                i = 2;
                if (EQ(wd(&w, i), "destination")) i++;
                char *pt = cisco_ports(&w, &i);
                char *a = m_inline_svc(m, v, pt ? pt : "1-65535");
                m_member(m, "svcgrps", cur, a);
                free(a); free(pt);
            } else if (EQ(k, "service-object") && EQ(v, "object")) m_member(m, "svcgrps", cur, wd(&w, 2));
            else if (EQ(k, "group-object")) m_member(m, "svcgrps", cur, v);
            else if (EQ(k, "description")) ;
            else ok = 0;
        } else if (sub && blk == IACL) {
            if (EQ(k, "remark")) { free(remark); remark = strdup(rest(l, "remark")); }
            else { ok = cisco_ace(m, &w, 0, cur, &seq, remark, wildcard); free(remark); remark = NULL; }
        } else if (sub && blk == SKIP) {
        } else if (sub) ok = 0;
        else if (EQ(k, "hostname")) m_set(m, "hostname", v);
        else if ((EQ(k, "ASA") || EQ(k, "PIX") || EQ(k, "FWSM")) && EQ(v, "Version")) m_set(m, "version", wd(&w, 2));
        else if (EQ(k, "version")) m_set(m, "version", v);
        else if (EQ(k, "interface") && *v) {
            blk = INTF; cur = strdup(v);
            const char *dot = strchr(v, '.');
            char *parent = dot ? strndup(v, dot - v) : NULL;
            /* a FWSM has no ports of its own: its VLAN interfaces are its interfaces */
            const char *type = dot ? "vlan" : !strncasecmp(v, "vlan", 4) && !EQ(series, "fwsm") ? "vlan"
                             : !strncasecmp(v, "loopback", 8) ? "loopback" : !strncasecmp(v, "tunnel", 6) ? "tunnel" : "physical";
            intf = m_intf(m, v, NULL, NULL, NULL, type, parent, dot ? dot + 1 : !strncasecmp(v, "vlan", 4) ? v + 4 : NULL);
            free(parent);
        } else if (EQ(k, "route") && w.n >= 5) m_route(m, wd(&w, 2), wd(&w, 3), wd(&w, 4), v, wd(&w, 5));
        else if (EQ(k, "ip") && EQ(v, "route") && w.n >= 5 && is_ipv4(wd(&w, 2)) && is_ipv4(wd(&w, 3))) {
            const char *gw = wd(&w, 4);
            if (is_ipv4(gw)) m_route(m, wd(&w, 2), wd(&w, 3), gw, NULL, wd(&w, 5));
            else m_route(m, wd(&w, 2), wd(&w, 3), is_ipv4(wd(&w, 5)) ? wd(&w, 5) : NULL, gw, NULL);
        } else if (EQ(k, "ip") && EQ(v, "route") && strchr(wd(&w, 2), '/')) {
            char *ip, *mask;
            split_prefix(wd(&w, 2), &ip, &mask);
            m_route(m, ip, mask, wd(&w, 3), NULL, wd(&w, 4));
            free(ip); free(mask);
        } else if (EQ(k, "name") && is_ipv4(v)) m_addr(m, wd(&w, 2), v, "255.255.255.255", NULL);
        else if (EQ(k, "crypto") && EQ(v, "map") && w.n >= 5) ok = cisco_crypto(m, &w);
        else if (EQ(k, "static") && v[0] == '(' && w.n >= 4) ok = cisco_static(m, &w, l);
        else if (EQ(k, "object") && EQ(v, "network")) { blk = ONET; cur = strdup(wd(&w, 2)); }
        else if (EQ(k, "object") && EQ(v, "service")) { blk = OSVC; cur = strdup(wd(&w, 2)); }
        else if (EQ(k, "object-group") && EQ(v, "network")) { blk = GNET; cur = strdup(wd(&w, 2)); m_member(m, "addrgrps", cur, NULL); }
        else if (EQ(k, "object-group") && EQ(v, "service")) {
            blk = GSVC; cur = strdup(wd(&w, 2)); free(gproto);
            gproto = *wd(&w, 3) ? strdup(wd(&w, 3)) : NULL;
            m_member(m, "svcgrps", cur, NULL);
        } else if (EQ(k, "ip") && EQ(v, "access-list") && EQ(wd(&w, 2), "extended")) { blk = IACL; cur = strdup(wd(&w, 3)); }
        else if (EQ(k, "access-list") && EQ(wd(&w, 2), "remark")) { free(remark); remark = strdup(rest(l, "remark")); }
        else if (EQ(k, "access-list")) {
            ok = cisco_ace(m, &w, EQ(wd(&w, 2), "extended") ? 3 : 2, v, &seq, remark, wildcard);
            free(remark); remark = NULL;
        } else if (EQ(k, "access-group"))
            json_array_append_new(json_object_get(m, "binds"), json_pack("[s,s,s]", v, wd(&w, 2),
                                  EQ(wd(&w, 2), "global") ? "any" : wd(&w, 4)));
        else if (EQ(k, "context")) blk = SKIP;
        else if (EQ(k, "admin-context")) ;
        else ok = 0;
        if (!ok) m_skip(m, p, ln + 1, l);
        free_words(&w);
    }
    /* bind access lists to interfaces; unbound lists are not policies */
    size_t i; json_t *b, *r;
    json_array_foreach(json_object_get(m, "binds"), i, b)
        cisco_bind(m, json_string_value(json_array_get(b, 0)), json_string_value(json_array_get(b, 1)),
                   json_string_value(json_array_get(b, 2)));
    json_t *rules = json_object_get(m, "rules");
    for (i = json_array_size(rules); i-- > 0;) {
        r = json_array_get(rules, i);
        if (!json_object_get(r, "srcintf")) {
            char msg[256];
            snprintf(msg, sizeof msg, "access-list %s rule %s is bound to no interface",
                     json_string_value(json_object_get(r, "acl")), json_string_value(json_object_get(r, "name")));
            json_array_append_new(json_object_get(m, "unconverted"), json_string(msg));
            json_array_remove(rules, i);
        }
    }
    json_object_del(m, "binds");
    free(cur); free(gproto); free(remark); free(L); free(buf);
    return 0;
}

/* system context: context blocks, their config files and allocated interfaces */
json_t *cisco_contexts(const char *file)
{
    char *buf; int n;
    char **L = load_lines(file, &buf, &n);
    if (!L) return NULL;
    json_t *vdoms = json_array(), *sc = json_object(), *ci = json_object(), *out = NULL;
    const char *admin = NULL;
    char *ctx = NULL, *lastintf = NULL;
    for (int ln = 0; ln < n; ln++) {
        Words w = split_words(L[ln]);
        const char *k = wd(&w, 0), *v = wd(&w, 1);
        int sub = isspace((unsigned char)L[ln][0]);
        if (!sub) { free(ctx); ctx = NULL; }
        if (!sub && EQ(k, "context") && *v) {
            ctx = strdup(v);
            json_array_append_new(vdoms, json_string(v));
            json_object_set_new(sc, v, json_pack("{s:s,s:n}", "Name", v, "FileName"));
        } else if (!sub && EQ(k, "admin-context")) admin = strdup(v);
        else if (!sub && EQ(k, "interface")) { free(lastintf); lastintf = strdup(v); }
        else if (sub && !ctx && EQ(k, "vlan") && lastintf) {
            json_t *e = json_object_get(ci, lastintf);
            if (!e) json_object_set_new(ci, lastintf, e = json_pack("{s:s}", "Name", lastintf));
            json_object_set_new(e, "VlanID", json_string(v));
        } else if (sub && ctx && EQ(k, "config-url")) {
            char *b = base_name(v);
            json_object_set_new(json_object_get(sc, ctx), "FileName", json_string(b));
            free(b);
        } else if (sub && ctx && EQ(k, "allocate-interface")) {
            json_t *e = json_object_get(ci, v);
            if (!e) json_object_set_new(ci, v, e = json_pack("{s:s}", "Name", v));
            json_object_set_new(e, "Context", json_string(ctx));
            if (*wd(&w, 2) && !strchr(wd(&w, 2), '-')) json_object_set_new(e, "Alias", json_string(wd(&w, 2)));
        }
        free_words(&w);
    }
    if (json_array_size(vdoms)) {
        out = json_pack("{s:o,s:s?,s:o,s:o}", "VDOMs", vdoms, "AdminContext", admin, "SecurityContext", sc, "ContextInterface", ci);
    } else { json_decref(vdoms); json_decref(sc); json_decref(ci); }
    free((char *)admin); free(ctx); free(lastintf); free(L); free(buf);
    return out;
}

/* ================= Juniper ScreenOS ================= */
int read_screenos(Parse *p, const char *file)
{
    char *buf; int n;
    char **L = load_lines(file, &buf, &n);
    if (!L) return -1;
    json_t *m = vd(p, "root"), *pol = NULL;
    m_set(m, "zonebased", "1");
    for (int ln = 0; ln < n; ln++) {
        const char *l = L[ln];
        if (ignorable(l) && strncmp(l, "exit", 4)) continue;
        Words w = split_words(l);
        const char *k = wd(&w, 0), *o = wd(&w, 1), *a = wd(&w, 2), *b = wd(&w, 3);
        int ok = 1;
        if (EQ(k, "exit")) { if (pol) pol = NULL; else m = vd(p, "root"); }
        else if (!EQ(k, "set")) ok = 0;
        else if (pol && (EQ(o, "src-address") || EQ(o, "dst-address") || EQ(o, "service")))
            r_add(pol, EQ(o, "src-address") ? "src" : EQ(o, "dst-address") ? "dst" : "svc", EQ(o, "service") ? svc_ref(m, a) : a);
        else if (EQ(o, "hostname")) m_set(m, "hostname", a);
        else if (EQ(o, "vsys") && *a) { m = vd(p, a); m_set(m, "zonebased", "1"); }
        else if (EQ(o, "interface") && EQ(b, "zone")) m_intf(m, a, wd(&w, 4), NULL, NULL, NULL, NULL, NULL);
        else if (EQ(o, "interface") && EQ(b, "tag")) {
            const char *dot = strchr(a, '.');
            char *parent = dot ? strndup(a, dot - a) : NULL;
            m_intf(m, a, EQ(wd(&w, 5), "zone") ? wd(&w, 6) : NULL, NULL, NULL, "vlan", parent, wd(&w, 4));
            free(parent);
        } else if (EQ(o, "interface") && EQ(b, "ip") && strchr(wd(&w, 4), '/')) {
            char *ip, *mask;
            split_prefix(wd(&w, 4), &ip, &mask);
            m_intf(m, a, NULL, ip, mask, NULL, NULL, NULL);
            free(ip); free(mask);
        } else if (EQ(o, "interface") && EQ(b, "shutdown"))
            json_object_set_new(m_intf(m, a, NULL, NULL, NULL, NULL, NULL, NULL), "status", json_string("down"));
        else if (EQ(o, "route") && strchr(a, '/')) {
            char *ip, *mask, *gw = NULL, *ifn = NULL, *pref = NULL;
            split_prefix(a, &ip, &mask);
            for (int i = 3; i + 1 < w.n; i++) {
                if (EQ(w.w[i], "interface")) ifn = w.w[i + 1];
                if (EQ(w.w[i], "gateway")) gw = w.w[i + 1];
                if (EQ(w.w[i], "preference")) pref = w.w[i + 1];
            }
            m_route(m, ip, mask, gw, ifn, pref);
            free(ip); free(mask);
        } else if (EQ(o, "address") && w.n >= 5) {
            const char *name = b, *ipv = wd(&w, 4);
            if (is_ipv4(ipv) && is_ipv4(wd(&w, 5))) m_addr(m, name, ipv, wd(&w, 5), wd(&w, 6));
            else if (strchr(ipv, '/')) {
                char *ip, *mask;
                split_prefix(ipv, &ip, &mask);
                m_addr(m, name, ip, mask, wd(&w, 5));
                free(ip); free(mask);
            } else ok = 0;
        } else if (EQ(o, "group") && EQ(a, "address")) m_member(m, "addrgrps", wd(&w, 4), EQ(wd(&w, 5), "add") ? wd(&w, 6) : NULL);
        else if (EQ(o, "group") && EQ(a, "service")) {
            const char *mem = EQ(wd(&w, 4), "add") ? wd(&w, 5) : NULL;
            m_member(m, "svcgrps", b, mem ? svc_ref(m, mem) : NULL);
        } else if (EQ(o, "service") && EQ(b, "protocol")) {
            const char *dp = NULL;
            for (int i = 5; i + 1 < w.n; i++) if (EQ(w.w[i], "dst-port")) dp = w.w[i + 1];
            char *ports = dp ? strdup(dp) : strdup("1-65535");
            char *dash = strchr(ports, '-');
            if (dash && strncmp(ports, dash + 1, dash - ports) == 0 && strlen(dash + 1) == (size_t)(dash - ports)) *dash = 0;
            if (EQ(wd(&w, 4), "tcp") || EQ(wd(&w, 4), "udp")) m_svc(m, a, wd(&w, 4), ports); else ok = 0;
            free(ports);
        } else if (EQ(o, "policy") && EQ(a, "id") && w.n == 4) pol = m_rule(m, b);
        else if (EQ(o, "policy") && EQ(a, "id") && EQ(wd(&w, 4), "from") && w.n >= 12) {
            json_t *r = m_rule(m, b);
            r_add(r, "srcintf", wd(&w, 5)); r_add(r, "dstintf", wd(&w, 7));
            r_add(r, "src", wd(&w, 8)); r_add(r, "dst", wd(&w, 9)); r_add(r, "svc", svc_ref(m, wd(&w, 10)));
            const char *act = wd(&w, 11);
            json_object_set_new(r, "action", json_string(EQ(act, "permit") ? "accept" : "deny"));
            for (int i = 12; i < w.n; i++) if (EQ(w.w[i], "log")) json_object_set_new(r, "log", json_true());
        } else if (EQ(o, "policy") && EQ(a, "id") && EQ(wd(&w, 4), "disable"))
            json_object_set_new(m_rule(m, b), "enabled", json_false());
        else ok = 0;
        if (!ok) m_skip(m, p, ln + 1, l);
        free_words(&w);
    }
    free(L); free(buf);
    return 0;
}

/* ================= Juniper JunOS set-lines (logical systems too) ================= */
static int junos_line(json_t *m, const Words *w, int i)
{
    const char *a = wd(w, i), *b = wd(w, i + 1), *c = wd(w, i + 2);
    char name[128];
    if (EQ(a, "system") && EQ(b, "host-name")) { m_set(m, "hostname", c); return 1; }
    if (EQ(a, "version")) { m_set(m, "version", b); return 1; }
    if (EQ(a, "interfaces") && EQ(c, "disable")) {
        json_object_set_new(m_intf(m, b, NULL, NULL, NULL, NULL, NULL, NULL), "status", json_string("down"));
        return 1;
    }
    if (EQ(a, "interfaces") && EQ(c, "unit")) {
        const char *unit = wd(w, i + 3);
        int phys = EQ(unit, "0");
        snprintf(name, sizeof name, "%s.%s", b, unit);
        const char *ifn = phys ? b : name;
        if (EQ(wd(w, i + 4), "vlan-id")) { m_intf(m, ifn, NULL, NULL, NULL, "vlan", b, wd(w, i + 5)); return 1; }
        if (EQ(wd(w, i + 4), "family") && EQ(wd(w, i + 6), "address")) {
            char *ip, *mask;
            split_prefix(wd(w, i + 7), &ip, &mask);
            json_t *e = m_find(m, "interfaces", ifn);
            if (!e || !json_object_get(e, "ip")) m_intf(m, ifn, NULL, ip, mask, phys ? "physical" : NULL, phys ? NULL : b, NULL);
            free(ip); free(mask);
            return 1;
        }
        return 0;
    }
    if (EQ(a, "routing-options") && EQ(b, "static") && EQ(c, "route")) {
        char *ip, *mask;
        split_prefix(wd(w, i + 3), &ip, &mask);
        if (EQ(wd(w, i + 4), "next-hop")) m_route(m, ip, mask, wd(w, i + 5), NULL, NULL);
        else if (EQ(wd(w, i + 4), "discard")) m_route(m, ip, mask, NULL, "blackhole", NULL);
        free(ip); free(mask);
        return EQ(wd(w, i + 4), "next-hop") || EQ(wd(w, i + 4), "discard");
    }
    if (EQ(a, "security") && EQ(b, "zones") && EQ(c, "security-zone")) {
        const char *zone = wd(w, i + 3), *what = wd(w, i + 4);
        if (EQ(what, "interfaces")) {
            const char *ifn = wd(w, i + 5);
            size_t L = strlen(ifn);
            char *base = L > 2 && EQ(ifn + L - 2, ".0") ? strndup(ifn, L - 2) : strdup(ifn);
            m_intf(m, base, zone, NULL, NULL, NULL, NULL, NULL);
            free(base);
            return 1;
        }
        if (EQ(what, "address-book")) i += 4; else return 0;
        b = "address-book"; c = "";
    } else if (EQ(a, "security") && EQ(b, "address-book")) i += 2;
    if (EQ(b, "address-book")) {
        const char *kind = wd(w, i + 1), *n = wd(w, i + 2), *v = wd(w, i + 3);
        if (EQ(kind, "address") && EQ(v, "range-address")) { m_range(m, n, wd(w, i + 4), wd(w, i + 6)); return 1; }
        if (EQ(kind, "address") && EQ(v, "description")) return 1;
        if (EQ(kind, "address") && strchr(v, '/')) {
            char *ip, *mask;
            split_prefix(v, &ip, &mask);
            m_addr(m, n, ip, mask, NULL);
            free(ip); free(mask);
            return 1;
        }
        if (EQ(kind, "address-set") && (EQ(v, "address") || EQ(v, "address-set"))) { m_member(m, "addrgrps", n, wd(w, i + 4)); return 1; }
        return 0;
    }
    if (EQ(a, "applications") && EQ(b, "application")) {
        const char *n = c, *what = wd(w, i + 3);
        if (EQ(what, "protocol")) { m_svc(m, n, wd(w, i + 4), NULL); return 1; }
        if (EQ(what, "destination-port")) {
            json_t *e = m_find(m, "services", n);
            m_svc(m, n, e ? json_string_value(json_object_get(e, "proto")) : "tcp", wd(w, i + 4));
            return 1;
        }
        return 0;
    }
    if (EQ(a, "applications") && EQ(b, "application-set") && EQ(wd(w, i + 3), "application")) {
        m_member(m, "svcgrps", c, svc_ref(m, wd(w, i + 4)));
        return 1;
    }
    if (EQ(a, "security") && EQ(b, "policies") && EQ(c, "from-zone") && EQ(wd(w, i + 4), "to-zone") && EQ(wd(w, i + 6), "policy")) {
        /* policies are named; the target wants numbers, so the name becomes the comment */
        const char *from = wd(w, i + 3), *to = wd(w, i + 5), *pn = wd(w, i + 7), *what = wd(w, i + 8);
        json_t *r = NULL;
        size_t k; json_t *e;
        json_array_foreach(json_object_get(m, "rules"), k, e)
            if (EQ(json_string_value(json_object_get(e, "comment")), pn)) r = e;
        if (!r) {
            snprintf(name, sizeof name, "%zu", json_array_size(json_object_get(m, "rules")) + 1);
            r = m_rule(m, name);
            json_object_set_new(r, "comment", json_string(pn));
            r_add(r, "srcintf", from); r_add(r, "dstintf", to);
        }
        const char *x = wd(w, i + 9), *y = wd(w, i + 10);
        if (EQ(what, "match") && EQ(x, "source-address")) r_add(r, "src", y);
        else if (EQ(what, "match") && EQ(x, "destination-address")) r_add(r, "dst", y);
        else if (EQ(what, "match") && EQ(x, "application")) r_add(r, "svc", svc_ref(m, y));
        else if (EQ(what, "then") && (EQ(x, "permit") || EQ(x, "deny") || EQ(x, "reject")))
            json_object_set_new(r, "action", json_string(EQ(x, "permit") ? "accept" : "deny"));
        else if (EQ(what, "then") && EQ(x, "log")) json_object_set_new(r, "log", json_true());
        else if (EQ(what, "description")) ;
        else return 0;
        return 1;
    }
    return 0;
}

int read_junos(Parse *p, const char *file)
{
    char *buf; int n;
    char **L = load_lines(file, &buf, &n);
    if (!L) return -1;
    for (int ln = 0; ln < n; ln++) {
        const char *l = L[ln];
        if (ignorable(l)) continue;
        Words w = split_words(l);
        int ls = EQ(wd(&w, 1), "logical-systems");
        json_t *m = vd(p, ls ? wd(&w, 2) : "root");
        m_set(m, "zonebased", "1");
        if (!EQ(wd(&w, 0), "set") || !junos_line(m, &w, ls ? 3 : 1)) m_skip(m, p, ln + 1, l);
        free_words(&w);
    }
    free(L); free(buf);
    return 0;
}

/* ================= key=value record syntaxes (Sidewinder "cf" lines, TippingPoint) ================= */
static const char *kv(const Words *w, const char *key)
{
    size_t k = strlen(key);
    for (int i = 0; i < w->n; i++)
        if (strncmp(w->w[i], key, k) == 0 && w->w[i][k] == '=') return w->w[i] + k + 1;
    return NULL;
}

/* "a,b,c" or "type:a,type:b" -> each name added to list of rule or group */
static void each_item(const char *csv, void (*fn)(void *, const char *), void *ctx)
{
    if (!csv) return;
    char *s = dup_unquoted(csv), *save = NULL;
    for (char *t = strtok_r(s, ",", &save); t; t = strtok_r(NULL, ",", &save)) {
        char *c = strchr(t, ':');
        fn(ctx, c ? c + 1 : t);
    }
    free(s);
}

typedef struct { json_t *m, *r; const char *list, *group; int svc; } AddCtx;
static void add_item(void *c, const char *name)
{
    AddCtx *a = c;
    const char *n = a->svc ? svc_ref(a->m, name) : name;
    if (a->r) r_add(a->r, a->list, n); else m_member(a->m, a->list, a->group, n);
}

int read_sidewinder(Parse *p, const char *file)
{
    char *buf; int n;
    char **L = load_lines(file, &buf, &n);
    if (!L) return -1;
    json_t *m = vd(p, "root");
    m_set(m, "zonebased", "1");
    int seq = 0;
    for (int ln = 0; ln < n; ln++) {
        const char *l = L[ln];
        if (ignorable(l)) continue;
        Words w = split_words(l);
        const char *area = wd(&w, 1), *op = wd(&w, 2), *name = kv(&w, "name");
        int ok = EQ(wd(&w, 0), "cf");
        if (!ok) ;
        else if (EQ(area, "hostname") && kv(&w, "host")) m_set(m, "hostname", kv(&w, "host"));
        else if (EQ(area, "version") && kv(&w, "version")) m_set(m, "version", kv(&w, "version"));
        else if (EQ(area, "interface") && EQ(op, "add") && name) {
            char *ip = NULL, *mask = NULL;
            if (kv(&w, "addresses")) split_prefix(kv(&w, "addresses"), &ip, &mask);
            json_t *e = m_intf(m, kv(&w, "hwdevice") ? kv(&w, "hwdevice") : name, kv(&w, "zone"), ip, mask,
                               kv(&w, "vlan") ? "vlan" : NULL, kv(&w, "parent"), kv(&w, "vlan"));
            if (kv(&w, "enabled") && EQ(kv(&w, "enabled"), "no")) json_object_set_new(e, "status", json_string("down"));
            free(ip); free(mask);
        } else if (EQ(area, "route") && EQ(op, "add") && kv(&w, "route"))
            m_route(m, kv(&w, "route"), kv(&w, "mask"), kv(&w, "gateway"), kv(&w, "interface"), kv(&w, "distance"));
        else if (EQ(area, "ipaddr") && EQ(op, "add") && name) m_addr(m, name, kv(&w, "ipaddr"), NULL, kv(&w, "description"));
        else if (EQ(area, "subnet") && EQ(op, "add") && name && kv(&w, "bits")) {
            char *mask = mask_from_len(atoi(kv(&w, "bits")));
            m_addr(m, name, kv(&w, "subnet"), mask, kv(&w, "description"));
            free(mask);
        } else if (EQ(area, "iprange") && EQ(op, "add") && name) m_range(m, name, kv(&w, "begin"), kv(&w, "end"));
        else if ((EQ(area, "netgroup") || EQ(area, "appgroup")) && EQ(op, "add") && name) {
            int svc = EQ(area, "appgroup");
            AddCtx c = { m, NULL, svc ? "svcgrps" : "addrgrps", name, svc };
            m_member(m, c.list, name, NULL);
            each_item(kv(&w, "members"), add_item, &c);
        } else if (EQ(area, "application") && EQ(op, "add") && name) {
            if (kv(&w, "tcp_ports") && *kv(&w, "tcp_ports")) m_svc(m, name, "tcp", kv(&w, "tcp_ports"));
            if (kv(&w, "udp_ports") && *kv(&w, "udp_ports")) m_svc(m, name, "udp", kv(&w, "udp_ports"));
            if (!m_find(m, "services", name)) ok = 0;
        } else if (EQ(area, "policy") && EQ(op, "add") && name) {
            char id[16];
            snprintf(id, sizeof id, "%d", ++seq);
            json_t *r = m_rule(m, id);
            json_object_set_new(r, "comment", json_string(name));
            const char *act = kv(&w, "action");
            json_object_set_new(r, "action", json_string(act && EQ(act, "allow") ? "accept" : "deny"));
            if (kv(&w, "enable") && EQ(kv(&w, "enable"), "no")) json_object_set_new(r, "enabled", json_false());
            AddCtx c = { m, r, "src", NULL, 0 };
            each_item(kv(&w, "sources"), add_item, &c);
            c.list = "dst"; each_item(kv(&w, "dests"), add_item, &c);
            c.list = "srcintf"; each_item(kv(&w, "source_zones"), add_item, &c);
            c.list = "dstintf"; each_item(kv(&w, "dest_zones"), add_item, &c);
            c.list = "svc"; c.svc = 1; each_item(kv(&w, "services"), add_item, &c);
        } else ok = 0;
        if (!ok) m_skip(m, p, ln + 1, l);
        free_words(&w);
    }
    free(L); free(buf);
    return 0;
}

/* TippingPoint: "keyword name value..." records, with "virtual-system NAME" switching the system */
int read_tippingpoint(Parse *p, const char *file)
{
    char *buf; int n;
    char **L = load_lines(file, &buf, &n);
    if (!L) return -1;
    json_t *m = vd(p, "root");
    m_set(m, "zonebased", "1");
    for (int ln = 0; ln < n; ln++) {
        const char *l = L[ln];
        if (ignorable(l)) continue;
        Words w = split_words(l);
        const char *k = wd(&w, 0), *a = wd(&w, 1);
        int ok = 1;
        if (EQ(k, "virtual-system") && *a) { m = vd(p, a); m_set(m, "zonebased", "1"); }
        else if (EQ(k, "hostname")) m_set(m, "hostname", a);
        else if (EQ(k, "version")) m_set(m, "version", a);
        else if (EQ(k, "interface") && EQ(wd(&w, 2), "zone")) {
            char *ip = NULL, *mask = NULL;
            if (EQ(wd(&w, 4), "ip")) split_prefix(wd(&w, 5), &ip, &mask);
            const char *vl = EQ(wd(&w, 6), "vlan") ? wd(&w, 7) : NULL;
            char *parent = vl && strchr(a, '.') ? strndup(a, strchr(a, '.') - a) : NULL;
            m_intf(m, a, wd(&w, 3), ip, mask, vl ? "vlan" : NULL, parent, vl);
            free(ip); free(mask); free(parent);
        } else if (EQ(k, "interface") && EQ(wd(&w, 2), "disable"))
            json_object_set_new(m_intf(m, a, NULL, NULL, NULL, NULL, NULL, NULL), "status", json_string("down"));
        else if (EQ(k, "route") && EQ(wd(&w, 2), "gateway")) {
            char *ip, *mask;
            split_prefix(a, &ip, &mask);
            m_route(m, ip, mask, wd(&w, 3), EQ(wd(&w, 4), "interface") ? wd(&w, 5) : NULL, EQ(wd(&w, 6), "metric") ? wd(&w, 7) : NULL);
            free(ip); free(mask);
        } else if (EQ(k, "address") && strchr(wd(&w, 2), '-')) {
            char *first = strndup(wd(&w, 2), strchr(wd(&w, 2), '-') - wd(&w, 2));
            m_range(m, a, first, strchr(wd(&w, 2), '-') + 1);
            free(first);
        } else if (EQ(k, "address") && ipish(wd(&w, 2))) {
            char *ip, *mask;
            split_prefix(wd(&w, 2), &ip, &mask);
            m_addr(m, a, ip, mask, NULL);
            free(ip); free(mask);
        } else if (EQ(k, "address-group") || EQ(k, "service-group")) {
            int svc = EQ(k, "service-group");
            m_member(m, svc ? "svcgrps" : "addrgrps", a, NULL);
            for (int i = 2; i < w.n; i++) m_member(m, svc ? "svcgrps" : "addrgrps", a, svc ? svc_ref(m, w.w[i]) : w.w[i]);
        } else if (EQ(k, "service") && (EQ(wd(&w, 2), "tcp") || EQ(wd(&w, 2), "udp"))) m_svc(m, a, wd(&w, 2), wd(&w, 3));
        else if (EQ(k, "policy") && *a) {
            json_t *r = m_rule(m, a);
            for (int i = 2; i + 1 < w.n; i += 2) {
                const char *f = w.w[i], *v = w.w[i + 1];
                if (EQ(f, "from")) r_add(r, "srcintf", v);
                else if (EQ(f, "to")) r_add(r, "dstintf", v);
                else if (EQ(f, "src")) r_add(r, "src", v);
                else if (EQ(f, "dst")) r_add(r, "dst", v);
                else if (EQ(f, "service")) r_add(r, "svc", svc_ref(m, v));
                else if (EQ(f, "action")) json_object_set_new(r, "action", json_string(EQ(v, "permit") ? "accept" : "deny"));
                else if (EQ(f, "state")) json_object_set_new(r, "enabled", json_boolean(!EQ(v, "disabled")));
                else if (EQ(f, "comment")) json_object_set_new(r, "comment", json_string(v));
            }
        } else ok = 0;
        if (!ok) m_skip(m, p, ln + 1, l);
        free_words(&w);
    }
    free(L); free(buf);
    return 0;
}

/* ================= SonicWall export: base64 of "key=value&..." (URL-encoded), indexed keys ================= */
static char *b64dec(const char *s)
{
    static const char *A = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
    char *o = malloc(strlen(s) + 1), *q = o;
    unsigned v = 0; int bits = 0;
    for (; *s; s++) {
        const char *c = strchr(A, *s);
        if (!c || !*s) continue;
        v = v << 6 | (unsigned)(c - A);
        if ((bits += 6) >= 8) { bits -= 8; *q++ = (char)(v >> bits & 255); }
    }
    *q = 0;
    return o;
}

static void urldec(char *s)
{
    char *o = s;
    for (; *s; s++) {
        if (*s == '%' && isxdigit((unsigned char)s[1]) && isxdigit((unsigned char)s[2])) {
            char h[3] = { s[1], s[2], 0 };
            *o++ = (char)strtol(h, NULL, 16);
            s += 2;
        } else *o++ = *s == '+' ? ' ' : *s;
    }
    *o = 0;
}

int read_sonicwall(Parse *p, const char *file)
{
    char *raw = read_file(file, NULL);
    if (!raw) return -1;
    char *text = strchr(raw, '&') ? strdup(raw) : b64dec(raw);
    free(raw);
    json_t *kvs = json_object(), *m = vd(p, "root");
    m_set(m, "zonebased", "1");
    char *save = NULL;
    for (char *t = strtok_r(text, "&\r\n", &save); t; t = strtok_r(NULL, "&\r\n", &save)) {
        char *eq = strchr(t, '=');
        if (!eq) continue;
        *eq = 0;
        urldec(t); urldec(eq + 1);
        json_object_set_new(kvs, t, json_string(eq + 1));
    }
    #define K(fmt, i) ({ char _k[64]; snprintf(_k, sizeof _k, fmt, i); json_string_value(json_object_get(kvs, _k)); })
    const char *h = json_string_value(json_object_get(kvs, "hostName"));
    if (h) m_set(m, "hostname", h);
    if (json_object_get(kvs, "firmware")) m_set(m, "version", json_string_value(json_object_get(kvs, "firmware")));
    for (int i = 0; K("intf_name_%d", i); i++) {
        const char *vl = K("intf_vlan_%d", i);
        json_t *e = m_intf(m, K("intf_name_%d", i), K("intf_zone_%d", i), K("intf_ip_%d", i), K("intf_mask_%d", i),
                           vl && *vl && !EQ(vl, "0") ? "vlan" : NULL, K("intf_parent_%d", i), vl && !EQ(vl, "0") ? vl : NULL);
        if (K("intf_down_%d", i) && EQ(K("intf_down_%d", i), "1")) json_object_set_new(e, "status", json_string("down"));
    }
    for (int i = 0; K("addr_name_%d", i); i++) {
        const char *n = K("addr_name_%d", i), *t = K("addr_type_%d", i), *a = K("addr_ip1_%d", i), *b = K("addr_ip2_%d", i);
        if (t && EQ(t, "host")) m_addr(m, n, a, NULL, NULL);
        else if (t && EQ(t, "network")) m_addr(m, n, a, b, NULL);
        else if (t && EQ(t, "range")) m_range(m, n, a, b);
        else if (t && EQ(t, "group")) m_member(m, "addrgrps", n, NULL);
        else { char msg[200]; snprintf(msg, sizeof msg, "address object %s of type %s", n, t ? t : "?"); m_skip(m, p, 0, msg); }
    }
    for (int i = 0; K("addrgrp_member_%d", i); i++) m_member(m, "addrgrps", K("addrgrp_name_%d", i), K("addrgrp_member_%d", i));
    for (int i = 0; K("svc_name_%d", i); i++) {
        const char *n = K("svc_name_%d", i), *pr = K("svc_proto_%d", i), *a = K("svc_port1_%d", i), *b = K("svc_port2_%d", i);
        if (pr && EQ(pr, "group")) { m_member(m, "svcgrps", n, NULL); continue; }
        if (!pr || (!EQ(pr, "tcp") && !EQ(pr, "udp"))) { char msg[200]; snprintf(msg, sizeof msg, "service object %s", n); m_skip(m, p, 0, msg); continue; }
        char ports[32];
        if (b && a && !EQ(a, b)) snprintf(ports, sizeof ports, "%s-%s", a, b); else snprintf(ports, sizeof ports, "%s", a ? a : "1-65535");
        m_svc(m, n, pr, ports);
    }
    for (int i = 0; K("svcgrp_member_%d", i); i++) m_member(m, "svcgrps", K("svcgrp_name_%d", i), svc_ref(m, K("svcgrp_member_%d", i)));
    for (int i = 0; K("rule_srczone_%d", i); i++) {
        char id[16];
        snprintf(id, sizeof id, "%d", i + 1);
        json_t *r = m_rule(m, id);
        r_add(r, "srcintf", K("rule_srczone_%d", i)); r_add(r, "dstintf", K("rule_dstzone_%d", i));
        r_add(r, "src", K("rule_src_%d", i)); r_add(r, "dst", K("rule_dst_%d", i));
        r_add(r, "svc", K("rule_svc_%d", i) ? svc_ref(m, K("rule_svc_%d", i)) : NULL);
        const char *act = K("rule_action_%d", i);
        json_object_set_new(r, "action", json_string(act && EQ(act, "allow") ? "accept" : "deny"));
        if (K("rule_enabled_%d", i) && EQ(K("rule_enabled_%d", i), "0")) json_object_set_new(r, "enabled", json_false());
        if (K("rule_comment_%d", i)) json_object_set_new(r, "comment", json_string(K("rule_comment_%d", i)));
    }
    for (int i = 0; K("route_dst_%d", i); i++) {
        char *ip, *mask;
        split_prefix(K("route_dst_%d", i), &ip, &mask);
        m_route(m, ip, mask, K("route_gw_%d", i), K("route_intf_%d", i), K("route_metric_%d", i));
        free(ip); free(mask);
    }
    /* keys no reader above asked for come back as unconverted */
    const char *key; json_t *val;
    static const char *seen[] = { "hostName", "firmware", "intf_", "addr_", "addrgrp_", "svc_", "svcgrp_", "rule_", "route_" };
    json_object_foreach(kvs, key, val) {
        int known_key = 0;
        for (size_t s = 0; s < sizeof seen / sizeof *seen; s++) if (!strncmp(key, seen[s], strlen(seen[s]))) known_key = 1;
        if (!known_key) { char msg[300]; snprintf(msg, sizeof msg, "%s=%s", key, json_string_value(val)); m_skip(m, p, 0, msg); }
    }
    #undef K
    json_decref(kvs);
    free(text);
    return 0;
}

/* ================= Lucent export folder: "TAG>path|..." ================= */
int read_lucent(Parse *p, const char *taglist, json_t *assign)
{
    char *list = strdup(taglist ? taglist : ""), *save = NULL;
    json_t *rulesets = json_object();            /* ruleset name -> partition model */
    int devices = 0;
    char *device = NULL;
    /* devices first: they name partitions, ports and the rulesets bound to them */
    for (int pass = 0; pass < 2; pass++) {
        free(list); list = strdup(taglist ? taglist : "");
        for (char *t = strtok_r(list, "|", &save); t; t = strtok_r(NULL, "|", &save)) {
            char *gt = strchr(t, '>');
            if (!gt) continue;
            *gt = 0;
            const char *tag = t, *file = gt + 1;
            if ((pass == 0) != EQ(tag, "DEVICES")) continue;
            char *buf; int n;
            char **L = load_lines(file, &buf, &n);
            if (!L) continue;
            char *bn = base_name(file);
            json_t *gm = vd(p, "root");
            for (int ln = 0; ln < n; ln++) {
                const char *l = L[ln];
                if (ignorable(l)) continue;
                Words w = split_words(l);
                const char *k = wd(&w, 0), *a = wd(&w, 1);
                int ok = 1;
                if (pass == 0) {
                    devices++;
                    if (!device) device = strdup(bn);
                    if (EQ(k, "hostname")) { m_set(gm, "hostname", a); }
                    else if (EQ(k, "port") && w.n >= 12 && EQ(wd(&w, 2), "ip")) {
                        /* port NAME ip IP mask MASK vlan ID partition P zone Z ruleset R */
                        json_t *m = vd(p, wd(&w, 9));
                        m_set(m, "zonebased", "1");
                        const char *vl = wd(&w, 7);
                        char *parent = strchr(a, '.') ? strndup(a, strcspn(a, ".")) : NULL;
                        m_intf(m, a, wd(&w, 11), wd(&w, 3), wd(&w, 5), EQ(vl, "0") ? "physical" : "vlan", parent, EQ(vl, "0") ? NULL : vl);
                        free(parent);
                        if (EQ(wd(&w, 12), "ruleset")) {
                            json_object_set(rulesets, wd(&w, 13), m);
                            json_t *row = json_pack("{s:s,s:s,s:s,s:i,s:s,s:s,s:s,s:s,s:[s]}", "Index",
                                "", "Partition", wd(&w, 9), "ZoneRuleSet", wd(&w, 13), "RuleCount", 0,
                                "ZoneIPAddrOrRange", wd(&w, 3), "ZoneIPHost", "", "PhysicalIntf", a, "ZoneVLANID", vl, "LogicalIntf", wd(&w, 11));
                            json_t *rows = json_object_get(assign, bn);
                            if (!rows) json_object_set_new(assign, bn, rows = json_array());
                            char idx[16]; snprintf(idx, sizeof idx, "%zu", json_array_size(rows) + 1);
                            json_object_set_new(row, "Index", json_string(idx));
                            json_array_append_new(rows, row);
                        }
                    } else if (EQ(k, "route") && w.n >= 5) {
                        const char *part = EQ(wd(&w, 7), "partition") ? wd(&w, 8) : "root";
                        m_route(vd(p, part), a, wd(&w, 2), EQ(wd(&w, 3), "gateway") ? wd(&w, 4) : NULL,
                                EQ(wd(&w, 5), "port") ? wd(&w, 6) : NULL, NULL);
                    } else ok = 0;
                    if (!ok) m_skip(gm, p, ln + 1, l);
                } else if (EQ(tag, "HOST_GROUPS")) {
                    /* file name = group; lines are hosts, prefixes or ranges; added to every partition */
                    const char *key; json_t *m;
                    json_object_foreach(p->vdoms, key, m) {
                        char nm[96];
                        snprintf(nm, sizeof nm, "%s-%d", bn, ln + 1);
                        if (strchr(k, '-') && !strchr(k, '/')) {
                            char *first = strndup(k, strchr(k, '-') - k);
                            m_range(m, nm, first, strchr(k, '-') + 1);
                            free(first);
                            m_member(m, "addrgrps", bn, nm);
                        } else if (ipish(k)) {
                            char *ip, *mask;
                            split_prefix(k, &ip, &mask);
                            char *gen = m_inline_addr(m, ip, mask);
                            m_member(m, "addrgrps", bn, gen);
                            free(gen); free(ip); free(mask);
                        } else ok = 0;
                    }
                    if (!ok) m_skip(gm, p, ln + 1, l);
                } else if (EQ(tag, "SERVICE_GROUPS")) {
                    const char *key; json_t *m;
                    json_object_foreach(p->vdoms, key, m) {
                        if ((EQ(k, "tcp") || EQ(k, "udp")) && *a) {
                            char *gen = m_inline_svc(m, k, a);
                            m_member(m, "svcgrps", bn, gen);
                            free(gen);
                        } else ok = 0;
                    }
                    if (!ok) m_skip(gm, p, ln + 1, l);
                } else if (EQ(tag, "POLICIES")) {
                    /* file name = ruleset: "rule N in|out src S dst D service V action pass|drop" */
                    json_t *m = json_object_get(rulesets, bn);
                    if (m && EQ(k, "rule") && w.n >= 11) {
                        char id[16];
                        snprintf(id, sizeof id, "%zu", json_array_size(json_object_get(m, "rules")) + 1);
                        json_t *r = m_rule(m, id);
                        char cm[128]; snprintf(cm, sizeof cm, "%s rule %s", bn, a);
                        json_object_set_new(r, "comment", json_string(cm));
                        /* the zone behind the ruleset's port is the inside; "in" means towards it */
                        const char *zone = NULL;
                        size_t q; json_t *e;
                        json_array_foreach(json_object_get(assign, device ? device : ""), q, e)
                            if (EQ(json_string_value(json_object_get(e, "ZoneRuleSet")), bn))
                                zone = json_string_value(json_object_get(m_find(m, "interfaces", json_string_value(json_object_get(e, "PhysicalIntf"))), "alias"));
                        int in = EQ(wd(&w, 2), "in");
                        r_add(r, "srcintf", in ? "any" : zone); r_add(r, "dstintf", in ? zone : "any");
                        r_add(r, "src", wd(&w, 4)); r_add(r, "dst", wd(&w, 6)); r_add(r, "svc", svc_ref(m, wd(&w, 8)));
                        json_object_set_new(r, "action", json_string(EQ(wd(&w, 10), "pass") ? "accept" : "deny"));
                        size_t ri; json_t *row;
                        json_array_foreach(json_object_get(assign, device ? device : ""), ri, row)
                            if (EQ(json_string_value(json_object_get(row, "ZoneRuleSet")), bn))
                                json_object_set_new(row, "RuleCount", json_integer(json_integer_value(json_object_get(row, "RuleCount")) + 1));
                    } else m_skip(m ? m : gm, p, ln + 1, l);
                }
                free_words(&w);
            }
            free(bn); free(L); free(buf);
        }
    }
    free(list); free(device);
    json_decref(rulesets);
    return devices ? 0 : -1;
}

/* ================= routing-table output (netstat -rn style, or "S ... via GW, IF") ================= */
json_t *parse_routes_output(const char *file, json_t *log)
{
    char *buf; int n;
    char **L = load_lines(file, &buf, &n);
    if (!L) return NULL;
    json_t *routes = json_array();
    for (int ln = 0; ln < n; ln++) {
        Words w = split_words(L[ln]);
        json_t *r = NULL;
        int via = -1;
        for (int i = 0; i < w.n; i++) if (EQ(w.w[i], "via")) via = i;
        if (w.n >= 4 && is_ipv4(wd(&w, 0)) && is_ipv4(wd(&w, 1)) && is_ipv4(wd(&w, 2)) && strchr(wd(&w, 3), 'G'))
            r = json_pack("{s:s,s:s,s:s,s:s,s:s,s:b}", "Interface", wd(&w, w.n - 1), "Network", wd(&w, 0),
                          "NetMask", wd(&w, 2), "Gateway", wd(&w, 1), "Distance", "10", "BlackHole", 0);
        else if (via > 0 && (EQ(wd(&w, 0), "S") || EQ(wd(&w, 0), "S*")) && (is_ipv4(wd(&w, 1)) || strchr(wd(&w, 1), '/'))) {
            char *gw = strndup(wd(&w, via + 1), strcspn(wd(&w, via + 1), ","));
            char *mask = is_ipv4(wd(&w, 2)) ? strdup(wd(&w, 2)) : NULL, *ip = strdup(wd(&w, 1));
            if (!mask) { free(ip); split_prefix(wd(&w, 1), &ip, &mask); }
            r = json_pack("{s:s,s:s,s:s,s:s,s:s,s:b}", "Interface", wd(&w, via + 2), "Network", ip, "NetMask", mask,
                          "Gateway", gw, "Distance", "1", "BlackHole", 0);
            free(gw); free(mask); free(ip);
        } else if (w.n && !ignorable(L[ln])) {
            char msg[300];
            snprintf(msg, sizeof msg, "line %d: %s", ln + 1, L[ln]);
            log_add(log, "Unconverted", 3, "Route", msg);
        }
        if (r) json_array_append_new(routes, r);
        free_words(&w);
    }
    free(L); free(buf);
    return routes;
}
