/* Stand-in for the native conversion engine: readers for Check Point's parenthesised files
 * (objects_5_0.C, rulebases_5_0.fws, the Provider-1 MDS files). Not the vendor's engine. */
#include "engine.h"
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <strings.h>

#define EQ(a, b) (strcmp((a), (b)) == 0)

typedef struct CNode { char *key, *name; struct CNode **kid; int nkid; int line; } CNode;

static char *token(const char **pp)
{
    const char *p = *pp, *s;
    char *t;
    if (*p == '"') {
        s = ++p;
        while (*p && *p != '"') p++;
        t = strndup(s, p - s);
        if (*p) p++;
    } else {
        s = p;
        while (*p && !isspace((unsigned char)*p) && *p != '(' && *p != ')' && *p != ':') p++;
        t = strndup(s, p - s);
    }
    *pp = p;
    return t;
}

static void ws(const char **pp, int *line)
{
    while (**pp && isspace((unsigned char)**pp)) { if (**pp == '\n') (*line)++; (*pp)++; }
}

/* list := '(' [token] { ':' [key] (list | token) } ')' */
static CNode *clist(const char **pp, int *line)
{
    CNode *n = calloc(1, sizeof *n);
    n->line = *line;
    (*pp)++;
    ws(pp, line);
    if (**pp && **pp != ':' && **pp != ')' && **pp != '(') n->name = token(pp);
    for (;;) {
        ws(pp, line);
        if (!**pp) break;
        if (**pp == ')') { (*pp)++; break; }
        if (**pp != ':') { free(token(pp)); if (**pp && !isspace((unsigned char)**pp) && **pp != ')' && **pp != ':') (*pp)++; continue; }
        (*pp)++;
        char *key = (**pp && !isspace((unsigned char)**pp) && **pp != '(') ? token(pp) : strdup("");
        ws(pp, line);
        CNode *k;
        if (**pp == '(') k = clist(pp, line);
        else { k = calloc(1, sizeof *k); k->line = *line; k->name = token(pp); }
        k->key = key;
        n->kid = realloc(n->kid, sizeof(CNode *) * (n->nkid + 1));
        n->kid[n->nkid++] = k;
    }
    return n;
}

static CNode *cparse(const char *file)
{
    char *buf = read_file(file, NULL);
    if (!buf) return NULL;
    const char *p = strchr(buf, '(');
    int line = 1;
    for (const char *c = buf; p && c < p; c++) if (*c == '\n') line++;
    CNode *n = p ? clist(&p, &line) : NULL;
    free(buf);
    return n;
}

static void cfree(CNode *n)
{
    if (!n) return;
    for (int i = 0; i < n->nkid; i++) cfree(n->kid[i]);
    free(n->kid); free(n->key); free(n->name); free(n);
}

static CNode *cget(const CNode *n, const char *key)
{
    for (int i = 0; n && i < n->nkid; i++) if (n->kid[i]->key && EQ(n->kid[i]->key, key)) return n->kid[i];
    return NULL;
}

static const char *cval(const CNode *n, const char *key)
{
    CNode *k = cget(n, key);
    return k ? k->name : NULL;
}

static void cskip(json_t *m, Parse *p, const CNode *n, const char *what)
{
    char msg[256];
    snprintf(msg, sizeof msg, "%s %s", what, n->name ? n->name : "");
    m_skip(m, p, n->line, msg);
}

int read_checkpoint(Parse *p, const char *objects, const char *rules, const char *domain, json_t *packages, json_t *firewalls)
{
    CNode *o = cparse(objects), *rb = cparse(rules);
    if (!o || !rb) { cfree(o); cfree(rb); return -1; }
    json_t *m = vd(p, domain);
    CNode *net = cget(o, "network_objects"), *svc = cget(o, "services");
    for (int i = 0; net && i < net->nkid; i++) {
        CNode *e = net->kid[i];
        const char *t = cval(e, "type"), *nm = e->name;
        if (!t || !nm) continue;
        if (!strcasecmp(t, "host")) m_addr(m, nm, cval(e, "ipaddr"), NULL, cval(e, "comments"));
        else if (!strcasecmp(t, "network")) m_addr(m, nm, cval(e, "ipaddr"), cval(e, "netmask"), cval(e, "comments"));
        else if (!strcasecmp(t, "machines_range")) m_range(m, nm, cval(e, "ipaddr_first"), cval(e, "ipaddr_last"));
        else if (!strcasecmp(t, "group")) {
            m_member(m, "addrgrps", nm, NULL);
            for (int k = 0; k < e->nkid; k++) if (EQ(e->kid[k]->key, "") && e->kid[k]->name) m_member(m, "addrgrps", nm, e->kid[k]->name);
        } else if (!strcasecmp(t, "gateway") || !strcasecmp(t, "cluster_member") || !strcasecmp(t, "gateway_cluster")) {
            json_array_append_new(firewalls, json_string(nm));
            m_addr(m, nm, cval(e, "ipaddr"), NULL, NULL);
            CNode *ifs = cget(e, "interfaces");
            json_t *own = json_pack("{s:[]}", "interfaces");     /* each gateway's interfaces apart: two may share a name */
            for (int k = 0; ifs && k < ifs->nkid; k++) {
                CNode *f = ifs->kid[k];
                const char *ifn = cval(f, "officialname");
                if (!ifn) continue;
                char key[256];
                snprintf(key, sizeof key, "%s", ifn);
                const char *vl = cval(f, "vlan");
                char *parent = vl && strchr(ifn, '.') ? strndup(ifn, strcspn(ifn, ".")) : NULL;
                json_t *x = m_intf(own, key, NULL, cval(f, "ipaddr"), cval(f, "netmask"), vl ? "vlan" : "physical", parent, vl);
                json_object_set_new(x, "fw", json_string(nm));
                free(parent);
            }
            json_array_extend(json_object_get(m, "interfaces"), json_object_get(own, "interfaces"));
            json_decref(own);
        } else cskip(m, p, e, t);
    }
    for (int i = 0; svc && i < svc->nkid; i++) {
        CNode *e = svc->kid[i];
        const char *t = cval(e, "type"), *nm = e->name;
        if (!t || !nm) continue;
        if (!strcasecmp(t, "tcp") || !strcasecmp(t, "udp")) {
            char proto[4];
            snprintf(proto, sizeof proto, "%c%c%c", tolower(t[0]), tolower(t[1]), tolower(t[2]));
            m_svc(m, nm, proto, cval(e, "port") ? cval(e, "port") : "1-65535");
        } else if (!strcasecmp(t, "group")) {
            m_member(m, "svcgrps", nm, NULL);
            for (int k = 0; k < e->nkid; k++) if (EQ(e->kid[k]->key, "") && e->kid[k]->name) m_member(m, "svcgrps", nm, svc_ref(m, e->kid[k]->name));
        } else cskip(m, p, e, t);
    }
    for (int i = 0; i < rb->nkid; i++) {
        CNode *b = rb->kid[i];
        if (!EQ(b->key, "rule-base") || !b->name) continue;
        const char *pkg = strncmp(b->name, "##", 2) == 0 ? b->name + 2 : b->name;
        int count = 0;
        for (int k = 0; k < b->nkid; k++) {
            CNode *r = b->kid[k];
            if (!EQ(r->key, "rule")) continue;
            count++;
            char id[16];
            snprintf(id, sizeof id, "%zu", json_array_size(json_object_get(m, "rules")) + 1);
            json_t *x = m_rule(m, id);
            json_object_set_new(x, "pkg", json_string(pkg));
            CNode *act = cget(r, "action");
            const char *a = act && act->nkid ? act->kid[0]->name : NULL;
            json_object_set_new(x, "action", json_string(a && !strcasecmp(a, "accept") ? "accept" : "deny"));
            if (cval(r, "disabled") && EQ(cval(r, "disabled"), "true")) json_object_set_new(x, "enabled", json_false());
            if (cval(r, "comments")) json_object_set_new(x, "comment", json_string(cval(r, "comments")));
            static const char *f[][2] = { { "src", "src" }, { "dst", "dst" }, { "services", "svc" }, { "install", "install" } };
            for (int q = 0; q < 4; q++) {
                CNode *l = cget(r, f[q][0]);
                for (int z = 0; l && z < l->nkid; z++) {
                    const char *v = l->kid[z]->name;
                    if (!v) continue;
                    r_add(x, f[q][1], q == 2 ? svc_ref(m, v) : (!strcasecmp(v, "any") ? "any" : v));
                }
            }
            r_add(x, "srcintf", "any"); r_add(x, "dstintf", "any");
        }
        json_array_append_new(packages, json_pack("{s:s,s:s?,s:i}", "Name", pkg, "LastModifiedTime", cval(b, "last_modified"), "NumberOfRules", count));
    }
    cfree(o); cfree(rb);
    return 0;
}

json_t *checkpoint_mds(const char *mds, const char *mdsobj, const char *assign, json_t *log)
{
    CNode *a = cparse(mds), *b = cparse(mdsobj), *c = assign ? cparse(assign) : NULL;
    json_t *out = NULL;
    if (a && b) {
        out = json_object();
        for (int i = 0; i < a->nkid; i++) if (a->kid[i]->name) json_object_set_new(out, a->kid[i]->name, json_object());
        CNode *net = cget(b, "network_objects");
        for (int i = 0; net && i < net->nkid; i++) {
            CNode *e = net->kid[i];
            const char *t = cval(e, "type"), *owner = cval(e, "mds");
            if (!t || strcasecmp(t, "cma") || !owner || !json_object_get(out, owner)) continue;
            const char *dom = cval(e, "customer") ? cval(e, "customer") : e->name;
            json_object_set_new(json_object_get(out, owner), dom, json_string(cval(e, "ipaddr") ? cval(e, "ipaddr") : ""));
            if (c && !cget(c, dom)) {
                int found = 0;
                for (int k = 0; k < c->nkid; k++) if (c->kid[k]->name && EQ(c->kid[k]->name, dom)) found = 1;
                if (!found) {
                    char msg[256];
                    snprintf(msg, sizeof msg, "domain %s has no global policy assignment", dom);
                    log_add(log, "MDS", 3, "Global Policy", msg);
                }
            }
        }
    }
    cfree(a); cfree(b); cfree(c);
    return out;
}
