(
	:network_objects (network_objects
		: (gw-1
			:type (gateway)
			:ipaddr (203.0.113.70)
			:interfaces (
				: (
					:officialname (eth0)
					:ipaddr (203.0.113.70)
					:netmask (255.255.255.0)
				)
				: (
					:officialname (eth1)
					:ipaddr (10.100.0.1)
					:netmask (255.255.255.0)
				)
				: (
					:officialname (eth1.110)
					:ipaddr (10.110.0.1)
					:netmask (255.255.255.0)
					:vlan (110)
				)
			)
		)
		: (web-1
			:type (host)
			:ipaddr (10.100.0.10)
			:comments ("intranet web")
		)
		: (office-net
			:type (network)
			:ipaddr (10.100.0.0)
			:netmask (255.255.255.0)
		)
		: (dhcp-range
			:type (machines_range)
			:ipaddr_first (10.110.0.50)
			:ipaddr_last (10.110.0.90)
		)
		: (internal
			:type (group)
			: (office-net)
			: (dhcp-range)
		)
		: (vpn-community
			:type (community)
		)
	)
	:services (services
		: (web-8080
			:type (Tcp)
			:port (8080)
		)
		: (web-all
			:type (Group)
			: (http)
			: (web-8080)
		)
	)
)
