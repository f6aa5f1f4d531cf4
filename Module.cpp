// Native glue of ANNkdTreeWrapper (see Module.cs): the C++ calls that the C++/CLI wrapper made
// into the ANN library (Debian's libann-dev), exported under names that C and [DllImport] can reach.
#include <new>
#include <ANN/ANN.h>

static_assert(sizeof(ANNkd_tree) <= 64, "ANNkd_tree in Module.cs is 64 bytes");

extern "C"
{
	void* New(unsigned int size) { return ::operator new(size); }

	void* NewArray(unsigned int size) { return ::operator new[](size); }

	void Delete(void* memory) { ::operator delete(memory); }

	void DeleteArray(void* memory) { ::operator delete[](memory); }

	ANNkd_tree* ConstructKdTree(ANNkd_tree* memory, ANNpointArray points, int n, int dim, int bucketSize, int splitRule)
	{
		return new (memory) ANNkd_tree(points, n, dim, bucketSize, (ANNsplitRule)splitRule);
	}

	// exact search of the one nearest point: its index and squared distance
	void KdTreeSearch(ANNkd_tree* tree, ANNpoint query, ANNidx* outIndex, ANNdist* outDist)
	{
		tree->annkSearch(query, 1, outIndex, outDist, 0.0);
	}

	void DestructKdTree(ANNkd_tree* tree) { tree->~ANNkd_tree(); }
}
