/*
 * Builds the shop popup. SetupUI places the selected hero's model on the background, creates one
 * ShopPackage per coin package definition at points around a circle, and then hides the free-coins
 * button or wires it to the offer wall, depending on whether offers exist. On Android the back key
 * closes the shop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopPopup : BasicPopup
{
        [SerializeField]
        private GameObject freeCoinsBtnGO;

        [SerializeField]
        private Transform package;

        [SerializeField]
        private ShopPackage shopPackage;

        [SerializeField]
        private AudioClip audioClip;

        [SerializeField]
        private GameObject bg;

        private AudioSource playingClip;

        private Definition def;

        void Update()
        {
                // Closes on the Android back key without checking whether the popup is ready.
                if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
                {
                        OnClickClose(gameObject);
                }
        }

        public override void SetupUI(Hashtable pAttributeHash)
        {
                base.SetupUI(pAttributeHash);

                // The hero model comes from the selected hero's definition; it is parented under
                // bg, and every child is moved to the Popup layer, with a fixed local position and
                // 1.3 scale.
                def = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(Manager.UserProfileManager.GetSelectedHero());
		
                GameObject hero = Manager.UpgradeManager.SetUpModel(def);
                hero.transform.parent = bg.transform;
                Manager.UpgradeManager.SetLayerRecursively(hero, LayerMask.NameToLayer("Popup"));
                hero.transform.localPosition = new Vector3(124f, -409, -1);
                hero.transform.localScale = new Vector3(1.3f, 1.3f, 1);
				
                // Setup package
                ShopPackage newPackage;
                List<string> packages = new List<string>();
                // Package keys are gathered first, in the order the config returns them; that
                // order sets each package's slot on the circle.
                ArrayList coinPackList = Manager.PackageConfig.GetCoinPackageList();
                foreach (Definition packageDef in coinPackList)
                {
                        packages.Add(packageDef.Key);
                        Debug.Log("ShopPackage - " + packages[packages.Count - 1]);
                }
								
                // Setup popup package location
                float radius = 200f;
	            // Packages go clockwise from the top of a 200-unit circle in 60° steps: counter 0
	            // gives (0, 200), 1 gives (173.2, 100) and 2 gives (173.2, −100). Six packages
	            // fill the circle, and a seventh would land on the first. Because newPos starts as
	            // Vector3.one, z stays 1.
	            float radian = 60 * Mathf.Deg2Rad;
	            Vector2 center = Vector2.zero;
				
                int counter = 0;
                foreach (string keyName in packages)
                {
                        newPackage = (ShopPackage)Instantiate(shopPackage);
                        Transform t = newPackage.transform;
                        t.parent = package;
                        t.localScale = Vector3.one;
					
                        Vector3 newPos = Vector3.one;
                        newPos.x = center.x + radius * Mathf.Sin(radian * counter);
                        newPos.y = center.y + radius * Mathf.Cos(radian * counter);
					
                        t.localPosition = newPos;
					
                        // Each package receives its key and its index on the circle.
                        newPackage.SetupPackage(keyName, counter);
                        counter++;
                }

                // Setup free coins button
                if (freeCoinsBtnGO != null)
                {
                        // With no offers the button is both deactivated and made unclickable;
                        // otherwise its click opens the offers.
                        if (!Manager.M3Wrapper.HasOffers())
                        {
                                freeCoinsBtnGO.SetActive(false);
                                freeCoinsBtnGO.collider.enabled = false;
                        }
                        else
                        {
                                UIButtonEventDispatcher btn = freeCoinsBtnGO.GetComponent<UIButtonEventDispatcher>();
                                if (btn != null)
                                {
                                        btn.ClickHandler += FreeGemPressed;
                                }
                        }
                }
                package.GetComponent<UITable>().Reposition();
        }

        public void FreeGemPressed(GameObject sender)
        {
                Debug.Log("on FreeGemPressed!!!");
                // Opens the offer wall through M3Wrapper.
                Manager.M3Wrapper.ShowOffers();
        }
}
