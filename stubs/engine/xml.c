/* Stand-in for the native conversion engine: a tiny XML tree reader and the two XML source
 * readers (Palo Alto configuration, StoneSoft export). Not the vendor's engine. */
#include "engine.h"
#include <stdlib.h>
#include <string.h>
#include <ctype.h>

#define EQ(a, b) (strcmp((a), (b)) == 0)

static char *xdecode(const char *s, size_t n)
{
    char *o = malloc(n + 1), *q = o;
    static const struct { const char *e; char c; } ent[] = { { "&lt;", '<' }, { "&gt;", '>' }, { "&amp;", '&' }, { "&quot;", '"' }, { "&apos;", '\'' } };
    for (size_t i = 0; i < n;) {
        int done = 0;
        if (s[i] == '&')
            for (size_t k = 0; k < 5 && !done; k++)
                if (!strncmp(s + i, ent[k].e, strlen(ent[k].e))) { *q++ = ent[k].c; i += strlen(ent[k].e); done = 1; }
        if (!done) *q++ = s[i++];
    }
    *q = 0;
    return o;
}

static XNode *parse_el(const char **pp)
{
    const char *p = *pp;
    XNode *n = calloc(1, sizeof *n);
    p++;                                           /* '<' */
    const char *s = p;
    while (*p && !isspace((unsigned char)*p) && *p != '>' && *p != '/') p++;
    n->name = strndup(s, p - s);
    for (;;) {                                     /* attributes */
        while (isspace((unsigned char)*p)) p++;
        if (!*p || *p == '>' || *p == '/') break;
        s = p;
        while (*p && *p != '=' && !isspace((unsigned char)*p) && *p != '>') p++;
        char *an = strndup(s, p - s);
        while (*p && *p != '"' && *p != '\'' && *p != '>') p++;
        char q = *p, *av = strdup("");
        if (q == '"' || q == '\'') {
            s = ++p;
            while (*p && *p != q) p++;
            free(av);
            av = xdecode(s, p - s);
            if (*p) p++;
        }
        n->attr = realloc(n->attr, sizeof(char *) * (n->nattr * 2 + 2));
        n->attr[n->nattr * 2] = an; n->attr[n->nattr * 2 + 1] = av; n->nattr++;
    }
    if (*p == '/') { p += *p ? 1 : 0; if (*p == '>') p++; *pp = p; return n; }
    if (*p == '>') p++;
    size_t tl = 0; char *text = NULL;
    while (*p) {
        if (!strncmp(p, "<!--", 4)) { const char *e = strstr(p, "-->"); p = e ? e + 3 : p + strlen(p); continue; }
        if (!strncmp(p, "</", 2)) { const char *e = strchr(p, '>'); p = e ? e + 1 : p + strlen(p); break; }
        if (*p == '<') {
            XNode *k = parse_el(&p);
            n->kid = realloc(n->kid, sizeof(XNode *) * (n->nkid + 1));
            n->kid[n->nkid++] = k;
            continue;
        }
        s = p;
        while (*p && *p != '<') p++;
        char *d = xdecode(s, p - s);
        text = realloc(text, tl + strlen(d) + 1);
        strcpy(text + tl, d);
        tl += strlen(d);
        free(d);
    }
    if (text) {                                    /* trim */
        char *a = text, *e = text + strlen(text);
        while (isspace((unsigned char)*a)) a++;
        while (e > a && isspace((unsigned char)e[-1])) e--;
        n->text = strndup(a, e - a);
        free(text);
    }
    *pp = p;
    return n;
}

XNode *xml_parse(const char *buf)
{
    const char *p = buf;
    while (*p) {
        p = strchr(p, '<');
        if (!p) return NULL;
        if (p[1] == '?' || p[1] == '!') { const char *e = strchr(p, '>'); if (!e) return NULL; p = e + 1; continue; }
        return parse_el(&p);
    }
    return NULL;
}

void xml_free(XNode *n)
{
    if (!n) return;
    for (int i = 0; i < n->nkid; i++) xml_free(n->kid[i]);
    for (int i = 0; i < n->nattr * 2; i++) free(n->attr[i]);
    free(n->kid); free(n->attr); free(n->name); free(n->text); free(n);
}

const char *x_attr(const XNode *n, const char *name)
{
    for (int i = 0; n && i < n->nattr; i++) if (EQ(n->attr[i * 2], name)) return n->attr[i * 2 + 1];
    return NULL;
}

XNode *x_child(const XNode *n, const char *name)
{
    for (int i = 0; n && i < n->nkid; i++) if (EQ(n->kid[i]->name, name)) return n->kid[i];
    return NULL;
}

XNode *x_path(const XNode *n, const char *path)
{
    char *s = strdup(path), *save = NULL;
    XNode *c = (XNode *)n;
    for (char *t = strtok_r(s, "/", &save); t && c; t = strtok_r(NULL, "/", &save)) c = x_child(c, t);
    free(s);
    return c;
}

const char *x_text(const XNode *n, const char *path)
{
    XNode *c = x_path(n, path);
    return c ? c->text : NULL;
}

static void members(json_t *r, const char *list, XNode *n)
{
    for (int i = 0; n && i < n->nkid; i++) if (EQ(n->kid[i]->name, "member") && n->kid[i]->text) r_add(r, list, n->kid[i]->text);
}

static void skip_node(json_t *m, Parse *p, const char *where, XNode *n)
{
    char msg[256];
    snprintf(msg, sizeof msg, "%s <%s%s%s>", where, n->name, x_attr(n, "name") ? " name=" : "", x_attr(n, "name") ? x_attr(n, "name") : "");
    m_skip(m, p, 0, msg);
}

/* ================= Palo Alto ================= */
static void pan_vsys(Parse *p, XNode *vs, XNode *dev)
{
    const char *vname = x_attr(vs, "name") ? x_attr(vs, "name") : "vsys1";
    json_t *m = vd(p, vname);
    m_set(m, "zonebased", "1");
    m_set(m, "hostname", x_text(dev, "deviceconfig/system/hostname"));
    for (int i = 0; i < vs->nkid; i++) {
        XNode *sec = vs->kid[i];
        for (int j = 0; j < sec->nkid; j++) {
            XNode *e = sec->kid[j];
            const char *nm = x_attr(e, "name");
            if (!nm && !EQ(sec->name, "rulebase")) continue;
            if (EQ(sec->name, "address")) {
                const char *v;
                if ((v = x_text(e, "ip-netmask"))) {
                    char *ip, *mask;
                    split_prefix(v, &ip, &mask);
                    m_addr(m, nm, ip, mask, x_text(e, "description"));
                    free(ip); free(mask);
                } else if ((v = x_text(e, "ip-range")) && strchr(v, '-')) {
                    char *first = strndup(v, strchr(v, '-') - v);
                    m_range(m, nm, first, strchr(v, '-') + 1);
                    free(first);
                } else skip_node(m, p, "address", e);
            } else if (EQ(sec->name, "address-group")) {
                XNode *st = x_child(e, "static");
                m_member(m, "addrgrps", nm, NULL);
                for (int k = 0; st && k < st->nkid; k++) m_member(m, "addrgrps", nm, st->kid[k]->text);
                if (!st) skip_node(m, p, "address-group", e);
            } else if (EQ(sec->name, "service")) {
                XNode *pr = x_child(e, "protocol");
                XNode *t = pr && pr->nkid ? pr->kid[0] : NULL;
                if (t && x_text(t, "port")) m_svc(m, nm, t->name, x_text(t, "port"));
                else skip_node(m, p, "service", e);
            } else if (EQ(sec->name, "service-group")) {
                XNode *mb = x_child(e, "members");
                m_member(m, "svcgrps", nm, NULL);
                for (int k = 0; mb && k < mb->nkid; k++) if (mb->kid[k]->text) m_member(m, "svcgrps", nm, svc_ref(m, mb->kid[k]->text));
            } else if (EQ(sec->name, "zone")) {
                XNode *l3 = x_path(e, "network/layer3");
                for (int k = 0; l3 && k < l3->nkid; k++) {
                    const char *ifn = l3->kid[k]->text;
                    /* the interface was read from the device section into "#dev"; move it here */
                    json_t *dev = json_object_get(p->vdoms, "#dev"), *src = dev ? m_find(dev, "interfaces", ifn) : NULL;
                    json_t *dst = m_intf(m, ifn, nm, NULL, NULL, NULL, NULL, NULL);
                    if (src) {
                        const char *key; json_t *val;
                        json_object_foreach(src, key, val) if (!EQ(key, "alias")) json_object_set(dst, key, val);
                    }
                }
            } else if (EQ(sec->name, "rulebase")) {
                XNode *rules = x_path(sec, "security/rules");
                for (int k = 0; rules && k < rules->nkid; k++) {
                    XNode *re = rules->kid[k];
                    char id[16];
                    snprintf(id, sizeof id, "%zu", json_array_size(json_object_get(m, "rules")) + 1);
                    json_t *r = m_rule(m, id);
                    if (x_attr(re, "name")) json_object_set_new(r, "comment", json_string(x_attr(re, "name")));
                    members(r, "srcintf", x_child(re, "from")); members(r, "dstintf", x_child(re, "to"));
                    members(r, "src", x_child(re, "source")); members(r, "dst", x_child(re, "destination"));
                    XNode *sv = x_child(re, "service");
                    for (int q = 0; sv && q < sv->nkid; q++) if (sv->kid[q]->text) r_add(r, "svc", svc_ref(m, sv->kid[q]->text));
                    const char *act = x_text(re, "action");
                    json_object_set_new(r, "action", json_string(act && EQ(act, "allow") ? "accept" : "deny"));
                    const char *dis = x_text(re, "disabled");
                    if (dis && EQ(dis, "yes")) json_object_set_new(r, "enabled", json_false());
                }
            } else skip_node(m, p, vname, e);
        }
    }
}

int read_pan(Parse *p, const char *file)
{
    char *buf = read_file(file, NULL);
    if (!buf) return -1;
    XNode *root = xml_parse(buf);
    free(buf);
    XNode *devs = x_path(root, "devices");
    if (!root || !EQ(root->name, "config") || !devs) { xml_free(root); return -3; }
    for (int d = 0; d < devs->nkid; d++) {
        XNode *dev = devs->kid[d];
        json_t *tmp = vd(p, "#dev");
        XNode *eth = x_path(dev, "network/interface/ethernet");
        for (int i = 0; eth && i < eth->nkid; i++) {
            XNode *e = eth->kid[i];
            const char *nm = x_attr(e, "name");
            const char *ipn = x_attr(x_path(e, "layer3/ip/entry"), "name");
            char *ip = NULL, *mask = NULL;
            if (ipn) split_prefix(ipn, &ip, &mask);
            m_intf(tmp, nm, NULL, ip, mask, "physical", NULL, NULL);
            free(ip); free(mask);
            XNode *units = x_path(e, "layer3/units");
            for (int u = 0; units && u < units->nkid; u++) {
                XNode *ue = units->kid[u];
                const char *un = x_attr(x_path(ue, "ip/entry"), "name");
                ip = mask = NULL;
                if (un) split_prefix(un, &ip, &mask);
                m_intf(tmp, x_attr(ue, "name"), NULL, ip, mask, "vlan", nm, x_text(ue, "tag"));
                free(ip); free(mask);
            }
        }
        XNode *vsys = x_child(dev, "vsys");
        for (int v = 0; vsys && v < vsys->nkid; v++) pan_vsys(p, vsys->kid[v], dev);
        /* static routes go to the system that owns the route's interface (else the first one) */
        XNode *vrs = x_path(dev, "network/virtual-router");
        for (int v = 0; vrs && v < vrs->nkid; v++) {
            XNode *sr = x_path(vrs->kid[v], "routing-table/ip/static-route");
            for (int i = 0; sr && i < sr->nkid; i++) {
                XNode *e = sr->kid[i];
                const char *dst = x_text(e, "destination"), *ifn = x_text(e, "interface");
                if (!dst) continue;
                const char *owner = NULL, *key; json_t *m;
                json_object_foreach(p->vdoms, key, m) {
                    if (EQ(key, "#dev")) continue;
                    if (!owner || (ifn && m_find(m, "interfaces", ifn))) owner = key;
                    if (ifn && m_find(m, "interfaces", ifn)) break;
                }
                if (!owner) continue;
                char *ip, *mask;
                split_prefix(dst, &ip, &mask);
                m_route(vd(p, owner), ip, mask, x_text(e, "nexthop/ip-address"), ifn, x_text(e, "metric"));
                free(ip); free(mask);
            }
        }
        json_object_del(p->vdoms, "#dev");
    }
    xml_free(root);
    return json_object_size(p->vdoms) ? 0 : -3;
}

/* ================= StoneSoft export ================= */
int read_stonesoft(Parse *p, const char *file)
{
    char *buf = read_file(file, NULL);
    if (!buf) return -1;
    XNode *root = xml_parse(buf);
    free(buf);
    if (!root) return -3;
    json_t *m = vd(p, "root");
    m_set(m, "zonebased", "1");
    int seq = 0;
    for (int i = 0; i < root->nkid; i++) {
        XNode *e = root->kid[i];
        const char *nm = x_attr(e, "name"), *v;
        if (EQ(e->name, "single_fw") && nm) {
            m_set(m, "hostname", nm);
            for (int k = 0; k < e->nkid; k++) {
                XNode *pi = e->kid[k];
                if (!EQ(pi->name, "physical_interface")) { skip_node(m, p, nm, pi); continue; }
                char *ip = NULL, *mask = NULL;
                if (x_attr(pi, "network_value")) split_prefix(x_attr(pi, "network_value"), &ip, &mask);
                const char *vl = x_attr(pi, "vlan_id");
                char *parent = vl && strchr(x_attr(pi, "interface_id"), '.') ? strndup(x_attr(pi, "interface_id"), strcspn(x_attr(pi, "interface_id"), ".")) : NULL;
                m_intf(m, x_attr(pi, "interface_id"), x_attr(pi, "zone"), x_attr(pi, "address"), mask, vl ? "vlan" : "physical", parent, vl);
                free(ip); free(mask); free(parent);
            }
        } else if (EQ(e->name, "host") && nm && (v = x_attr(x_child(e, "mvia_address"), "address"))) m_addr(m, nm, v, NULL, x_attr(e, "comment"));
        else if (EQ(e->name, "network") && nm && (v = x_attr(e, "ipv4_network"))) {
            char *ip, *mask;
            split_prefix(v, &ip, &mask);
            m_addr(m, nm, ip, mask, x_attr(e, "comment"));
            free(ip); free(mask);
        } else if (EQ(e->name, "address_range") && nm && (v = x_attr(e, "ip_range")) && strchr(v, '-')) {
            char *first = strndup(v, strchr(v, '-') - v);
            m_range(m, nm, first, strchr(v, '-') + 1);
            free(first);
        } else if ((EQ(e->name, "group") || EQ(e->name, "service_group")) && nm) {
            const char *list = EQ(e->name, "group") ? "addrgrps" : "svcgrps";
            m_member(m, list, nm, NULL);
            for (int k = 0; k < e->nkid; k++) m_member(m, list, nm, x_attr(e->kid[k], "ref"));
        } else if ((EQ(e->name, "service_tcp") || EQ(e->name, "service_udp")) && nm && x_attr(e, "min_dst_port")) {
            const char *a = x_attr(e, "min_dst_port"), *b = x_attr(e, "max_dst_port");
            char ports[32];
            if (b && !EQ(a, b)) snprintf(ports, sizeof ports, "%s-%s", a, b); else snprintf(ports, sizeof ports, "%s", a);
            m_svc(m, nm, EQ(e->name, "service_tcp") ? "tcp" : "udp", ports);
        } else if (EQ(e->name, "route") && (v = x_attr(e, "destination"))) {
            char *ip, *mask;
            split_prefix(v, &ip, &mask);
            m_route(m, ip, mask, x_attr(e, "gateway"), x_attr(e, "interface_id"), NULL);
            free(ip); free(mask);
        } else if (EQ(e->name, "fw_policy")) {
            for (int k = 0; k < e->nkid; k++) {
                XNode *re = e->kid[k];
                if (!EQ(re->name, "rule_entry")) { skip_node(m, p, "fw_policy", re); continue; }
                char id[16];
                snprintf(id, sizeof id, "%d", ++seq);
                json_t *r = m_rule(m, id);
                if (x_attr(re, "comment")) json_object_set_new(r, "comment", json_string(x_attr(re, "comment")));
                if (x_attr(re, "is_disabled") && EQ(x_attr(re, "is_disabled"), "true")) json_object_set_new(r, "enabled", json_false());
                for (int q = 0; q < re->nkid; q++) {
                    XNode *f = re->kid[q];
                    const char *ref = x_attr(f, "ref");
                    if (EQ(f->name, "source")) r_add(r, "src", ref);
                    else if (EQ(f->name, "destination")) r_add(r, "dst", ref);
                    else if (EQ(f->name, "service")) r_add(r, "svc", EQ(ref, "ANY") ? "ALL" : ref);
                    else if (EQ(f->name, "source_zone")) r_add(r, "srcintf", ref);
                    else if (EQ(f->name, "destination_zone")) r_add(r, "dstintf", ref);
                    else if (EQ(f->name, "action")) json_object_set_new(r, "action", json_string(EQ(x_attr(f, "type"), "allow") ? "accept" : "deny"));
                    else skip_node(m, p, "rule", f);
                }
            }
        } else skip_node(m, p, "export", e);
    }
    xml_free(root);
    return 0;
}
