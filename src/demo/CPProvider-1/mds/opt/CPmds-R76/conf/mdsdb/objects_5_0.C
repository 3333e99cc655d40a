(
	:network_objects (network_objects
		: (domain-1_Management_Server
			:type (cma)
			:ipaddr (192.0.2.201)
			:mds (mds-1)
			:customer (domain-1)
		)
		: (domain-2_Management_Server
			:type (cma)
			:ipaddr (192.0.2.202)
			:mds (mds-1)
			:customer (domain-2)
		)
	)
)
