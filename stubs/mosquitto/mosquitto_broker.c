/*
 * Stand-in for the patched, embeddable Mosquitto broker (mosquitto_broker.dll) that 021's
 * MosquittoBrokerWrapper calls through its embedded_* functions. No library serves an embedded
 * Mosquitto broker, so this is a small MQTT 3.1/3.1.1 broker of its own: plain TCP and TLS
 * (OpenSSL) listeners on the loopback interface, CONNECT with will, user name and password,
 * PUBLISH at QoS 0-2, SUBSCRIBE/UNSUBSCRIBE with + and # filters, retained messages, keepalive,
 * and the wrapper's hooks: login check, per-user ACL table with a request hook, connect,
 * disconnect, publish (with payload replacement), subscribe, unsubscribe, log and main loop tick.
 * embedded_start runs the broker on the calling thread until embedded_stop.
 */
#include <arpa/inet.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/time.h>
#include <netinet/in.h>
#include <openssl/err.h>
#include <openssl/ssl.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

#define LOG_INFO 0x01
#define LOG_NOTICE 0x02
#define LOG_WARNING 0x04
#define LOG_ERR 0x08
#define LOG_DEBUG 0x10

#define ACL_READ 0x01
#define ACL_WRITE 0x02
#define ACL_SUBSCRIBE 0x04

typedef int (*connect_cb)(void *client, void *userdata, void *props);
typedef void (*disconnect_cb)(void *client, void *userdata, int reason);
typedef void (*publish_cb)(void *client, void *userdata, const char *topic, const void *payload, int payloadlen,
                           int qos, int retain, void *props, void **newpayload, int *newpayloadlen);
typedef void (*subscribe_cb)(void *client, void *userdata, const char *topic, int mid, int qos, void *props);
typedef void (*unsubscribe_cb)(void *client, void *userdata, const char *topic, int mid, void *props);
typedef void (*log_cb)(void *userdata, int level, const char *message);
typedef void (*tick_cb)(void);
typedef int (*password_cb)(void *db, void *client, const char *username, const char *password);
typedef int (*acl_cb)(int access, void *client, void *message);

/* The message handed to the ACL hook (the wrapper's MosquittoAclMessage, packed to 4). */
#pragma pack(push, 4)
struct acl_message {
    const char *topic;
    const void *payload;
    int payloadlen;
    int qos;
    int retain;
};
#pragma pack(pop)

/* The wrapper's MosquittoClientInfoStruct. */
struct client_info {
    const char *id;
    const char *ipaddress;
    const char *username;
    const char *password;
};

struct subscription {
    char *filter;
    int qos;
    struct subscription *next;
};

struct client {
    int fd;
    SSL *ssl;
    char ip[64];
    char *id, *username, *password;
    char *will_topic;
    unsigned char *will_payload;
    int will_len, will_qos, will_retain;
    int connected;      /* CONNECT accepted */
    int closing;        /* to be closed at the end of this loop pass */
    int clean;          /* ended by DISCONNECT: no will */
    int keepalive;
    time_t last_seen;
    unsigned short next_mid;
    unsigned char *in;
    size_t in_len, in_cap;
    struct subscription *subs;
    struct client *next;
};

struct retained {
    char *topic;
    unsigned char *payload;
    int len;
    struct retained *next;
};

struct acl {
    char *user;         /* NULL: clients without a user name */
    char *topic;
    int access;
    struct acl *next;
};

struct broker {
    int plain_fd, tls_fd;
    SSL_CTX *ssl_ctx;
    volatile int stop;
    void *userdata;
    int require_auth;
    connect_cb on_connect;
    disconnect_cb on_disconnect;
    publish_cb on_publish;
    subscribe_cb on_subscribe;
    unsubscribe_cb on_unsubscribe;
    log_cb on_log;
    tick_cb on_tick;
    password_cb on_password;
    acl_cb on_acl;
    struct client *clients;
    struct retained *retained;
    struct acl *acls;
    unsigned long auto_id;
    pthread_mutex_t lock;
};

static log_cb default_log;

static struct {
    unsigned int inflight_bytes;
    int queued;
    unsigned int queued_bytes;
} limits;

static void blog(struct broker *b, int level, const char *fmt, ...) __attribute__((format(printf, 3, 4)));
static void blog(struct broker *b, int level, const char *fmt, ...)
{
    char text[512];
    va_list ap;
    if (!b->on_log)
        return;
    va_start(ap, fmt);
    vsnprintf(text, sizeof text, fmt, ap);
    va_end(ap);
    b->on_log(b->userdata, level, text);
}

static char *dupn(const unsigned char *s, size_t n)
{
    char *r = malloc(n + 1);
    memcpy(r, s, n);
    r[n] = 0;
    return r;
}

/* ---- topics ---- */

/* Whether the topic name matches the filter: '+' is one level, a trailing '#' the parent level
 * and everything below it. */
static int topic_matches(const char *filter, const char *topic)
{
    while (*filter) {
        if (filter[0] == '#' && filter[1] == 0)
            return 1;
        if (filter[0] == '+') {
            while (*topic && *topic != '/')
                topic++;
            filter++;
        } else {
            while (*filter && *filter != '/') {
                if (*filter != *topic)
                    return 0;
                filter++;
                topic++;
            }
            if (*topic && *topic != '/')
                return 0;
        }
        if (*filter == '/') {
            if (*topic != '/') {
                /* "a/#" also matches "a" */
                return filter[1] == '#' && filter[2] == 0 && *topic == 0;
            }
            filter++;
            topic++;
        } else if (*topic) {
            return 0;
        }
    }
    return *topic == 0;
}

/* ---- output ---- */

static void client_write(struct client *c, const unsigned char *data, size_t len)
{
    while (len > 0 && !c->closing) {
        ssize_t n = c->ssl ? SSL_write(c->ssl, data, (int)len) : send(c->fd, data, len, MSG_NOSIGNAL);
        if (n <= 0) {
            if (!c->ssl && n < 0 && errno == EINTR)
                continue;
            c->closing = 1;
            return;
        }
        data += n;
        len -= (size_t)n;
    }
}

/* Sends a packet: the fixed header byte, the remaining length, then the body. */
static void send_packet(struct client *c, unsigned char header, const unsigned char *body, size_t len)
{
    unsigned char head[5];
    size_t n = 0, rest = len;
    unsigned char *packet;
    head[n++] = header;
    do {
        unsigned char digit = rest % 128;
        rest /= 128;
        head[n++] = digit | (rest > 0 ? 0x80 : 0);
    } while (rest > 0);
    packet = malloc(n + len);
    memcpy(packet, head, n);
    if (len)
        memcpy(packet + n, body, len);
    client_write(c, packet, n + len);
    free(packet);
}

static void send_ack(struct client *c, unsigned char header, unsigned short mid)
{
    unsigned char body[2] = { (unsigned char)(mid >> 8), (unsigned char)mid };
    send_packet(c, header, body, 2);
}

static void send_publish(struct client *c, const char *topic, const void *payload, int len, int qos, int retain)
{
    size_t tlen = strlen(topic);
    size_t blen = 2 + tlen + (qos > 0 ? 2 : 0) + (size_t)len;
    unsigned char *body = malloc(blen ? blen : 1);
    size_t p = 0;
    body[p++] = (unsigned char)(tlen >> 8);
    body[p++] = (unsigned char)tlen;
    memcpy(body + p, topic, tlen);
    p += tlen;
    if (qos > 0) {
        unsigned short mid = ++c->next_mid ? c->next_mid : ++c->next_mid;
        body[p++] = (unsigned char)(mid >> 8);
        body[p++] = (unsigned char)mid;
    }
    if (len > 0)
        memcpy(body + p, payload, (size_t)len);
    send_packet(c, (unsigned char)(0x30 | (qos << 1) | (retain ? 1 : 0)), body, blen);
    free(body);
}

/* ---- access ---- */

/* The ACL table first; a topic it does not cover goes to the request hook, which may add
 * entries. Without a hook every access is allowed. */
static int allowed(struct broker *b, struct client *c, const char *topic, int access, const void *payload, int len,
                   int qos, int retain)
{
    struct acl *a;
    struct acl_message msg;
    if (!b->on_acl)
        return 1;
    for (a = b->acls; a; a = a->next) {
        int same_user = a->user ? (c->username && strcmp(a->user, c->username) == 0) : c->username == NULL;
        if (same_user && (a->access & access) && topic_matches(a->topic, topic))
            return 1;
    }
    msg.topic = topic;
    msg.payload = payload;
    msg.payloadlen = len;
    msg.qos = qos;
    msg.retain = retain;
    return (b->on_acl(access, c, &msg) & access) != 0;
}

/* ---- messages ---- */

static void set_retained(struct broker *b, const char *topic, const void *payload, int len)
{
    struct retained **r = &b->retained;
    while (*r && strcmp((*r)->topic, topic) != 0)
        r = &(*r)->next;
    if (len == 0) {
        if (*r) {
            struct retained *gone = *r;
            *r = gone->next;
            free(gone->topic);
            free(gone->payload);
            free(gone);
        }
        return;
    }
    if (!*r) {
        *r = calloc(1, sizeof **r);
        (*r)->topic = strdup(topic);
    }
    free((*r)->payload);
    (*r)->payload = malloc((size_t)len);
    memcpy((*r)->payload, payload, (size_t)len);
    (*r)->len = len;
}

static struct retained *find_retained(struct broker *b, const char *topic)
{
    struct retained *r;
    for (r = b->retained; r; r = r->next)
        if (strcmp(r->topic, topic) == 0)
            return r;
    return NULL;
}

/* Sends the message to every connected client with a matching subscription that may read it. */
static void deliver(struct broker *b, const char *topic, const void *payload, int len, int qos, int retain)
{
    struct client *c;
    if (retain)
        set_retained(b, topic, payload, len);
    for (c = b->clients; c; c = c->next) {
        struct subscription *s;
        int best = -1;
        if (!c->connected || c->closing)
            continue;
        for (s = c->subs; s; s = s->next)
            if (topic_matches(s->filter, topic) && s->qos > best)
                best = s->qos;
        if (best >= 0 && allowed(b, c, topic, ACL_READ, payload, len, qos, 0))
            send_publish(c, topic, payload, len, qos < best ? qos : best, 0);
    }
}

/* ---- clients ---- */

static void free_client(struct client *c)
{
    struct subscription *s = c->subs;
    while (s) {
        struct subscription *n = s->next;
        free(s->filter);
        free(s);
        s = n;
    }
    if (c->ssl) {
        SSL_shutdown(c->ssl);
        SSL_free(c->ssl);
    }
    close(c->fd);
    free(c->id);
    free(c->username);
    free(c->password);
    free(c->will_topic);
    free(c->will_payload);
    free(c->in);
    free(c);
}

/* Closes the clients marked for closing: the will of one that did not say DISCONNECT goes out,
 * and the disconnect hook hears of each accepted client. */
static void reap(struct broker *b)
{
    struct client **p = &b->clients;
    while (*p) {
        struct client *c = *p;
        if (!c->closing) {
            p = &c->next;
            continue;
        }
        *p = c->next;
        if (c->connected) {
            blog(b, LOG_NOTICE, "Client %s disconnected%s.", c->id, c->clean ? "" : " (connection lost)");
            if (!c->clean && c->will_topic)
                deliver(b, c->will_topic, c->will_payload, c->will_len, c->will_qos, c->will_retain);
            if (b->on_disconnect)
                b->on_disconnect(c, b->userdata, c->clean ? 0 : 7);
        }
        free_client(c);
    }
}

static int read_string(const unsigned char *d, size_t len, size_t *p, char **out)
{
    size_t n;
    if (*p + 2 > len)
        return 0;
    n = ((size_t)d[*p] << 8) | d[*p + 1];
    if (*p + 2 + n > len)
        return 0;
    *out = dupn(d + *p + 2, n);
    *p += 2 + n;
    return 1;
}

static void send_connack(struct client *c, int rc)
{
    unsigned char body[2] = { 0, (unsigned char)rc };
    send_packet(c, 0x20, body, 2);
}

static void handle_connect(struct broker *b, struct client *c, const unsigned char *d, size_t len)
{
    size_t p = 0;
    char *protocol = NULL, *id = NULL;
    int level, flags, rc = 0;
    struct client *other;
    if (!read_string(d, len, &p, &protocol) || p + 4 > len) {
        free(protocol);
        c->closing = 1;
        return;
    }
    level = d[p];
    flags = d[p + 1];
    c->keepalive = (d[p + 2] << 8) | d[p + 3];
    p += 4;
    if (!((level == 4 && strcmp(protocol, "MQTT") == 0) || (level == 3 && strcmp(protocol, "MQIsdp") == 0))) {
        free(protocol);
        send_connack(c, 1);
        c->closing = 1;
        return;
    }
    free(protocol);
    if (!read_string(d, len, &p, &id)) {
        c->closing = 1;
        return;
    }
    if (!*id) {
        free(id);
        id = malloc(32);
        snprintf(id, 32, "auto-%lu", ++b->auto_id);
    }
    c->id = id;
    if (flags & 0x04) {
        char *message = NULL;
        if (!read_string(d, len, &p, &c->will_topic) || !read_string(d, len, &p, &message)) {
            free(message);
            c->closing = 1;
            return;
        }
        c->will_len = (int)strlen(message);
        c->will_payload = (unsigned char *)message;
        c->will_qos = (flags >> 3) & 3;
        c->will_retain = (flags & 0x20) != 0;
    }
    if ((flags & 0x80) && !read_string(d, len, &p, &c->username)) {
        c->closing = 1;
        return;
    }
    if ((flags & 0x40) && !read_string(d, len, &p, &c->password)) {
        c->closing = 1;
        return;
    }
    if (b->require_auth) {
        if (!c->username)
            rc = 5;
        else if (b->on_password && b->on_password(b, c, c->username, c->password) == 0)
            rc = 4;
    }
    if (rc == 0 && b->on_connect && b->on_connect(c, b->userdata, NULL) != 0)
        rc = 5;
    if (rc != 0) {
        blog(b, LOG_NOTICE, "Client %s from %s refused: %s.", c->id, c->ip, rc == 4 ? "bad user name or password" : "not authorised");
        send_connack(c, rc);
        c->closing = 1;
        return;
    }
    for (other = b->clients; other; other = other->next)
        if (other != c && other->connected && !other->closing && strcmp(other->id, c->id) == 0)
            other->closing = 1;
    c->connected = 1;
    blog(b, LOG_NOTICE, "New client connected from %s as %s (u'%s').", c->ip, c->id, c->username ? c->username : "");
    send_connack(c, 0);
}

static void handle_publish(struct broker *b, struct client *c, int header, const unsigned char *d, size_t len)
{
    size_t p = 0;
    char *topic = NULL;
    int qos = (header >> 1) & 3, retain = header & 1;
    unsigned short mid = 0;
    const unsigned char *payload;
    int plen;
    void *newpayload = NULL;
    int newlen = 0;
    if (!read_string(d, len, &p, &topic)) {
        c->closing = 1;
        return;
    }
    if (qos > 0) {
        if (p + 2 > len) {
            free(topic);
            c->closing = 1;
            return;
        }
        mid = (unsigned short)((d[p] << 8) | d[p + 1]);
        p += 2;
    }
    payload = d + p;
    plen = (int)(len - p);
    if (allowed(b, c, topic, ACL_WRITE, payload, plen, qos, retain)) {
        if (b->on_publish)
            b->on_publish(c, b->userdata, topic, payload, plen, qos, retain, NULL, &newpayload, &newlen);
        if (newpayload)
            deliver(b, topic, newpayload, newlen, qos, retain);
        else
            deliver(b, topic, payload, plen, qos, retain);
    } else {
        blog(b, LOG_DEBUG, "Denied PUBLISH from %s (%s).", c->id, topic);
    }
    if (qos == 1)
        send_ack(c, 0x40, mid);
    else if (qos == 2)
        send_ack(c, 0x50, mid);
    free(topic);
}

static void handle_subscribe(struct broker *b, struct client *c, const unsigned char *d, size_t len)
{
    size_t p = 2, n = 0;
    unsigned short mid;
    unsigned char codes[256];
    char *filters[256];
    if (len < 2) {
        c->closing = 1;
        return;
    }
    mid = (unsigned short)((d[0] << 8) | d[1]);
    while (p < len && n < 256) {
        char *filter;
        int qos;
        if (!read_string(d, len, &p, &filter) || p >= len) {
            c->closing = 1;
            return;
        }
        qos = d[p++] & 3;
        if (allowed(b, c, filter, ACL_SUBSCRIBE, NULL, 0, qos, 0)) {
            struct subscription **s = &c->subs;
            while (*s && strcmp((*s)->filter, filter) != 0)
                s = &(*s)->next;
            if (!*s) {
                *s = calloc(1, sizeof **s);
                (*s)->filter = strdup(filter);
            }
            (*s)->qos = qos;
            codes[n] = (unsigned char)qos;
        } else {
            codes[n] = 0x80;
        }
        filters[n++] = filter;
    }
    {
        unsigned char body[2 + 256];
        body[0] = (unsigned char)(mid >> 8);
        body[1] = (unsigned char)mid;
        memcpy(body + 2, codes, n);
        send_packet(c, 0x90, body, 2 + n);
    }
    for (size_t i = 0; i < n; i++) {
        if (codes[i] != 0x80) {
            struct retained *r;
            blog(b, LOG_DEBUG, "%s subscribed to %s.", c->id, filters[i]);
            if (b->on_subscribe)
                b->on_subscribe(c, b->userdata, filters[i], mid, codes[i], NULL);
            for (r = b->retained; r; r = r->next)
                if (topic_matches(filters[i], r->topic) && allowed(b, c, r->topic, ACL_READ, r->payload, r->len, codes[i], 1))
                    send_publish(c, r->topic, r->payload, r->len, codes[i], 1);
        }
        free(filters[i]);
    }
}

static void handle_unsubscribe(struct broker *b, struct client *c, const unsigned char *d, size_t len)
{
    size_t p = 2;
    unsigned short mid;
    if (len < 2) {
        c->closing = 1;
        return;
    }
    mid = (unsigned short)((d[0] << 8) | d[1]);
    while (p < len) {
        char *filter;
        struct subscription **s = &c->subs;
        if (!read_string(d, len, &p, &filter)) {
            c->closing = 1;
            return;
        }
        while (*s && strcmp((*s)->filter, filter) != 0)
            s = &(*s)->next;
        if (*s) {
            struct subscription *gone = *s;
            *s = gone->next;
            free(gone->filter);
            free(gone);
        }
        if (b->on_unsubscribe)
            b->on_unsubscribe(c, b->userdata, filter, mid, NULL);
        free(filter);
    }
    send_ack(c, 0xB0, mid);
}

static void handle_packet(struct broker *b, struct client *c, int header, const unsigned char *d, size_t len)
{
    int type = header >> 4;
    if (!c->connected && type != 1) {
        c->closing = 1;
        return;
    }
    switch (type) {
    case 1:
        if (c->connected)
            c->closing = 1;
        else
            handle_connect(b, c, d, len);
        break;
    case 3:
        handle_publish(b, c, header, d, len);
        break;
    case 5:  /* PUBREC for a QoS 2 message sent to the client */
        if (len >= 2)
            send_ack(c, 0x62, (unsigned short)((d[0] << 8) | d[1]));
        break;
    case 6:  /* PUBREL for a QoS 2 message from the client */
        if (len >= 2)
            send_ack(c, 0x70, (unsigned short)((d[0] << 8) | d[1]));
        break;
    case 8:
        handle_subscribe(b, c, d, len);
        break;
    case 10:
        handle_unsubscribe(b, c, d, len);
        break;
    case 12:
        send_packet(c, 0xD0, NULL, 0);
        break;
    case 14:
        c->clean = 1;
        c->closing = 1;
        break;
    default:  /* PUBACK, PUBCOMP and anything else: nothing to do */
        break;
    }
}

/* Reads what the client sent and handles each complete packet. */
static void client_read(struct broker *b, struct client *c)
{
    unsigned char buf[16384];
    ssize_t n;
    do {
        n = c->ssl ? SSL_read(c->ssl, buf, sizeof buf) : recv(c->fd, buf, sizeof buf, 0);
        if (n <= 0) {
            c->closing = 1;
            return;
        }
        if (c->in_len + (size_t)n > c->in_cap) {
            c->in_cap = (c->in_len + (size_t)n) * 2;
            c->in = realloc(c->in, c->in_cap);
        }
        memcpy(c->in + c->in_len, buf, (size_t)n);
        c->in_len += (size_t)n;
    } while (c->ssl && SSL_pending(c->ssl) > 0);
    c->last_seen = time(NULL);
    for (;;) {
        size_t pos = 1, rest = 0, mult = 1;
        int done = 0;
        while (pos < c->in_len && pos <= 4) {
            rest += (c->in[pos] & 0x7F) * mult;
            mult *= 128;
            if (!(c->in[pos++] & 0x80)) {
                done = 1;
                break;
            }
        }
        if (!done || c->in_len < pos + rest)
            return;
        handle_packet(b, c, c->in[0], c->in + pos, rest);
        memmove(c->in, c->in + pos + rest, c->in_len - pos - rest);
        c->in_len -= pos + rest;
        if (c->closing)
            return;
    }
}

static void accept_client(struct broker *b, int listener, int tls)
{
    struct sockaddr_in addr;
    socklen_t alen = sizeof addr;
    struct timeval timeout = { 5, 0 };
    struct client *c;
    int fd = accept(listener, (struct sockaddr *)&addr, &alen);
    if (fd < 0)
        return;
    setsockopt(fd, SOL_SOCKET, SO_RCVTIMEO, &timeout, sizeof timeout);
    c = calloc(1, sizeof *c);
    c->fd = fd;
    c->last_seen = time(NULL);
    inet_ntop(AF_INET, &addr.sin_addr, c->ip, sizeof c->ip);
    if (tls) {
        c->ssl = SSL_new(b->ssl_ctx);
        SSL_set_fd(c->ssl, fd);
        if (SSL_accept(c->ssl) <= 0) {
            blog(b, LOG_NOTICE, "TLS handshake with %s failed.", c->ip);
            free_client(c);
            return;
        }
    }
    c->next = b->clients;
    b->clients = c;
}

static int listen_on(unsigned short port)
{
    struct sockaddr_in addr;
    int one = 1;
    int fd = socket(AF_INET, SOCK_STREAM, 0);
    if (fd < 0)
        return -1;
    setsockopt(fd, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    memset(&addr, 0, sizeof addr);
    addr.sin_family = AF_INET;
    addr.sin_port = htons(port);
    addr.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (bind(fd, (struct sockaddr *)&addr, sizeof addr) < 0 || listen(fd, 64) < 0) {
        close(fd);
        return -1;
    }
    return fd;
}

/* ---- the embedded_* functions ---- */

/* A broker listening on plainPort and (with a certificate file holding the certificate and its
 * key in PEM) on sslPort; a port of 0 has no listener. Null when no listener could be opened. */
struct broker *embedded_initialize_broker(unsigned short argc, char **argv, unsigned short plainPort,
                                          unsigned short sslPort, const char *tlsVersion, const char *tlsCiphers,
                                          const char *certfile)
{
    struct broker *b = calloc(1, sizeof *b);
    pthread_mutexattr_t attr;
    (void)argc; (void)argv; (void)tlsVersion;
    pthread_mutexattr_init(&attr);
    pthread_mutexattr_settype(&attr, PTHREAD_MUTEX_RECURSIVE);
    pthread_mutex_init(&b->lock, &attr);
    b->plain_fd = b->tls_fd = -1;
    b->on_log = default_log;
    if (plainPort)
        b->plain_fd = listen_on(plainPort);
    if (sslPort && certfile && *certfile) {
        b->ssl_ctx = SSL_CTX_new(TLS_server_method());
        if (tlsCiphers)
            SSL_CTX_set_cipher_list(b->ssl_ctx, tlsCiphers);
        if (SSL_CTX_use_certificate_chain_file(b->ssl_ctx, certfile) == 1 &&
            SSL_CTX_use_PrivateKey_file(b->ssl_ctx, certfile, SSL_FILETYPE_PEM) == 1)
            b->tls_fd = listen_on(sslPort);
    }
    if (b->plain_fd < 0 && b->tls_fd < 0) {
        if (b->ssl_ctx)
            SSL_CTX_free(b->ssl_ctx);
        free(b);
        return NULL;
    }
    return b;
}

void embedded_SetUserData(struct broker *b, void *userdata) { b->userdata = userdata; }
struct broker *embedded_SetOnConnect(struct broker *b, connect_cb f) { b->on_connect = f; return b; }
struct broker *embedded_SetOnDisconnect(struct broker *b, disconnect_cb f) { b->on_disconnect = f; return b; }
struct broker *embedded_SetOnPublish(struct broker *b, publish_cb f) { b->on_publish = f; return b; }
struct broker *embedded_SetOnSubscribe(struct broker *b, subscribe_cb f) { b->on_subscribe = f; return b; }
struct broker *embedded_SetOnUnsubscribe(struct broker *b, unsubscribe_cb f) { b->on_unsubscribe = f; return b; }
/* Without a broker (before embedded_initialize_broker) this sets the log hook brokers start
 * with. */
struct broker *embedded_SetOnLog(struct broker *b, log_cb f)
{
    if (b)
        b->on_log = f;
    else
        default_log = f;
    return b;
}
struct broker *embedded_SetOnMainloopTicking(struct broker *b, tick_cb f) { b->on_tick = f; return b; }

struct broker *embedded_SetOnUserPasswordCheck(struct broker *b, int require_auth, password_cb f, acl_cb acl)
{
    b->require_auth = require_auth;
    b->on_password = f;
    b->on_acl = acl;
    return b;
}

void embedded_limits_set(unsigned int inflight_bytes, int queued, unsigned int queued_bytes)
{
    limits.inflight_bytes = inflight_bytes;
    limits.queued = queued;
    limits.queued_bytes = queued_bytes;
}

/* Runs the broker on this thread until embedded_stop: accepts, reads and answers clients, ends
 * idle ones, and calls the tick hook on every pass (at least every 20 ms). */
void embedded_start(struct broker *b)
{
    if (!b)
        return;
    blog(b, LOG_NOTICE, "Broker started.");
    while (!b->stop) {
        struct pollfd fds[1024];
        struct client *order[1024];
        int n = 0, listeners;
        struct client *c;
        pthread_mutex_lock(&b->lock);
        if (b->plain_fd >= 0) {
            fds[n].fd = b->plain_fd;
            fds[n++].events = POLLIN;
        }
        if (b->tls_fd >= 0) {
            fds[n].fd = b->tls_fd;
            fds[n++].events = POLLIN;
        }
        listeners = n;
        for (c = b->clients; c && n < 1024; c = c->next) {
            order[n] = c;
            fds[n].fd = c->fd;
            fds[n++].events = POLLIN;
        }
        pthread_mutex_unlock(&b->lock);
        poll(fds, (nfds_t)n, 20);
        pthread_mutex_lock(&b->lock);
        for (int i = 0; i < listeners; i++)
            if (fds[i].revents & POLLIN)
                accept_client(b, fds[i].fd, fds[i].fd == b->tls_fd);
        for (int i = listeners; i < n; i++) {
            if (order[i]->closing)
                continue;
            if (fds[i].revents & (POLLIN | POLLHUP | POLLERR))
                client_read(b, order[i]);
        }
        for (c = b->clients; c; c = c->next)
            if (c->keepalive > 0 && time(NULL) - c->last_seen > c->keepalive * 3 / 2 + 1)
                c->closing = 1;
        reap(b);
        pthread_mutex_unlock(&b->lock);
        if (b->on_tick)
            b->on_tick();
    }
    pthread_mutex_lock(&b->lock);
    for (struct client *c = b->clients; c; c = c->next)
        c->closing = 1;
    reap(b);
    if (b->plain_fd >= 0)
        close(b->plain_fd);
    if (b->tls_fd >= 0)
        close(b->tls_fd);
    b->plain_fd = b->tls_fd = -1;
    pthread_mutex_unlock(&b->lock);
    blog(b, LOG_NOTICE, "Broker stopped.");
}

void embedded_stop(struct broker *b)
{
    if (b)
        b->stop = 1;
}

int embedded_publish_message(struct broker *b, const char *topic, const void *payload, unsigned int payloadlen, int qos,
                             int retain)
{
    pthread_mutex_lock(&b->lock);
    deliver(b, topic, payload, (int)payloadlen, qos, retain);
    pthread_mutex_unlock(&b->lock);
    return 0;
}

/* Publishes unless the topic's retained message already holds this payload. */
int embedded_publish_message_if_changed(struct broker *b, const char *topic, const void *payload,
                                        unsigned int payloadlen, int qos, int retain)
{
    struct retained *r;
    pthread_mutex_lock(&b->lock);
    r = find_retained(b, topic);
    if (!(r && r->len == (int)payloadlen && memcmp(r->payload, payload, payloadlen) == 0))
        deliver(b, topic, payload, (int)payloadlen, qos, retain);
    pthread_mutex_unlock(&b->lock);
    return 0;
}

int embedded_set_retained_message(struct broker *b, const char *topic, const void *payload, unsigned int payloadlen)
{
    pthread_mutex_lock(&b->lock);
    set_retained(b, topic, payload, (int)payloadlen);
    pthread_mutex_unlock(&b->lock);
    return 0;
}

void embedded_get_client_info(struct client *c, struct client_info *info)
{
    info->id = c->id;
    info->ipaddress = c->ip;
    info->username = c->username;
    info->password = c->password;
}

int embedded_disconnect_client(struct broker *b, struct client *c, int rc)
{
    (void)rc;
    pthread_mutex_lock(&b->lock);
    c->closing = 1;
    pthread_mutex_unlock(&b->lock);
    return 0;
}

int embedded_add_acl(struct broker *b, const char *user, const char *topic, int access)
{
    struct acl *a = calloc(1, sizeof *a);
    a->user = user ? strdup(user) : NULL;
    a->topic = strdup(topic);
    a->access = access;
    pthread_mutex_lock(&b->lock);
    a->next = b->acls;
    b->acls = a;
    pthread_mutex_unlock(&b->lock);
    return 0;
}

/* Removes the user's entries; a default access other than none becomes the user's access to
 * every topic. */
int embedded_clear_acl(struct broker *b, const char *user, int defaultAccess)
{
    struct acl **p;
    pthread_mutex_lock(&b->lock);
    p = &b->acls;
    while (*p) {
        struct acl *a = *p;
        if (user ? (a->user && strcmp(a->user, user) == 0) : a->user == NULL) {
            *p = a->next;
            free(a->user);
            free(a->topic);
            free(a);
        } else {
            p = &a->next;
        }
    }
    pthread_mutex_unlock(&b->lock);
    if (defaultAccess)
        embedded_add_acl(b, user, "#", defaultAccess);
    return 0;
}
