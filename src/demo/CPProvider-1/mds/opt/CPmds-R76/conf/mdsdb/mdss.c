(
	: (mds-1
		:ipaddr (192.0.2.200)
		:type (mds)
	)
)
