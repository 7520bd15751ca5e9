using UnityEngine;

/// <summary>
/// Static helpers for distance, chance rolls, heading angles and sorting players by score.
/// </summary>
public class MISC
{
    /// <summary>
    /// Returns the squared distance, so compare it against a squared radius, for example 3 units
    /// against 9.
    /// </summary>
    public static float SqrDistance(Vector3 position1, Vector3 position2)
    {
        return (position2 - position1).sqrMagnitude;
    }

    /// <summary>
    /// Rolls an integer from 0 to 99, so a chance of 25 succeeds on 25 of 100 values and 100 or
    /// more always succeeds.
    /// </summary>
    public static bool Chance(float chance)
    {
        return Random.Range(0, 100) < chance;
    }

    /// <summary>
    /// Atan2 takes x before y, so the angle is measured from the up axis: (0,1) gives 0 and (1,0)
    /// gives 90 degrees.
    /// </summary>
    public static float CalculationAngle(Vector2 direction)
    {
        return Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Heapsort
    /// </summary>
    public static void HeapSort(PlayerEntities[] arr)
    {
        // Builds a max-heap on score first; each pass then moves the largest remaining score to
        // the end of the array.
        CreateHeap(arr);
        var heapSize = arr.Length - 1;
        for (var i = heapSize; i >= 0; i--)
        {
            Swap(arr, 0, heapSize);
            heapSize--;
            Heapify(arr, 0, heapSize);
        }
        // The heap leaves scores ascending; reversing puts the highest score at index 0.
        System.Array.Reverse(arr);
    }

    /// <summary>
    /// Create a heap
    /// </summary>
    private static void CreateHeap(PlayerEntities[] arr)
    {
        var n = arr.Length;
        // heapSize is the last valid index, not a count, so Heapify compares children with <=.
        var heapSize = n - 1; //heap phải bao gồm n-1 giá trị
        //Vòng for này heapify hết các node cha gốc bắt đầu từ cuối lên trên để tạo ra một heap từ mảng của mình
        for (var i = n / 2; i >= 0; i--)
            Heapify(arr, i, heapSize);
    }

    /// <summary>
    /// tạo ra heap hoàn thiện từ heap khởi tạo từ parentIndex xuống dưới (do đó cần tham số thứ hai là parentIndex)
    /// và trên mảng tạo heap có heapSize là số phần tử dùng để tạo heap.
    /// </summary>
    private static void Heapify(PlayerEntities[] arr, int offset, int heapSize)
    {
        // Children of index i sit at 2i+1 and 2i+2; for offset 0 these are 1 and 2.
        var leftLeaf = 2 * (offset + 1) - 1;
        var rightLeaf = 2 * (offset + 1);
        var largestLeaf = 0;
        if (leftLeaf <= heapSize && arr[leftLeaf].score > arr[offset].score)
        {
            largestLeaf = leftLeaf;
        }
        else
        {
            largestLeaf = offset;
        }

        if (rightLeaf <= heapSize && arr[rightLeaf].score > arr[largestLeaf].score)
            largestLeaf = rightLeaf;

        if (largestLeaf != offset)
        {
            Swap(arr, offset, largestLeaf);
            // Sifts the swapped element down until neither child has a higher score.
            Heapify(arr, largestLeaf, heapSize);
        }
    }

    private static void Swap(PlayerEntities[] arr, int p1, int p2)
    {
        var temp = arr[p1];
        arr[p1] = arr[p2];
        arr[p2] = temp;
    }
}
