/*
 * Delegate types for orientation and resume notices, and purchase or restore results with ID,
 * quantity, transaction and success flag.
 */
using UnityEngine;

public delegate void OnOrientationChanged();
public delegate void OnResumeAfterPause();

public delegate void ProcessRestoreTransaction(string purchaseID, int quantity, object transaction, bool success);
public delegate void PurchaseCompleteHandler(string purchaseID, int quantity, object transaction, bool success);
