/*
 * Drives the garage screen in two modes that share one showcase. In garage mode, a list of owned
 * cars with generated previews lets the player pick the current car. In dealer mode, the player
 * browses cars they don't own, one at a time. The pane follows DeliveryManager.ChangedEvent while
 * enabled, and each change rebuilds the list and the delivery buttons, and the dealer view when it
 * is showing. Buying spends standard currency and then starts a delivery rather than adding the
 * car directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The garage: the showcase shows the current car, the list switches between the player's cars, and the dealer
/// offers the cars the player doesn't own, one at a time, for cash and delivery.
/// </summary>
public class GaragePane : MonoBehaviour {
    /// <summary>
    /// Key under which this pane turns the showcase on and off.
    /// </summary>
    private const string ShowcaseHolder = "garage";

    public CarShowcase showcase;
    public CarPreviewGenerator previewGenerator;
    public CompactList carList;
    public GameObject garageGroup;
    public GameObject dealerGroup;
    public TextMesh dealerCarNameDisplay;
    public PriceButton buyButton;
    public DeliveryButtonGroup deliveryButtonGroup;

    /// <summary>
    /// May grow or fall without limit; ShowDealerCar wraps it onto the unowned cars.
    /// </summary>
    private int dealerIndex;
    private CarData dealerCar;

    private void OnEnable() {
        showcase.SetActive(ShowcaseHolder, true);
        // Paired with the removal in OnDisable, so the static event never calls a pane that is
        // off.
        DeliveryManager.ChangedEvent += Refresh;
        ShowGarage();
    }

    private void OnDisable() {
        DeliveryManager.ChangedEvent -= Refresh;
        showcase.SetActive(ShowcaseHolder, false);
    }

    private void ShowGarage() {
        dealerGroup.SetActive(false);
        garageGroup.SetActive(true);
        showcase.SetForCustomize();
        ShowCurrentCar();
        Refresh();
    }

    private void Refresh() {
        List<PlayerCar> cars = PlayerData.Cars;
        carList.Create(cars.ConvertAll(c => c.carId).ToArray());
        carList.SetItemPressedAction(CarPressed);
        carList.SetItemActive(CarManager.Instance.CurrentPlayerCarId);
        foreach (PlayerCar car in cars) {
            // The item is captured for the preview callback, and the Unity null check there skips
            // it if it has been destroyed by the time the preview arrives.
            CompactListItem item = carList.items.Find(i => i.itemId == car.carId);
            CarDescriptor descriptor = new CarDescriptor { id = car.carId, colorId = car.currentColorId, decalId = car.GetCurrentDecalId(), decalColorId = car.currentDecalColorId, partGroupId = car.GetCurrentPartGroupId() };
            previewGenerator.Generate(descriptor, rt => {
                if (item) item.pic.material.mainTexture = rt;
            });
        }
        deliveryButtonGroup.SetActive(DeliveryManager.IsRunning);
        if (DeliveryManager.IsRunning) {
            deliveryButtonGroup.SetDelivery(DeliveryManager.SkipPrice, DeliveryManager.SecondsLeft);
        }
        // A delivery change can hide or show the buy button and can remove a delivered car from
        // the dealer's choices, so the dealer view is rebuilt too.
        if (dealerGroup.activeSelf) {
            ShowDealerCar();
        }
    }

    private void CarPressed(string carId) {
        CarManager.Instance.CurrentPlayerCarId = carId;
        carList.SetItemActive(carId);
        ShowCurrentCar();
    }

    private void ShowCurrentCar() {
        showcase.ShowCurrentPlayerCar();
        showcase.SetCurrentCarPartGroupId(CarManager.Instance.CurrentPlayerCarId, CarManager.Instance.CurrentPlayerCar.GetCurrentPartGroupId());
    }

    private void ShowDealerCar() {
        CarData[] cars = Array.FindAll(CarManager.Instance.data.cars, c => !PlayerData.Cars.Exists(p => p.carId == c.id));
        // Wrapping example: with 3 unowned cars, index -1 shows the third car and index 4 shows
        // the second.
        dealerCar = cars.Length > 0 ? cars[(int)Mathf.Repeat(dealerIndex, cars.Length)] : null;
        // Hidden while a delivery runs, so only one delivery is under way at a time. Because it is
        // also hidden when there is no car, BuyAction can use dealerCar without a null check.
        buyButton.gameObject.SetActive(dealerCar != null && !DeliveryManager.IsRunning);
        dealerCarNameDisplay.text = dealerCar == null ? string.Empty : dealerCar.displayName;
        if (dealerCar == null) {
            showcase.ClearModel();
            return;
        }
        buyButton.Set(new Price(dealerCar.price, 0, 0));
        showcase.ShowCar(dealerCar.id);
    }

    #region UI Events

    private void DealerAction() {
        garageGroup.SetActive(false);
        dealerGroup.SetActive(true);
        showcase.SetForDealer();
        // Each visit to the dealer starts at the first unowned car.
        dealerIndex = 0;
        ShowDealerCar();
    }

    private void NextAction() {
        dealerIndex++;
        ShowDealerCar();
    }

    private void PreviousAction() {
        dealerIndex--;
        ShowDealerCar();
    }

    private void BuyAction() {
        if (PlayerData.TrySpendingCurrency(CurrencyType.Standard, dealerCar.price)) {
            DeliveryManager.StartCarDelivery(dealerCar.id);
        } else {
            PopupManager.CreateInsufficientFundsPopup(CurrencyType.Standard, null);
        }
    }

    private void BackAction() {
        ShowGarage();
    }

    private void SkipDeliveryAction() {
        DeliveryManager.PayAndSkip();
    }

    #endregion
}
