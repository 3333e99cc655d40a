(
	:network_objects (network_objects
		: (global-dns
			:type (host)
			:ipaddr (198.51.100.53)
		)
	)
	:services (services
		: (dns-udp
			:type (Udp)
			:port (53)
		)
	)
)
