(
	: (domain-1
		:global_policy (assigned)
	)
)
