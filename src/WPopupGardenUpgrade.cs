using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary> Popup that appear after clicking on the element in goden for first time and remains when it needs to select subelement upgrade. </summary>
public class WPopupGardenUpgrade : WPopup
{
    private string elementName; // name of the element that is upgraded
    private GardenElement gardenElement; // element that is upgraded
    private UpgradeElement nextUpgrade; // roodobjekat koji sadrzi sledeci ponuu za upgrade
    private WGardenElement selectedElement; // element that is currently selected for upgrade
    public Button cancelSelection; // button to cancel selection of the elemnt;
    public Button startUpgrade; // button to start upgrade on the element
    public Text price;
    public Text upgradeText;
    public GameObject upgradeOption;
    public GameObject textRoot;
    public GameObject optionsRoot;
    private List<GameObject> choices; // resici objekti koji se dodaju na dete elementa koji se trenutno uvecava
    private Animator thisAnimator; // animator
    private List<GameObject> ponudjeneOpcije; // objekat tipa GameOebject koji prestavlja pozadinu koji su generisain da bi se knentekat kom odgovara selektovana
    private int level;
    private bool hideCloseButton;
    public static Dictionary<string, Sprite> sprites; // sprites for upgrade elements
    public List<Sprite> upgradeImages;
    /// <summary>
    /// Expects param[0] as the WGardenElement, param[1] as the int level, param[2] as a bool hiding
    /// the cancel button; other types throw on the casts.
    /// </summary>
    public override void OnShow(object[] param) // show method, doing all necessary inicialization
    {
        thisAnimator = GetComponent<Animator>();
        // The static sprite table is rebuilt on every show, so any earlier reference to it now
        // points at a stale dictionary.
        sprites = new Dictionary<string, Sprite>();
        choices = new List<GameObject>();
        ponudjeneOpcije = new List<GameObject>();
        selectedElement = (WGardenElement)param[0]; // get data object for selected element
        level = (int)param[1];
        hideCloseButton = (bool)param[2];
        selectedElement.Unavailable(); // maek selected element unavailable
        elementName = selectedElement.elementName; // get selected element's name
        gardenElement = selectedElement.gardenElement; // get selected element's data
        // Indexes upgrades by the element's current level, so the element's level must be below
        // the upgrades count or this throws.
        nextUpgrade = gardenElement.upgrades[gardenElement.level]; // get next upgrade to preview
        // inicijalizacija popupa za upgrade
        price.text = nextUpgrade.upgradePrice.ToString();
        // The displayed target level is one above the passed level, so level 2 reads
        // "upgrade_to_level 3".
        upgradeText.text = WLocalization.Get(elementName) + ": " + WLocalization.Get("upgrade_to_level") + " " + (level + 1);
        FillDictionary();
        SetButtons();
        SetUpgradeOptions();
    }
    public override void Hide()
    {
        selectedElement.Available();
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupGardenUpgrade);
    }
    public override void OnEndAnimation()
    {
    }
    private void ClosePopup()
    {
    }
    /// <summary>
    /// The indexes must follow the order of upgradeImages; each item owns a block of 21 sprites.
    /// </summary>
    private void FillDictionary() // method for filling up dictionary of upgrade images
    {
        AddToUpgrades("rock", 0);
        AddToUpgrades("portal", 1);
        AddToUpgrades("baloon", 2);
        AddToUpgrades("mushroom", 3);
        AddToUpgrades("tree", 4);
        AddToUpgrades("path", 5);
        AddToUpgrades("lamp", 6);
        AddToUpgrades("fountain", 7);
        AddToUpgrades("flower", 8);
        AddToUpgrades("house", 9);
    }
    /// <summary>
    /// Only the first 7 of each 21-sprite block get keys; for "tree" at index 4 the keys map to
    /// images 84 to 90. Dictionary.Add throws if a key repeats, which the fresh dictionary in
    /// OnShow prevents.
    /// </summary>
    private void AddToUpgrades(string upgradeName, int index)
    {
        sprites.Add(upgradeName + "_lvl0", upgradeImages[index * 21]);
        sprites.Add(upgradeName + "_lvl1_1", upgradeImages[index * 21 + 1]);
        sprites.Add(upgradeName + "_lvl1_2", upgradeImages[index * 21 + 2]);
        sprites.Add(upgradeName + "_lvl2_1", upgradeImages[index * 21 + 3]);
        sprites.Add(upgradeName + "_lvl2_2", upgradeImages[index * 21 + 4]);
        sprites.Add(upgradeName + "_lvl3_1", upgradeImages[index * 21 + 5]);
        sprites.Add(upgradeName + "_lvl3_2", upgradeImages[index * 21 + 6]);
    }
    private void SetButtons() // metoda za inicizlizaciju buttona
    {
        // Listeners are added on each show and never removed, so a reused popup would run every
        // earlier delegate too.
        cancelSelection.onClick.AddListener(delegate
        {
            // Re-enables the original look hidden by HideSelections before the preview clones are
            // destroyed.
            selectedElement.element.transform.GetChild(0).gameObject.SetActive(true); // ako je pritisnut button da se cacna izbor, aktiviraj glavni deo ponuenog saizbora da se on vraca 
            DestroyChoices(); // unisti sve klonove koji su napravljeni
            selectedElement.Available(); // vrati selektovni element u status dostupan.
            thisAnimator.Play("GardenUpgrade_out"); // metoda za udaljavanje
        });
        if (hideCloseButton)
        {
            this.cancelSelection.gameObject.SetActive(false);
        }
        startUpgrade.onClick.AddListener(delegate
        {
            // StartUpgrade runs before the previews are destroyed and the element's look restored.
            selectedElement.StartUpgrade();
            selectedElement.element.transform.GetChild(0).gameObject.SetActive(true); // ako je pritisnut button da se cacna izbor, aktiviraj glavni deo ponuenog saizbora da se on vraca 
            DestroyChoices(); // unisti sve klonove koji su napravljeni
            selectedElement.Available(); // vrati selektovni element u status dostupan.
            thisAnimator.Play("GardenUpgrade_out");
        });
    }
    private void SetUpgradeOptions() // metoda za generisanje opciju za svaki option sto je posotijala u konfiguracionim podacima za taj nivo
    {
        // Counts only choices that found a prefab, so it matches the index into ponudjeneOpcije
        // for the clicked option.
        int objectRDBR = 0; // pomocni objekat koji usluzije za ispravnos pridruivanja susednol elemntu u zavisnosti od selidne opcije
        // prolazak kroz opcije za aofgradnju
        foreach (var choice in nextUpgrade.choices)
        {
            GameObject choiceObject = Instantiate(upgradeOption); // generisanjenovog objekta za betnu ponudu
            choiceObject.name = "Choice";
            GameObject desiredObject;
            // A choice with no prefab in WSceneGarden.upgrades is logged and its option destroyed,
            // so the counter is not advanced.
            if (WSceneGarden.upgrades.TryGetValue(choice, out desiredObject)) // dobavaljanje deste objekta iz kolnkicje u zvisnosti od prosbelmene ksojom se operise
            {
                GameObject preview = Instantiate(desiredObject);
                AddActionListener(preview, choice, choiceObject.transform.GetChild(3).GetComponent<Button>(), objectRDBR); // dodavanje on clicka listenera
                objectRDBR++;
                choiceObject.transform.SetParent(this.optionsRoot.transform); // podesavanje parenta za nov kreriani elemntu
                Image img = choiceObject.transform.GetChild(2).GetComponent<Image>(); // dobaljnanje komponenete image
                // Throws if the choice name is not among the keys built in FillDictionary.
                img.sprite = sprites[choice]; // dodavanje sprajta
                img.SetNativeSize();
                // Scales the longer sprite side to 130 units, so a 260x100 sprite gets a scale of
                // 0.5.
                if (img.sprite.rect.width > img.sprite.rect.height)
                {
                    var scale = 130 / img.rectTransform.rect.width;
                    img.rectTransform.transform.localScale = new Vector3(scale, scale);
                }
                else
                {
                    var scale = 130 / img.rectTransform.rect.height;
                    img.rectTransform.transform.localScale = new Vector3(scale, scale);
                }
                choiceObject.transform.localScale = new Vector3(1, 1, 1);
                choiceObject.transform.localPosition = new Vector3(0, 0, 0);
                // The preview is parented under the garden element and kept hidden until its
                // option is clicked.
                preview.transform.SetParent(selectedElement.element.transform); // dodavanje novog objekta u dete ementa
                preview.transform.localScale = new Vector3(1, 1, 1);
                preview.transform.localPosition = new Vector3(0, 0, 0);
                preview.SetActive(false);
                choices.Add(preview); // dodavanje neke pozadine u listu za pracenje, bice obrisane po unistenju popupa
                ponudjeneOpcije.Add(choiceObject.transform.GetChild(0).gameObject);
            }
            else
            {
                WDebug.Log("greska pri kreiranju opcija za upgrade");
                Destroy(choiceObject);
            }
        }
    }
    private void AddActionListener(GameObject choice, string choiceName, Button button, int rdBroj) //metoda za inicijalziaciju sakcii za buttone unutar ponude
    {
        button.onClick.AddListener(delegate
        {
            SetActiveOption(choice, choiceName, rdBroj);
        });
    }
    private void SetActiveOption(GameObject choice, string choiceName, int rdbr) // method for settign active choise on garden element
    {
        this.HideSelections(); // ukloni sve opcije za izgled upgrade
        textRoot.SetActive(false);
        selectedElement.selectedUpgrade = choiceName; // set selected upgrade on WGardenElmenet to corresponding name
        // Plays the button's in-animation only the first time an option is picked, while the
        // button is still inactive.
        if (!this.startUpgrade.gameObject.active) // ako je dugme za aktivaciju neaktuivno aktiviraj ga.
        {
            thisAnimator.Play("StartUpgradeButton_in", 1);
        }
        choice.gameObject.SetActive(true); // aktiviranje objekta
        choice.GetComponent<Animator>().Play("GardenItemPopIn"); // start animatione 
        // Only the clicked option's background stays on, marking it as the current selection.
        for (var i = 0; i < ponudjeneOpcije.Count; i++) ponudjeneOpcije[i].SetActive(false); // svim pozadinama postavi setActive na false
        ponudjeneOpcije[rdbr].SetActive(true); // pozadinu objekta stavi na true
    }
    /// <summary>
    /// Hides the first three children of the element, which must exist or GetChild throws.
    /// </summary>
    private void HideSelections() // metoda koja hide svih objekata koji nisu commonou svim uppgrade-ovima na jednom nivou
    {
        selectedElement.element.transform.GetChild(0).gameObject.SetActive(false);
        selectedElement.element.transform.GetChild(1).gameObject.SetActive(false);
        selectedElement.element.transform.GetChild(2).gameObject.SetActive(false);
    }
    private void DestroyChoices() // metoda za brisanje ponude za upgrade u letiecem layeru
    {
        for (var i = 0; i < choices.Count; i++) Destroy(choices[i]);
        choices.Clear();
    }
}
